/*
 * Runs the search screen as a per-frame state machine. Init loads three background images into the
 * "SERCH0" resource group, builds the panel, the backing sheet and two buttons hidden at scale 0,
 * and registers a SerchMessage child task. Main waits a frame, plays the open animations, enables
 * the buttons, and in MAIN either closes on the back button or spends AP to run a search. A search
 * waits for the panel, picks an outcome pattern, grants coins or AP, and hands a message to the
 * child task; MESSAGE waits for that message, then re-enables the buttons or raises the battle
 * flag. Exit destroys the created objects and releases the group.
 */
using UnityEngine;
using Torrario;
using Torrario.Common;
using Valrabex.Common;
using Valrabex.Common.Effect;
using Valrabex.GameData;
using Valrabex.Event;
using Valrabex.Home;

namespace Valrabex.Serch
{
	public sealed class Task : ITorrarioTask
	{
		#region Game Steps
		/// <summary>
		/// m_Seq is never assigned before the first Main call, so it starts at INIT, the enum's
		/// first value (0).
		/// </summary>
		enum eSEQ
		{
			INIT,
			WINDOW_OPEN,
			EXIT,
			MAIN,
			NO_AP,
			SERCH,
			MESSAGE,
		};
		#endregion

		#region private member variables
		TorrarioTouchButton m_BtTansaku;
		EffScale m_EfScaleTansaku;
		BTEffBoyon m_EfBoyoTansaku;

		TorrarioTouchButton m_BtBack;
		EffScale m_EfScaleBack;
		BTEffBoyon m_EfBoyoBack;

		GameObject m_BgObj;
		/// <summary>
		/// Set only in the MESSAGE step after a MES4 result; once it is true, that step leaves both
		/// buttons dark and untouchable.
		/// </summary>
		bool m_bToBattleMode;
		/// <summary>
		/// Reset for each search, then set from IsCpChance; when true it overrides the drawn
		/// pattern with BATTLE.
		/// </summary>
		bool m_bChanceToBattle;

		SerchMessage m_SerchMessageTask;
		SerchMessage.eMESTYPE m_SMes;
		/// <summary>
		/// Index passed to Manage.GetSerchPattern. PROBABILITY_UP results raise it and
		/// PROBABILITY_DOWN results lower it, so earlier searches shift later draws.
		/// </summary>
		uint m_PatternNo;
		#endregion

		//Area
		Home.Map.Task m_HomeMap = null;
		AreaData m_AreaData = null;

		//Friend to Battle
		FriendData m_FriendData;

		//Screen Effect
		EffFade m_SeatFade;

		//Branch
		eSEQ m_Seq;
		/// <summary>
		/// AP cost is read once in Init; MAIN compares it with the current AP on every frame and
		/// deducts it when a search starts.
		/// </summary>
		TorrarioEIData m_NeedAP;

		//Wait
		int m_Wait;
		
		//ホームムービー
		HomeMovie m_HomeMovie = null;
		
		//検索パネル
		SerchPanel m_SerchPanel = null;

		#region Constructor
		/// <summary>
		/// The area is fixed here from homeMap.SerchArea(); Init reads m_AreaData straight away, so
		/// it must not be null.
		/// </summary>
		public Task( Valrabex.Home.Map.Task homeMap ) 
		{
			m_HomeMap = homeMap;
			m_AreaData = m_HomeMap.SerchArea();
		}
		#endregion

