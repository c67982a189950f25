/*
 * Runs one battle against a friend as a task under a task controller. Init registers the stage
 * background, stage pattern, friend image and parea prefabs in a BATTLE0 group and loads it
 * together with the shared BATTLE group. Main then moves from a splash-screen child task to a
 * curling Task child. When that finishes, it updates area progress, stops the music and destroys
 * itself. Exit releases both groups.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Valrabex.Battle;
using Valrabex.Battle.Curling;
using Valrabex.GameData;
using Torrario.Common;

namespace Valrabex.Battle
{
	public sealed class BattleManager : ITorrarioTask
	{
		enum eSEQ
		{
			INIT,
			SPLASH,
			BATTLE,
			MAIN,
		}

		eSEQ					m_Seq;

		BattleSplashScreen		m_BattleSplashScreen = null;
		Task					m_BattleCurling = null;

		bool					m_bBattleAttch = false;

		FriendData				m_FriendData;

		public BattleManager( FriendData friendData )
		{
			m_FriendData = friendData;
		}

		IEnumerator LoadNext( int a )
		{
			yield return null;
		}

		// Use this for initialization
		public void Init( ITorrarioTaskControl con )
		{
			AreaData	areaData = m_FriendData.GetAreaData();

			string	stBGName = areaData.GetBattleImage();
			ResourceManager.AddResObjectWithGroup( "BATTLE0", stBGName, "Prefabs/battle/stage/bg/" + stBGName );

			string	stStageName = m_FriendData.GetStage();
			ResourceManager.AddResObjectWithGroup( "BATTLE0", stStageName, "Prefabs/battle/stage/pattern/" + stStageName );

			string	stFriendImage = m_FriendData.GetImage();
			// The friend image is keyed with a B suffix; SplashPanel looks up that same key for
			// its bt2 panel.
			ResourceManager.AddResObjectWithGroup( "BATTLE0", stFriendImage +"B", "Prefabs/friend/" + stFriendImage );

			int	iPareaID = m_FriendData.GetPareaID();

			PareaData	pareaData = Friend.GetPareaData( iPareaID );
			if( pareaData != null )
			{
				foreach( string stParea in pareaData.m_stPareaList )
				{
					ResourceManager.AddResObjectWithGroup( "BATTLE0", stParea, "Prefabs/battle/parea/" + stParea );
				}
			}
			// Parea00 is always added, whether or not the friend has parea data.
			ResourceManager.AddResObjectWithGroup( "BATTLE0", "Parea00" , "Prefabs/battle/parea/Parea00" );
			ResourceManager.LoadGroup( "BATTLE0" );

			ResourceManager.LoadGroup("BATTLE");
			m_Seq = eSEQ.INIT;
		}

		// Update is called once per frame
		public void Main( ITorrarioTaskControl con )
		{
			switch( m_Seq )
			{
				case eSEQ.INIT:
				{
					m_bBattleAttch = false;
					m_Seq          = eSEQ.SPLASH;
					break;
				}

				case eSEQ.SPLASH:
				{
					// Battle status is reset and bound to this friend before the splash or the
					// battle reads it.
					BattleStatus.Instance.Init();
					BattleStatus.Instance.SetFriendData( m_FriendData );

					Valrabex.Common.Sound.MU_BATTLE();

					m_BattleSplashScreen = new BattleSplashScreen( m_FriendData );
					con.AddChildTask( m_BattleSplashScreen );

					m_Seq = eSEQ.BATTLE;
					break;
				}

				case eSEQ.BATTLE:
				{
					// The curling task is created only after the splash reports closed. From then
					// on, the splash is asked each frame to open again.
					if( m_bBattleAttch == false )
					{
						if( m_BattleSplashScreen.IsScreenClosed() )
						{
							m_BattleCurling = null;
							m_BattleCurling = new Task( m_FriendData );
							con.AddChildTask( m_BattleCurling );
							m_bBattleAttch = true;
						}
					}
					else
					{
						m_BattleSplashScreen.ScreenOpenReq();
					}

	                // Nothing further happens until the splash task has ended, even after the
	                // curling task is attached.
	                if( con.IsTaskActive( m_BattleSplashScreen ) )
	                {
	                      break;
	                }
					m_BattleSplashScreen = null;
					if( m_BattleCurling != null )
					{
						m_BattleCurling.BattleStart();
					}
					Valrabex.Social.Task.TouchEnable();
					m_Seq = eSEQ.MAIN;
					break;
				}

				case eSEQ.MAIN:
				{
					// Waits for the curling task to end before applying its result to the area.
					if( con.IsTaskActive( m_BattleCurling ) )
					{
						break;
					}

					AreaData		areaData = m_FriendData.GetAreaData();
					// The next area status is opened only when this area counts as cleared.
					if( areaData.IsAreaCrear() )
					{
						areaData.NextOpenStatus();
					}

					m_bBattleAttch = false;
					Valrabex.Common.Sound.STOP_MU();
					con.Destroy();
					break;
				}

				default:
				{
					break;
				}
			}
		}

		// Use this for finalization
		public void Exit( ITorrarioTaskControl con )
		{
			ResourceManager.ReleaseGroup( "BATTLE0" );
			ResourceManager.UnLoadGroup( "BATTLE" );
		}

		public void StartSplashScreen()
		{
			m_Seq = eSEQ.SPLASH;
		}

		public bool IsSplashScreenClosed()
		{
			// Returns false both before a splash exists and after it has finished and been
			// cleared.
			if( m_BattleSplashScreen == null )
			{
				return false;
			}
			return m_BattleSplashScreen.IsScreenClosed();
		}

		public FriendData GetFriendData()
		{
			return m_FriendData;
		}
	}
}
