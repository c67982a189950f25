/*
 * A left or right page arrow that slides in from beyond its resting spot and back out again. Init
 * stores the resting position and hides the button with its animation frozen. Open starts the
 * arrow offset and slides it in, then lets the animation play. Close freezes the animation and
 * slides the arrow out before hiding it. IsBusy is true while either slide runs.
 */
using UnityEngine;

using Torrario;
using Torrario.Common;
using Valrabex.GameData;
using Valrabex.Common.Effect;
using Valrabex.Battle;

namespace Valrabex.Album
{
	sealed class PageSelectArrow : TorrarioGameObject
	{
		enum eSEQ
		{
			DEFAULT,
			OPEN,
			MAIN,
			CLOSE,
		}

		TorrarioTouchButton			m_Bt;
		Animator				m_aniBt;
		eSEQ					m_Seq;
		bool					m_bBusy = false;
		bool					m_bL = false;
		/// <summary>
		/// Slide offset factor: 0 is the resting position, and 1 is 1.6 units outward, to the left
		/// for the left arrow and to the right otherwise.
		/// </summary>
		float					m_t = 0;
		Vector3				m_Pos;

		public void Init( bool bL )
		{
			m_bL = bL;

			GameObject		objPrefab;
			if( bL )
			{
				objPrefab = ResourceManager.GetObject( "botton_change_0" );
			}
			else
			{
				objPrefab = ResourceManager.GetObject( "botton_change_1" );
			}

			GameObject gObj = Instantiate( objPrefab );
			gObj.transform.SetParent( transform );
			Vector3 pos = new Vector3( 0, 0, 0 );
			gObj.transform.localPosition = pos;

			m_Bt = gObj.GetComponent<TorrarioTouchButton>();
			m_Bt.touchEnable = false;
			m_Bt.SetActive( false );
			m_aniBt = gObj.GetComponent<Animator>();
			m_aniBt.speed = 0;
			// The resting position is read here, so the object must be placed before Init.
			m_Pos = GetPosition();
			m_bBusy = false;

			m_Seq = eSEQ.DEFAULT;
		}

		void ComputePosition()
		{
			float x;
			if( m_bL )
			{
				x = m_Pos.x - 1.6f * m_t;
			}
			else
			{
				x = m_Pos.x + 1.6f * m_t;
			}

			SetPositionX( x );
		}

		// Update is called once per frame
		void Update()
		{
			switch( m_Seq )
			{
				case eSEQ.OPEN:
				{
					m_t -= TorrarioSystem.FrameT( .1f );
					if( m_t <= 0 )
					{
						m_t = 0;
						// The button animation plays only once the arrow has reached its resting
						// spot.
						m_aniBt.speed = 1;
						m_bBusy = false;
						m_Seq = eSEQ.DEFAULT;
					}
					ComputePosition();
					break;
				}

				case eSEQ.CLOSE:
				{
					m_t += TorrarioSystem.FrameT( .1f );
					if( m_t >= 1f )
					{
						m_t = 1f;

						m_Bt.touchEnable = false;
						m_Bt.SetActive( false );

						m_bBusy = false;
						m_Seq = eSEQ.DEFAULT;
					}
					ComputePosition();
					break;
				}

				default:
				{
					break;
				}
			}
		}

		void Destroy()
		{
		}

		public bool IsButtonUp()
		{
			return m_Bt.IsButtonUp();
		}

		public void TouchEnable( bool bEnable )
		{
			m_Bt.touchEnable = bEnable;
		}

		public void Open()
		{
			m_bBusy          = true;

			m_Bt.touchEnable = true;
			m_Bt.SetActive( true );

			m_t   = 1f;
			ComputePosition();

			m_Seq = eSEQ.OPEN;
		}

		public void Close()
		{
			m_aniBt.speed = 0;
			m_bBusy       = true;
			m_Seq         = eSEQ.CLOSE;
		}

		public bool IsBusy()
		{
			return m_bBusy;
		}
	}
}