		#region ITorrarioTask
		public void Init( ITorrarioTaskControl con )
		{
			{
				//リソース追加
				string resName = m_AreaData.GetPlaceImage();
				// Keys count from 0, but file suffixes count from 1 with two digits: for i = 0 the
				// key is resName + "0" and the path ends in resName + "_bg01".
				for( int i = 0; i < 3; i++ ){
					string fileName = string.Format("_bg{0:00}",i+1 );
					ResourceManager.AddResObjectWithGroup( "SERCH0", resName + i, "Prefabs/home/map/"+resName + fileName );
				}
				// The whole group is loaded here and released once in Exit, after the objects
				// built from it are destroyed.
				ResourceManager.LoadGroup("SERCH0");
			}
		
			GameObject prefab, newObj;
	
			//検索パネルクラス作成
			newObj = new GameObject("SerchPanel" );
			m_SerchPanel = newObj.AddComponent<SerchPanel>();
			
			//プレートの位置をホーム画面から移植
			Vector3 platePos = m_HomeMap.GetPlatePosition( m_AreaData );
			
			m_SerchPanel.Init( m_AreaData, platePos );

			m_SerchPanel.SetPositionXYZ( 0,0, -1.1f );
			m_SerchPanel.SetActive( true );
		
		
			//Sheat
			prefab = ResourceManager.GetObject( "tansaku_window_sheet" );
			newObj = GameObject.Instantiate( prefab );
			m_BgObj = newObj;
			Vector3 pos = new Vector3(0, 0.5f, -1.1f);
			newObj.transform.position = pos;
			m_SeatFade = EffFade.Create( newObj );
		

			//tansaku
			//tansakuボタン追加
			prefab = ResourceManager.GetObject( "bt_tansaku2" );
			newObj = GameObject.Instantiate( prefab );
			m_BtTansaku = newObj.GetComponent<TorrarioTouchButton>();
			m_BtTansaku.SetPositionXYZ( 0, -1.8f, -1.2f  );
			m_BtTansaku.touchEnable = false;
			// Both buttons start invisible and untouchable; the INIT step scales them in, and
			// touch is enabled only after every open animation reports not busy.
			m_BtTansaku.SetScale( 0 );
		
			//Touch設定
			if( Tutorial1.Busy() ) {
				m_BtTansaku.touchPriority = TouchPriority.EVENT_MENU;
			}
			//tansakuボタンエフェクト追加
			m_EfScaleTansaku = EffScale.Add( m_BtTansaku );
			// Paused so nothing plays until Main calls In. The wobble effects stay paused until
			// WINDOW_OPEN finishes.
			m_EfScaleTansaku.Pause();
			m_EfScaleTansaku.SetScaleSpeed( 0.08f );

			//tansakuボタンブレ追加
			m_EfBoyoTansaku = BTEffBoyon.Add( m_BtTansaku );
			m_EfBoyoTansaku.Pause();
		
			//戻るボタン
			//戻るボタン追加
			prefab = ResourceManager.GetObject( "bt_back" );
			newObj = GameObject.Instantiate( prefab );
			m_BtBack = newObj.GetComponent<TorrarioTouchButton>();
			m_BtBack.SetPositionXYZ( 0, -3.4f, -1.0f );
			m_BtBack.touchEnable = false;
			// The back button also answers the device back key, which leads to the same close path
			// in MAIN.
			m_BtBack.backKeyEnable = true;
			m_BtBack.SetScale( 0 );
			m_BtBack.SetName( "serch_back" );

			//戻るボタンエフェクト追加
			m_EfScaleBack = EffScale.Add( m_BtBack );
			m_EfScaleBack.Pause();
			m_EfScaleBack.SetScaleSpeed( 0.08f );

			//戻るボタンブレ追加
			m_EfBoyoBack = BTEffBoyon.Add( m_BtBack );
			m_EfBoyoBack.Pause();

			m_bToBattleMode = false;

			//検索演出パターン
			m_PatternNo = 0;
			m_SerchMessageTask = new SerchMessage();
			// Registered as a child so it runs beside this task; the EXIT step destroys it before
			// this task destroys itself.
			con.AddChildTask( m_SerchMessageTask );

			//APの取得
			m_NeedAP = m_AreaData.NeedAp();

			//チュートリアルメニュー追加イベントチェック
			Tutorial1.Check();
			
			//Wait
			m_Wait = 1;
		}

