/*
 * One sliding panel of the battle splash screen. The constructor instances the named prefab and
 * adds the friend's B image for bt2 or the friend's nickname for bt3, then places the panel. Each
 * Update first counts down a start delay, then moves the panel by an angle. The panel slides in
 * while the angle rises to 90, and after Open it leaves as the angle falls. IsBusy reports whether
 * the current movement is unfinished.
 */
using UnityEngine;

using Torrario;
using Torrario.Common;
using Valrabex.GameData;

namespace Valrabex
{
	public sealed class SplashPanel
	{
		GameObject				m_BtObj;

		Vector3				m_BasePos;
		Vector3				m_Pos;
		/// <summary>
		/// Direction and size of the off-screen offset: at angle 0 the panel sits 100 * m_LR units
		/// from its base.
		/// </summary>
		float					m_LR;
		float					m_Wait;

		float					m_Rot;
		int						m_Seq;

		public SplashPanel( FriendData friendData, string name, float px, float py, float lr, int wait )
		{
			m_BasePos.x = px;
			m_BasePos.y = py;
			m_BasePos.z = -8f;
			
			m_Pos.x = m_BasePos.x;
			m_Pos.y = m_BasePos.y;
			m_Pos.z = m_BasePos.z;

			m_LR = lr;
			m_Wait = wait;
			m_Rot  = 0;

			m_Seq = 0;

			GameObject objPrefab = ResourceManager.GetObject( name );
			GameObject panelObj  = Object.Instantiate( objPrefab );
			m_BtObj              = panelObj;

			SpriteRenderer		panelSpr = panelObj.GetComponent<SpriteRenderer>();

			string	stImageB;
			stImageB = friendData.GetImage() + "B";

			if( name.Equals( "bt2" ) )
			{
				objPrefab = ResourceManager.GetObject( stImageB );
				if( objPrefab != null )
				{
					GameObject imageObj = Object.Instantiate( objPrefab );
					SpriteRenderer imageSpr = imageObj.GetComponent<SpriteRenderer>();
					imageSpr.sortingLayerName = panelSpr.sortingLayerName;

					imageObj.transform.SetParent( m_BtObj.transform );
					imageObj.transform.localPosition = new Vector3( 0, 0, -.1f );
					imageObj.transform.localScale = new Vector3( 1f, 1f, 1f );
				}
				else
				{
					TorrarioDebug.Log( "SplashPanel null (" + stImageB + ")" );
				}
			}

			if( name.Equals( "bt3" ) )
			{
				DrawText draw_text = DrawText.CreateTMP( m_BtObj, DrawText.eALIGN.CENTER );
				draw_text.SetFontSize( 50 );
				draw_text.SetLineSpacing( .75f );
				draw_text.SetText( friendData.GetNickName() );
				draw_text.SetColorARGB( 1f, 0, 0, 0 );
				draw_text.SetPositionXYZ( 0, .3f, -.1f );
			}

			UpdatePosition();
		}

		void UpdatePosition()
		{
			float t = Mathf.Sin( Mathf.Deg2Rad * m_Rot );
			// At angle 0 the offset is 100 * m_LR, and at 90 it is 0. At 30, sin is 0.5, so the
			// offset is 50 * m_LR.
			m_Pos.x = m_BasePos.x + ( 1f - t ) * 100 * m_LR;

			m_BtObj.transform.position = m_Pos;
		}

		public void Update()
		{
			if( m_Wait != 0 )
			{
				// No movement happens while the delay is counting down.
				m_Wait -= TorrarioSystem.FrameT( 1 );
				if( m_Wait <= 0 )
				{
					m_Wait = 0;
				}
				return ;
			}

			float	dSpeed = 1.5f;

			if( m_Seq == 0 )
			{
				m_Rot += TorrarioSystem.FrameT( dSpeed );
				if( m_Rot >= 90 )
				{
					m_Rot = 90;
				}
			}
			else
			{
				// Once the angle drops to 65 it snaps to 0, so the panel jumps back to its full
				// offset of 100 * m_LR. Starting from 90, this takes 17 calls.
				m_Rot -= dSpeed;
				if( m_Rot <= 65 )
				{
					m_Rot = 0;
				}
			}
			UpdatePosition();
		}

		public void Open()
		{
			m_Seq = 1;
		}

		public bool IsBusy()
		{
			if( m_Seq == 0 )
			{
				if( m_Rot != 90f )
				{
					return true;
				}
			}
			else
			{
				if( m_Rot != 0 )
				{
					return true;
				}
			}
			return false;
		}

		public void Release()
		{
			Object.Destroy( m_BtObj );
		}
	}
}
