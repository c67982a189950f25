/*
 * Shows a ranking result panel that slides up into place, fills number fields from GameData.Manage
 * getters, and lets the player close it or open the game-service leaderboard. Init builds every
 * visual once and leaves the panel hidden below its rest position. Open starts a slide-in that
 * ends in UPDATE, where Update polls the two buttons each frame. The back button sets m_Close and
 * starts the reverse animation, and m_Busy drops to false when that animation ends, so an owner
 * waits for IsClose and then for Busy before destroying the panel. SetRanking is static and
 * submits the point on its own, without a panel.
 */
using Torrario;
using Torrario.Common;
using UnityEngine;

namespace Valrabex.Ranking
{
	// ■ランキングパネル
	public sealed class RankingPanel : TorrarioGameObject
	{
		GameObject		m_PanelObj;
		TorrarioTouchButton	m_BtBack, m_BtRanking;
		eSEQ			m_Seq;
		float			m_t, m_t2;
		/// <summary>
		/// m_Busy starts true and turns false only when the CLOSE animation finishes; m_Close is
		/// set only by the back button.
		/// </summary>
		bool			m_Close, m_Busy = true;

		/// <summary>
		/// The same id is used for score submission and for opening the leaderboard UI.
		/// </summary>
		static	string	_LDB_ID = "YOUR_LEADERBOARD_ID";

		// シーケンス
		enum	eSEQ
		{
			DEFAULT,
			OPEN,
			UPDATE,
			CLOSE,
			SIGNIN,
			LEADERBOARDS,
		}

		// ------------------------------
		// ベストレコード登録
		// ------------------------------
		public static void	SetRanking()
		{
			uint	point = Valrabex.GameData.Manage.GetTomoKatuPoint();
			TorrarioSystem.GameServiceLeaderboardsSubmit( _LDB_ID, point );
		}

		void	OnDestroy()
		{
			Destroy( m_PanelObj );
		}

		void	SetTrans()
		{
			// m_t slides the panel up from 10 units below (m_t=0 gives y=-10) and eases in through
			// the sine; m_t2 then adds a hop that peaks at 0.5 when m_t2=0.5 and returns to 0 at
			// m_t2=1.
			float	t = Mathf.Sin( Mathf.PI * 0.5f * m_t );
			float	t2 = Mathf.Sin( Mathf.PI * m_t2 );
			SetPositionY( -10f * (1f-t) + t2 * 0.5f );
		}

