/*
 * Wraps one map scroll arrow whose visibility and touch follow an open flag. Open and Close only
 * set the flag, and Update applies it over the next frames through the OPEN and CLOSE states.
 */
using UnityEngine;

namespace Valrabex.Home.Map
{
	internal sealed class HomeMapArrow : Torrario.Common.TorrarioGameObject
	{
		enum eSEQ
		{
			DEFAULT,
			OPEN,
			MAIN,
			CLOSE,
		}

		Torrario.TorrarioTouchButton			m_Bt ;

		eSEQ						m_Seq ;
		bool						m_bOpen ;

		/// <summary>
		/// bL picks the left arrow prefab and name. The button starts hidden with touch off and is
		/// shown only after Open.
		/// </summary>
		public void Init( bool bL )
		{
			GameObject prefab ;
			string buttonName = string.Empty ;
			if( bL == true )
			{
				buttonName = "arrow_l";
				prefab = ResourceManager.GetObject( "botton_change_0" ) ;
			}
			else
			{
				buttonName = "arrow_r";
				prefab = ResourceManager.GetObject( "botton_change_1" ) ;
			}
			GameObject arrow = Object.Instantiate( prefab ) ;
			arrow.transform.SetParent( this.transform ) ;
			Vector3 pos = new Vector3( 0.0f, 0.0f, 0.0f ) ;
			arrow.transform.localPosition = pos ;

			m_Bt = arrow.GetComponent<Torrario.TorrarioTouchButton>() ;
			m_Bt.touchEnable = false ;
			m_Bt.SetActive( false ) ;
			m_Bt.SetName( buttonName );


			m_Seq = eSEQ.DEFAULT ;

			Valrabex.Event.Tutorial1.Check() ;
		}
		void Update()
		{
			switch( m_Seq )
			{
			// DEFAULT compares the flag with touchEnable. A TouchEnable(false) while the arrow is
			// open is undone within two updates, and a TouchEnable(true) while it is closed is
			// turned off again.
			case eSEQ.DEFAULT :
				if( m_bOpen == true )
				{
					if( m_Bt.touchEnable == true )
					{
						break ;
					}
					m_Seq = eSEQ.OPEN ;
				}
				else
				{
					if( m_Bt.touchEnable == false )
					{
						break ;
					}
					m_Seq = eSEQ.CLOSE ;
				}
				break ;
			case eSEQ.OPEN :
				m_Bt.touchEnable = true ;
				m_Bt.SetActive( true ) ;
				m_Seq = eSEQ.DEFAULT ;
				break ;
			case eSEQ.CLOSE :
				m_Bt.touchEnable = false ;
				m_Bt.SetActive( false ) ;
				m_Seq = eSEQ.DEFAULT ;
				break ;
			}
		}
		void Destroy()
		{
		}
		public bool IsButtonUp()
		{
			return m_Bt.IsButtonUp() ;
		}
		public void TouchEnable( bool bEnable )
		{
			m_Bt.touchEnable = bEnable ;
		}
		public void Open()
		{
			m_bOpen = true ;
		}
		public void Close()
		{
			m_bOpen = false ;
		}
	}
}
