/*
 * Shows one area's panel on the home map. Init builds the tappable panel, a number showing the
 * area's no-friend count and a new badge, and Update hides the panel if the area closes. Update
 * also plays a grow-and-wobble intro when the area opens for the first time. Areas that are open
 * and past their first opening start at full size with touch on; all others start at scale 0 with
 * the button inactive. The intro ends by advancing the area's open status and enabling touch.
 */
using UnityEngine;
using Valrabex.GameData;

namespace Valrabex.Home
{
	internal sealed class HomePanel : Torrario.Common.TorrarioGameObject
	{
		Torrario.TorrarioTouchButton			m_Bt ;
		AreaData					m_AreaData ;
		Valrabex.Common.Newbadge			m_New ;
		Torrario.Common.DrawNum			m_Num ;

		float						m_Scale ;
		float						m_Rot ;
		float						m_RotPow ;

		int							m_Seq ;
		
		public void Init( AreaData areaData )
		{
			m_AreaData = areaData ;

			string panelImage = areaData.GetPanelImage() ;
			GameObject prefab = ResourceManager.GetObject( panelImage ) ;
			GameObject panel = Object.Instantiate( prefab ) ;
			panel.transform.SetParent( this.transform ) ;
			Vector3 pos = new Vector3( 0.0f, 0.0f, 0.0f ) ;
			panel.transform.localPosition = pos ;

			m_Bt = panel.GetComponent<Torrario.TorrarioTouchButton>() ;
			m_Bt.touchEnable = false ;
			m_Bt.SetActive( false ) ;

			string buttonName = "home-panel" + areaData.GetID() ;
			m_Bt.SetName( buttonName ) ;

			m_Num = Torrario.Common.DrawNum.Create( panel, "number_ap", Torrario.Common.DrawNum.eALIGN.CENTER ) ;
			m_Num.SetPositionXYZ( 0.25f, -0.16f, -0.01f ) ;
			m_Num.SetScale( 0.6f ) ;

			{
				var work = new GameObject( "Common.Newbadge" ) ;
				var newB = work.AddComponent<Valrabex.Common.Newbadge>() ;
				m_New = newB ;
				newB.SetParent( panel ) ;
				newB.Init( "areaNewBadge" );
				newB.SetPositionXYZ( 0.58f, 0.34f, -0.01f ) ;

				// The badge shows while the area is not fully cleared and either friends are
				// unlocked or the area itself is not cleared; a fully cleared area never shows it.
				newB.SetNewDispCondition( ( bool isNew ) => {
					bool bAllCleared = m_AreaData.IsAreaAllCrear() ;
					if( bAllCleared == false )
					{
						if( m_AreaData.IsUnlockFriends() == true )
						{
							return true ;
						}
						if( m_AreaData.IsAreaCrear() == false )
						{
							return true ;
						}
					}
					return false ;
				} ) ;
			}


			m_Seq = 0 ;
			m_Scale = 0.0f ;
			m_Rot = 0.0f ;
			m_RotPow = 1.0f ;

			// OpenCheck may raise m_Scale to 1, so SetScale must come after it.
			OpenCheck() ;

			SetScale( m_Scale ) ;

			Reset() ;
		}
		public void Reset()
		{
			// The map task calls this again when map move mode is turned on, so the count is
			// refreshed each time.
			long cnt = m_AreaData.GetNoFriendCount() ;

			m_Num.SetNum( cnt ) ;
		}
		public bool IsButtonUp()
		{
			return m_Bt.IsButtonUp() ;
		}
		public void TouchEnable( bool bEnable )
		{
			// Inactive buttons keep touch off, so a closed or not yet animated area cannot be
			// enabled from outside.
			if( m_Bt.IsActive() == true )
			{
				m_Bt.touchEnable = bEnable ;
			}
		}
		private void OpenCheck()
		{
			if( m_AreaData.IsOpen() == true )
			{
				if( m_AreaData.IsOpenFirst() == false )
				{
					m_Bt.touchEnable = true ;
					m_Bt.SetActive( true ) ;
					m_Scale = 1.0f ;
				}
			}
		}
		void Update()
		{
			switch( m_Seq )
			{
			case 0 :
				if( m_Bt.IsActive() == true )
				{
					if( m_AreaData.IsOpen() == false )
					{
						m_Bt.SetActive( false ) ;
						m_Bt.touchEnable = false ;
					}
				}
				else
				{
					// A hidden panel waits until the area has started its open animation and is in
					// its first-open state.
					if( m_AreaData.IsOpenAnimeStart() == false )
					{
						break ;
					}
					if( m_AreaData.IsOpenFirst() == true )
					{
						m_Bt.SetActive( true ) ;
						m_Seq = 10 ;
					}
				}
				break ;
			case 10 :
				{
					// Scale grows by 0.075 per step through FrameT, about 14 steps if FrameT
					// returns its argument; once scale reaches 1 the wobble phase starts.
					m_Scale += Torrario.Common.TorrarioSystem.FrameT( 1.5f / 20.0f ) ;
					if( m_Scale >= 1.0f )
					{
						m_Scale = 1.0f ;

						// RotPow falls by 0.0251 per step, so the wobble fades out over about 40
						// steps before the area advances its open status and touch is enabled.
						m_RotPow -= Torrario.Common.TorrarioSystem.FrameT( 0.0251f ) ;
						if( m_RotPow <= 0.0f )
						{
							m_RotPow = 0.0f ;
							m_AreaData.NextOpenStatus() ;
							m_Bt.touchEnable = true ;
							Valrabex.Common.Effect.BTEffBoyon.Add( m_Bt ) ;
							m_Seq = 0 ;
						}
						// m_Rot wraps within 0 to 180 degrees, where sine is never negative, so
						// the wobble only enlarges the panel.
						m_Rot += Torrario.Common.TorrarioSystem.FrameT( 10.0f ) ;
						if( m_Rot >= 180.0f )
						{
							m_Rot -= 180.0f ;
						}
					}
					float shrink ;
					float wobble ;
					// sc = 1 - sin(90*(1-scale)) eases from 0 to 1, and wobble adds up to
					// 0.25*m_RotPow.
					wobble = Mathf.Sin( Mathf.Deg2Rad * m_Rot ) * m_RotPow * 0.25f ;
					shrink = Mathf.Sin( Mathf.Deg2Rad * ( 90.0f * ( 1.0f - m_Scale ))) ;

					float sc = 1.0f-shrink + wobble ;
					SetScale( sc ) ;
				}
				break ;
			}
		}
		public AreaData GetAreaData()
		{
			return m_AreaData ;
		}
	}
}