		public void	Init()
		{
			GameObject	orgObj = ResourceManager.GetObject( "tomokatu_bg" );
			// Every visual is placed under this instance, which is parented to this object, so
			// SetTrans moves the whole panel at once.
			m_PanelObj = Object.Instantiate( orgObj );
			m_PanelObj.transform.SetParent( transform );
			SetPositionXYZ( 0f, 0f, -0.01f );
			SetScaleXYZ( 1f, 1f, 1f );

			// 現在のクラス
			string	classIcon = Valrabex.GameData.EventData.GetNowTomokatuPointToClassIcon();
			uint	point = Valrabex.GameData.Manage.GetTomoKatuPoint();
			orgObj = ResourceManager.GetObject( classIcon );
			GameObject	obj = Object.Instantiate( orgObj );
			obj.transform.SetParent( m_PanelObj.transform );
			Vector3	v3 = new Vector3( 0f, 2.9f, -0.01f );
			obj.transform.localPosition = v3;

			// 内訳
			DrawNum		dn;

			float		subScale = 0.85f;
			// Each row pairs a centred count with a right-aligned point at 0.85 scale; the rows
			// sit at y 1.64, 0.75, 0.35 and -0.07.
			dn = DrawNum.Create( m_PanelObj, "number_ap", DrawNum.eALIGN.CENTER );
			dn.SetPositionXYZ( -0.11f, 1.64f, -0.01f );
			dn.SetNum( GameData.Manage.GetFriendCount() );
			dn = DrawNum.Create( m_PanelObj, "number_", DrawNum.eALIGN.RIGHT );
			dn.SetPositionXYZ( 1.95f, 1.64f, -0.01f );
			dn.SetNum( GameData.Manage.GetFriendPoint() );
			dn.SetScale( subScale );

			dn = DrawNum.Create( m_PanelObj, "number_ap", DrawNum.eALIGN.CENTER );
			dn.SetPositionXYZ( -0.11f, 0.75f, -0.01f );
			dn.SetNum( GameData.Manage.GetBattleEvaluationACount() );
			dn = DrawNum.Create( m_PanelObj, "number_", DrawNum.eALIGN.RIGHT );
			dn.SetPositionXYZ( 1.95f, 0.75f, -0.01f );
			dn.SetNum( GameData.Manage.GetBattleEvaluationAPoint() );
			dn.SetScale( subScale );

			dn = DrawNum.Create( m_PanelObj, "number_ap", DrawNum.eALIGN.CENTER );
			dn.SetPositionXYZ( -0.11f, 0.35f, -0.01f );
			dn.SetNum( GameData.Manage.GetBattleEvaluationBCount() );
			dn = DrawNum.Create( m_PanelObj, "number_", DrawNum.eALIGN.RIGHT );
			dn.SetPositionXYZ( 1.95f, 0.35f, -0.01f );
			dn.SetNum( GameData.Manage.GetBattleEvaluationBPoint() );
			dn.SetScale( subScale );

			dn = DrawNum.Create( m_PanelObj, "number_ap", DrawNum.eALIGN.CENTER );
			dn.SetPositionXYZ( -0.11f, -0.07f, -0.01f );
			dn.SetNum( GameData.Manage.GetBattleEvaluationCCount() );
			dn = DrawNum.Create( m_PanelObj, "number_", DrawNum.eALIGN.RIGHT );
			dn.SetPositionXYZ( 1.95f, -0.07f, -0.01f );
			dn.SetNum( GameData.Manage.GetBattleEvaluationCPoint() );
			dn.SetScale( subScale );

			// Below 100 friends, two fixed images fill the two stroke slots; otherwise both slots
			// show GetTotalBattleStroke, the lower one at 0.85 scale.
			if( Valrabex.GameData.Manage.GetFriendCount()<100 )
			{
				orgObj = ResourceManager.GetObject( "tomokatu_mitatu" );
				obj = Object.Instantiate( orgObj );
				obj.transform.SetParent( m_PanelObj.transform );
				v3 = new Vector3( -0.11f, -0.95f, -0.01f );
				obj.transform.localPosition = v3;

				orgObj = ResourceManager.GetObject( "tomokatu_mitatu" );
				obj = Object.Instantiate( orgObj );
				obj.transform.SetParent( m_PanelObj.transform );
				v3 = new Vector3( 0.56f, -1.45f, -0.01f );
				obj.transform.localPosition = v3;
			}
			else
			{
				dn = DrawNum.Create( m_PanelObj, "number_ap", DrawNum.eALIGN.CENTER );
				dn.SetPositionXYZ( -0.11f, -0.95f, -0.01f );
				dn.SetNum( GameData.Manage.GetTotalBattleStroke() );
				dn = DrawNum.Create( m_PanelObj, "number_ap", DrawNum.eALIGN.CENTER );
				dn.SetPositionXYZ( 0.56f, -1.45f, -0.01f );
				dn.SetScale( 0.85f );
				dn.SetNum( GameData.Manage.GetTotalBattleStroke() );
			}

			dn = DrawNum.Create( m_PanelObj, "number_", DrawNum.eALIGN.RIGHT );
			dn.SetPositionXYZ( 1.95f, -1.45f, -0.01f );
			dn.SetNum( GameData.Manage.GetBattleStrokeBonus() );
			dn.SetScale( subScale );

			// TOTAL POINT
			dn = DrawNum.Create( m_PanelObj, "number_", DrawNum.eALIGN.RIGHT );
			dn.SetPositionXYZ( 1.92f, -2.4f, -0.01f );
			// The total uses the same GetTomoKatuPoint value that SetRanking submits.
			dn.SetNum( point );


			// とじる
			orgObj = ResourceManager.GetObject( "botton_close" );
			obj = Object.Instantiate( orgObj );
			m_BtBack = obj.GetComponent<TorrarioTouchButton>();
			m_BtBack.SetParent( m_PanelObj.gameObject );
			m_BtBack.SetPositionXYZ( -1.9f, -3.6f, -0.01f );
			m_BtBack.touchEnable = true;
			m_BtBack.backKeyEnable = true;
			Common.Effect.BTEffBoyon.Add( m_BtBack );

			// ランキングを見る
			orgObj = ResourceManager.GetObject( "botton_ranking" );
			obj = Object.Instantiate( orgObj );
			m_BtRanking = obj.GetComponent<TorrarioTouchButton>();
			m_BtRanking.SetParent( m_PanelObj.gameObject );
			m_BtRanking.SetPositionXYZ( 0f, -3.35f, -0.01f );
			m_BtRanking.touchEnable = true;
			Common.Effect.BTEffBoyon.Add( m_BtRanking );

			// Both factors are reset to 0 so the panel waits 10 units down, and Update does
			// nothing in DEFAULT until Open is called.
			m_t = 0f;
			m_t2 = 0f;
			SetTrans();
			m_Seq = eSEQ.DEFAULT;
		}

