/*
 * Runs the ranking screen as a task. Init loads the RANKING resource group and builds a fading
 * background with the ranking panel parented to it. Each Main call then advances a small state
 * machine: INIT opens both, MAIN waits until the background has settled and the player has closed
 * the panel, and EXIT waits for both closing animations before destroying the task, after which
 * Exit removes the objects and the resources.
 */
using Torrario.Common;
using UnityEngine;

namespace Valrabex.Ranking
{
	// タスク
	public sealed class Task : ITorrarioTask
	{
		// ==============================
		// クラス宣言
		// ==============================
		RankingPanel	m_RankingPanel;
		Common.WholeBg	m_BG;

		// シーケンス
		enum	eSEQ
		{
			INIT,
			MAIN,
			EXIT,
			CHANGE,
		}
		eSEQ	m_Seq;

		// ------------------------------
		// コンストラクタ
		// ------------------------------
		public Task()
		{
		}

		// ------------------------------
		// 初期化
		// ------------------------------
		public void Init( ITorrarioTaskControl con )
		{
			// リソースグループを読む
			ResourceManager.LoadGroup( "RANKING" );

			// 背景
			GameObject		go = new GameObject( "WholeBg" );
			m_BG = go.AddComponent<Common.WholeBg>();
			m_BG.Init( string.Empty );
			m_BG.SetAlphaSpeed( 0.08f );
			m_BG.SetMaxAlpha( Common.Set.BG_FADE_MAX );
			m_BG.SetPositionXYZ( 0f, 0f, -5f );

			// ランキングパネル
			go = new GameObject( "RankingPanel" );
			m_RankingPanel = go.AddComponent<RankingPanel>();
			m_RankingPanel.SetParent( m_BG.gameObject );
			m_RankingPanel.Init();

			m_Seq = eSEQ.INIT;
		}

		// ------------------------------
		// メインループ
		// ------------------------------
		public void Main( ITorrarioTaskControl con )
		{
			switch( m_Seq )
			{
			case eSEQ.INIT:
				m_BG.Open();
				m_RankingPanel.Open();
				m_Seq = eSEQ.MAIN;
				break;

			case eSEQ.MAIN:
				if( m_BG.Busy() )
				{
					break;
				}
				if( !m_RankingPanel.IsClose() )
				{
					break;
				}
				m_BG.Close( 0 );
				m_Seq = eSEQ.EXIT;
				break;

			case eSEQ.EXIT:
				if( m_BG.Busy() )
				{
					break;
				}
				// The panel's Busy clears only after its slide-out ends, so the task is not
				// destroyed mid-animation.
				if( m_RankingPanel.Busy() )
				{
					break;
				}

				con.Destroy();
				break;

			case eSEQ.CHANGE:
				m_Seq = eSEQ.MAIN;
				break;

			default:
				break;
			}
		}

		// ------------------------------
		// 終了
		// ------------------------------
		public void Exit( ITorrarioTaskControl con )
		{
			// The panel and its background are destroyed before the resource group is unloaded.
			GameObject.Destroy( m_RankingPanel.gameObject );
			GameObject.Destroy( m_BG.gameObject );

			// リソースグループを破棄
			ResourceManager.UnLoadGroup( "RANKING" );
		}
	}
}