		public void Main( ITorrarioTaskControl con )
		{
			switch( m_Seq ){
			case eSEQ.INIT: 	//ウィンドウを開く操作開始
				if( (--m_Wait ) >= 0 ) break;
				
				//ウィンドウオープン操作
				m_SerchPanel.Open();
				m_SeatFade.In();
				m_EfScaleTansaku.In( 4 );
				m_EfScaleBack.In( 8 );
				m_Seq = eSEQ.WINDOW_OPEN;
			
				break;
			
			
			case eSEQ.WINDOW_OPEN: //ウィンドウが開き切るまで
				// All three animations must finish before any input is accepted, so a press during
				// the opening is ignored.
				if( m_SerchPanel.Busy() ) break;
				if( m_EfScaleTansaku.Busy() ) break;
				if( m_EfScaleBack.Busy() ) break;
			
				//できるようになる操作
				m_BtTansaku.touchEnable = true;
				m_BtBack.touchEnable = true;
			
				//ボタンブレ開始
				m_EfBoyoTansaku.Continue();
				m_EfBoyoBack.Continue();
			
				m_Seq = eSEQ.MAIN;
				break;
					case eSEQ.EXIT: //ウィンドウが閉じ切る以降
				// Waits for the close animations started in MAIN. Only after that are the child
				// task and this task destroyed, and Exit then removes the objects.
				if( m_SerchPanel.Busy() ) break;
				if( m_EfScaleTansaku.Busy() ) break;
				if( m_EfScaleBack.Busy() ) break;
			
				con.DestroyChildTask( m_SerchMessageTask );
			

				con.Destroy();
				break;	


			case eSEQ.MAIN:	//オプションが閉まり切って待っている状態
				// The back button is checked first, so on a frame where it is released the search
				// button is not read.
				if( m_BtBack.IsButtonUp() ) {
					Sound.SE_CANCEL();
					//ウィンドウクローズ操作開始
					m_SerchPanel.Close();

					m_SeatFade.Out();
					m_EfBoyoTansaku.Pause();
					m_EfBoyoBack.Pause();
					m_EfScaleTansaku.Out( 0 );
					m_EfScaleBack.Out( 0 );
					m_Seq = eSEQ.EXIT;
				} else {


	
					bool  bEnoughAP = true;

					//スタミナ
					TorrarioEIData apData = Valrabex.GameData.Manage.GetAP();
					// AP is checked every frame, even without a press; bEnoughAP becomes false
					// when apData.Lt(m_NeedAP) returns true.
					if( apData.Lt( m_NeedAP ) ) {
						bEnoughAP = false;
					}


					if( m_BtTansaku.IsButtonUp() ) {
						if( bEnoughAP == true ) {
							//検索できる
							m_bChanceToBattle = false;
							Sound.SE_SERCH();
							//検索開始操作
							m_SerchPanel.ChangePanel();
							m_BtTansaku.touchEnable = false;
							m_BtTansaku.Dark();
							m_BtBack.touchEnable = false;
							m_BtBack.Dark();
							// Checked before AddCurrentCp, so the chance is judged on the count
							// from before this search.
							if( m_AreaData.IsCpChance() ) {
								m_bChanceToBattle = true;
							}
							m_AreaData.AddCurrentCp();
							ChanceGage.SetCp();
							// AP is deducted as the search starts, before the outcome is known.
							Manage.DecAP( m_NeedAP );
							m_Seq = eSEQ.SERCH;
						} else {
							Sound.SE_ERROR();
							//これで起動
							GameObject movieObj = new GameObject("HomeMovie");
							m_HomeMovie = movieObj.AddComponent<HomeMovie>();
							m_HomeMovie.Init( true );
							m_Seq = eSEQ.NO_AP;
						}
					}
				}
				break;


			case eSEQ.NO_AP: //ムービー終わったかの判定
				if( m_HomeMovie.IsBusy() ) break;
				GameObject.Destroy( m_HomeMovie.gameObject );
				m_HomeMovie = null;
				
				m_Seq = eSEQ.MAIN;
				break;

				//検索中演出
			case eSEQ.SERCH: //検索中演出終了待ち
				if( m_SerchPanel.Busy() ) break;
				
				// The chance flag has the final say: BATTLE replaces whatever the table returned.
				SerchPatternData.ePATTERN pattern = Manage.GetSerchPattern( m_PatternNo );
				if( m_bChanceToBattle ) {
					pattern = SerchPatternData.ePATTERN.BATTLE;
				}

				// Stays 0 for non-coin outcomes but is still passed to MessageReq, which draws the
				// number only for COIN.
				uint coin = 0;

				//コインが10%出現
				if ( pattern == SerchPatternData.ePATTERN.COIN_10 ) {
					m_SMes = SerchMessage.eMESTYPE.COIN;
					// Adds 10% using integer division. For example, a base of 255 gives 255 + 25 =
					// 280.
					coin = Manage.GetCoinBaseForSerch() + Manage.GetCoinBaseForSerch()/10;
					Manage.AddCoin( coin );
					Sound.SE_SERCH_COIN();
				}

				//コインが30%出現
				if ( pattern == SerchPatternData.ePATTERN.COIN_30 ) {
					m_SMes = SerchMessage.eMESTYPE.COIN;
					// Divides before multiplying: a base of 255 gives 255/10 = 25, times 3 = 75,
					// for 330 in total rather than 331.
					coin = Manage.GetCoinBaseForSerch() + Manage.GetCoinBaseForSerch()/10*3;
					Manage.AddCoin( coin );
					Sound.SE_SERCH_COIN();
				}

				//AP回復出現
				if ( pattern == SerchPatternData.ePATTERN.RECOVER_AP ) {
					// Areas where IsUnlockFriends is true give the AP2 message and the NData.m_n20
					// amount; other areas give AP and NData.m_n10.
					if( m_AreaData.IsUnlockFriends() ){
						m_SMes = SerchMessage.eMESTYPE.AP2;
						Manage.AddAP( NData.m_n20 );
					}else{
						m_SMes = SerchMessage.eMESTYPE.AP;
						Manage.AddAP( NData.m_n10 );
					}
					Sound.SE_SERCH_AP();
				}

				//確率アップ
				if ( pattern == SerchPatternData.ePATTERN.PROBABILITY_UP ) {
					// When GetNoFriendCount() is 0, this pattern pays the 30% coin reward, and
					// m_PatternNo is left unchanged.
					if( m_AreaData.GetNoFriendCount() == 0 ) {
						//コイン、だれもいないフラグが100%で出現
						m_SMes = SerchMessage.eMESTYPE.COIN;
						coin = Manage.GetCoinBaseForSerch() + Manage.GetCoinBaseForSerch()/10*3;
						Manage.AddCoin( coin );
						Sound.SE_SERCH_COIN();
					} else {
						// Message type depends on m_PatternNo before the increment: MES2 when it was 1,
						// otherwise MES1.
						if( m_PatternNo == 1 ){
							m_SMes = SerchMessage.eMESTYPE.MES2;
							Sound.SE_SERCH_DARE();
						}else{
							m_SMes = SerchMessage.eMESTYPE.MES1;
							Sound.SE_SERCH_OYA();
						}
						m_PatternNo++;
					}
				}

				//確率ダウン
				if ( pattern == SerchPatternData.ePATTERN.PROBABILITY_DOWN ) {
					if( m_AreaData.GetNoFriendCount() == 0 ) {
						//コイン、だれもいないフラグが100%で出現
						m_SMes = SerchMessage.eMESTYPE.COIN;
						coin = Manage.GetCoinBaseForSerch() + Manage.GetCoinBaseForSerch()/10*3;
						Manage.AddCoin( coin );
						Sound.SE_SERCH_COIN();
					} else {
						m_SMes = SerchMessage.eMESTYPE.MES3;
						Sound.SE_SERCH_DAREMOINAI();
						// m_PatternNo is a uint, so decrementing from 0 wraps to its maximum value.
						m_PatternNo--;
					}
				}

				//プレイヤー戦誘い出現
				//エリアごとに設定
				if ( pattern == SerchPatternData.ePATTERN.BATTLE ) {
					//確率アップ、２０％等で、発生した場合は、リセット
					m_AreaData.ClearCurrentCp();
					
					// The current CP is cleared for every BATTLE result, including the coin
					// fallback below.
					if( m_AreaData.GetNoFriendCount() == 0 ) {
						//コイン、だれもいないフラグが100%で出現
						m_SMes = SerchMessage.eMESTYPE.COIN;
						coin = Manage.GetCoinBaseForSerch() + Manage.GetCoinBaseForSerch()/10*3;
						Manage.AddCoin( coin );
					} else {
						Valrabex.Social.Task.TouchDisable();
						Sound.SE_SERCH_FIND();
						m_SMes = SerchMessage.eMESTYPE.MES4;
					}
				}

				// Each of the six patterns sets m_SMes before this call, and MESSAGE then waits
				// until the message panel goes away.
				m_SerchMessageTask.MessageReq( m_SMes, coin, m_SerchPanel.GetWindowOfsY() );

				m_Seq = eSEQ.MESSAGE;
				break;


			//検索中画面の表示終了を待つ
			case eSEQ.MESSAGE:
				if ( m_SerchMessageTask.MessageBusy() ) break;
			
				//フレンド戦チェック
				if ( m_SMes == SerchMessage.eMESTYPE.MES4 ) {
					m_bToBattleMode = true;
					m_FriendData = m_AreaData.GetFriend();
				}
			
				if ( m_bToBattleMode == false ) {
					//ボタンを戻す
					m_BtTansaku.touchEnable = true;
					m_BtTansaku.Light();
					m_BtBack.touchEnable = true;
					m_BtBack.Light();
				}
			
				m_Seq = eSEQ.MAIN;
				break;

			}

		}


		public void Exit( ITorrarioTaskControl con )
		{
			//背景を消す
			GameObject.Destroy( m_BgObj.gameObject );

			// The child message task was already destroyed in the EXIT step, so only this task's
			// own objects are removed here.
			GameObject.Destroy( m_SerchPanel.gameObject );

			//ボタンを消す
			GameObject.Destroy( m_BtBack.gameObject );
			GameObject.Destroy( m_BtTansaku.gameObject );

			ResourceManager.ReleaseGroup( "SERCH0" );
		}

		#endregion


		#region Public Method

		//フレンド戦になったときチェック
		public bool IsOutbreakBattle()
		{
			return m_bToBattleMode;
		}

		//フレンド情報渡す
		public FriendData FindFrinend()
		{
			return m_FriendData;
		}

		#endregion
	}
}