		void	Update()
		{
			switch( m_Seq )
			{
			case eSEQ.OPEN:
				// The slide finishes first; only once m_t is clamped at 1 does m_t2 advance, and
				// UPDATE starts when both reach 1.
				m_t += TorrarioSystem.FrameT( 0.05f );
				if( 1f<=m_t )
				{
					m_t = 1f;
					m_t2 += TorrarioSystem.FrameT( 0.08f );
					if( 1f<=m_t2 )
					{
						m_t2 = 1f;
						m_Seq = eSEQ.UPDATE;
					}
				}
				SetTrans();
				break;
			case eSEQ.UPDATE:
				// The back button is checked first, so at most one button action is handled per
				// frame.
				if( m_BtBack.IsButtonUp() )
				{
					Common.Sound.SE_CANCEL();
					m_Close = true;
					m_Seq = eSEQ.CLOSE;
				}
				else if( m_BtRanking.IsButtonUp() )
				{
					// When already signed in, the leaderboard opens at once; otherwise a connect
					// starts and SIGNIN polls its result.
					if( TorrarioSystem.GameServiceIsSignIn() )
					{
						TorrarioSystem.GameServiceOpenLeaderboardsUI( _LDB_ID );
						m_Seq = eSEQ.LEADERBOARDS;
					}
					else
					{
						TorrarioSystem.GameServiceConnect();
						m_Seq = eSEQ.SIGNIN;
					}
				}
				break;
			case eSEQ.CLOSE:
				// Closing runs the opening in reverse: the hop unwinds first, then the panel
				// slides down, and only then is m_Busy cleared.
				m_t2 -= TorrarioSystem.FrameT( 0.08f );
				if( m_t2<=0f )
				{
					m_t2 = 0f;
					m_t -= TorrarioSystem.FrameT( 0.05f );
					if( m_t<=0f )
					{
						m_t = 0f;
						m_Busy = false;
						m_Seq = eSEQ.DEFAULT;
					}
				}
				SetTrans();
				break;
			case eSEQ.SIGNIN:
				int		ret = TorrarioSystem.GameServiceConnectResult();
				// A result of 1 keeps polling; any other result returns to UPDATE, and the
				// leaderboard still opens if sign-in now holds.
				if( ret==1 )
				{
					break;
				}
				m_Seq = eSEQ.UPDATE;
				if( TorrarioSystem.GameServiceIsSignIn() )
				{
					TorrarioSystem.GameServiceOpenLeaderboardsUI( _LDB_ID );
					m_Seq = eSEQ.LEADERBOARDS;
				}
				break;
			case eSEQ.LEADERBOARDS:
				// Buttons are not polled while the leaderboard UI reports busy.
				if( TorrarioSystem.GameServiceLeaderboardsUIBusy() )
				{
					break;
				}
				m_Seq = eSEQ.UPDATE;
				break;
			default:
				break;
			}
		}

		// ------------------------------
		// ふたをあける
		// ------------------------------
		public void		Open()
		{
			m_Seq = eSEQ.OPEN;
		}

		// ------------------------------
		// ふたをしめる
		// ------------------------------
		public void		Close()
		{
			// This runs the same slide-out as the back button, but IsClose still returns false
			// afterwards.
			m_Seq = eSEQ.CLOSE;
		}

		// ------------------------------
		// ふたがしまった？
		// ------------------------------
		public bool		IsClose()
		{
			return m_Close;
		}

		// ------------------------------
		// ビジーか？
		// ------------------------------
		public bool	Busy()
		{
			return m_Busy;
		}
	}
}
