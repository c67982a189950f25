/*
 * Runs an album screen as a frame-driven task: Task.Main advances a sequence enum once per call,
 * building a background, ten pages and their controls, then fading and sliding them in. Each
 * AlbumPage runs its own state machine from UpdatePlate, which Task calls for every page at the
 * end of each Main call. A page creates its icons only while it sits within one page width of the
 * centre, and accepts touches only when exactly centred. Pages slide on a flick or an arrow tap,
 * with wraparound between the first and last page. Tapping an icon opens a FriendInfo panel, and
 * its battle request is passed up through AlbumPage and Task to whoever polls IsBattle. Closing
 * waits for every fade and icon animation, may show an interstitial ad, then destroys the task,
 * and Exit tears down the objects.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using Torrario;


namespace Valrabex.Album {
	public sealed class Task : Torrario.Common.ITorrarioTask {

		/// <summary>
		/// Optional listener: OnDisplay is raised while opening, and OnCloseStart once the close
		/// animations have been started.
		/// </summary>
		public interface IAlbumEventCallBack {
			void OnDisplay();
			void OnCloseStart();
		}

		enum eSEQ {
			INIT,
			OPEN,
			OPEN2,
			CHECK_EVENT,
			MAIN,

			MAPMOVE,

			SERCH,
			BATTLE,

			CLOSE,
			
			ADSHOW,

		}

		/// <summary>
		/// May be null, so every call on it is null-checked.
		/// </summary>
		IAlbumEventCallBack				m_IAlbumEventCallBack;
		Bg								m_AlbumBg;
		GameObject                      m_AlbumPlateBase;
		/// <summary>
		/// Holds the m_SlidePoMax pages in page order, so a page's list index equals its page
		/// number.
		/// </summary>
		List<AlbumPage>					m_AlbumPlateList = new List<AlbumPage>();

		/// <summary>
		/// Frame countdown before INIT builds anything. With a value of 1, building starts on the
		/// second Main call.
		/// </summary>
		float							m_Wait;

		TorrarioTouchFlick					m_Flick;
		/// <summary>
		/// Current scroll offset; the plate base is placed at -m_SlideX. It runs from 0 toward
		/// ±m_SlideW during a slide.
		/// </summary>
		float							m_SlideX;
		float							m_SlideW;
		float							m_SlideVec;

		/// <summary>
		/// m_SlidePo is the target page. m_SlidePoSave is the page last settled on, and the two
		/// differ only while a slide animation runs.
		/// </summary>
		int								m_SlidePo;
		int								m_SlidePoSave;
		int								m_SlidePoMax;
		/// <summary>
		/// Set when a slide starts, and cleared on the first MAIN frame after it settles, so input
		/// stays blocked until then.
		/// </summary>
		bool							m_bSlideMove;

		bool							m_bIsBattle;
		Valrabex.GameData.FriendData			m_SetFriendData;
		Valrabex.GameData.FriendData			m_BattleFriendData;


		TorrarioTouchButton					m_BtBack;
		Valrabex.Common.Effect.EffScale		m_EfScaleBack;
		Valrabex.Common.Effect.BTEffBoyon		m_EfBoyoBack;

		eSEQ							m_Seq;

		/// <summary>
		/// Pass a non-null setFriendData to open that friend's info panel straight away on the page
		/// that holds it.
		/// </summary>
		public Task( Valrabex.GameData.FriendData setFriendData, IAlbumEventCallBack callBack )
		{
            m_SetFriendData = setFriendData;
            m_IAlbumEventCallBack = callBack;
		}

		/// <summary>
		/// The page starts inactive (see AlbumPage.Init), and its icons are only built on its first
		/// UpdatePlate call.
		/// </summary>
		void MakePlate( int idx )
		{
			GameObject pageObj = new GameObject( "AlbumPage" );
			AlbumPage page = pageObj.AddComponent<AlbumPage>();
			page.Init( idx );
			page.SetParent( m_AlbumPlateBase );
			page.SetPositionXYZ( 0, 0, -1 );
			m_AlbumPlateList.Add( page );
		}



		PageSelectArrow[]				m_PageSelectArrow = new PageSelectArrow[2];
		/// <summary>
		/// Only creates objects and sets defaults. Pages are built later in Main's INIT step, after
		/// one frame of m_Wait.
		/// </summary>
		public void Init( Torrario.Common.ITorrarioTaskControl con )
		{
			ResourceManager.LoadGroup("ALBUM");

			GameObject obj;
			GameObject childObj;

			childObj = new GameObject("AlbumBg");
			m_AlbumBg = childObj.AddComponent<Bg>();

			//	---閉じるボタン---
			obj = ResourceManager.GetObject("botton_close");
			childObj = GameObject.Instantiate( obj );
			m_BtBack = childObj.GetComponent<TorrarioTouchButton>();
			m_BtBack.SetParent( m_AlbumBg.gameObject );
			// Scale 0 plus disabled touch keeps the back button hidden and inert until OPEN scales
			// it in and OPEN2 enables it.
			m_BtBack.SetPositionXYZ(-2.5f, -3.8f, -0.1f );
			m_BtBack.touchEnable = false;
			m_BtBack.backKeyEnable = true;
			m_BtBack.SetScale( 0 );

			m_EfScaleBack = Valrabex.Common.Effect.EffScale.Add( m_BtBack );
			m_EfScaleBack.Pause();
			m_EfScaleBack.SetScaleSpeed( 0.08f );

			m_EfBoyoBack = Valrabex.Common.Effect.BTEffBoyon.Add( m_BtBack );
			m_EfBoyoBack.Pause();

			m_AlbumPlateBase = new GameObject("AlbumPlateBase");
			m_AlbumPlateBase.transform.SetParent(m_AlbumBg.transform);
			Vector3 pos = new Vector3( 0, 0, 0 );
			m_AlbumPlateBase.transform.localPosition = pos;

			m_SlidePo = 0;
			m_SlidePoSave = m_SlidePo;
			m_SlidePoMax = 10;

			//	スライドタッチエリア
			obj = ResourceManager.GetObject("album_flick");
			childObj = GameObject.Instantiate( obj );
			m_Flick = childObj.GetComponent<TorrarioTouchFlick>();


			childObj = new GameObject("PageSelectArrow");
			// Arrow 0 sits on the right and advances the page, and arrow 1 on the left goes back.
			// The Init flag presumably picks the facing.
			m_PageSelectArrow[0] = childObj.AddComponent<PageSelectArrow>();
			m_PageSelectArrow[0].SetParent( m_AlbumBg.gameObject );
            m_PageSelectArrow[0].SetPositionXYZ( 2.45f,  0, -0.5f );
			m_PageSelectArrow[0].Init( false );

			childObj = new GameObject("PageSelectArrow");
			m_PageSelectArrow[1] = childObj.AddComponent<PageSelectArrow>();
			m_PageSelectArrow[1].SetParent( m_AlbumBg.gameObject );
			m_PageSelectArrow[1].SetPositionXYZ(-2.45f,  0, -0.5f );
			m_PageSelectArrow[1].Init( true );



			m_SlideX = 0;
			// Equals the ±7.68 range AlbumPage uses to decide it is on screen, so only the two
			// pages involved in a slide are active.
			m_SlideW = 7.68f;
			m_bSlideMove = false;

			m_Wait = 1;
		}




		/// <summary>
		/// Parks every page at x=20, which is outside the ±7.68 visible range, and places only the
		/// pages a slide needs. For moveVec&gt;0, m_SlidePo has already been advanced: the new page
		/// goes to +m_SlideW and the previous one to 0. Scrolling the base to -m_SlideW then brings
		/// the new page to centre. For example, m_SlidePo 0 reached by wrapping from 9 puts page 0
		/// at 7.68 and page 9 at 0. A zero moveVec just centres the current page.
		/// </summary>
		void SlideMoveReq( float moveVec )
		{
			m_bSlideMove = true;
			m_SlideX = 0;
			foreach( var plate in m_AlbumPlateList ) {
				plate.SetPositionX( 20.0f );
			}

			int idx = m_SlidePo;
			var nowPlate = m_AlbumPlateList[idx];

			if ( moveVec > 0 ) {
				nowPlate.SetPositionX( m_SlideW );

				idx--;
				if ( idx < 0 ) {
					idx = m_SlidePoMax-1;
				}
				var bfPlate = m_AlbumPlateList[idx];
				bfPlate.SetPositionX( 0 );
			}
			else if ( moveVec < 0 ) {
				nowPlate.SetPositionX( -m_SlideW );

				idx++;
				if ( idx >= m_SlidePoMax ) {
					idx = 0;
				}
				var afPlate = m_AlbumPlateList[idx];
				afPlate.SetPositionX( 0 );
			}
			else {
				nowPlate.SetPositionX( 0 );
			}

		}

		
		/// <summary>
		/// The sign is inverted, so increasing m_SlideX moves the pages left.
		/// </summary>
		void SetSlidePosition()
		{
			Vector3 pos = new Vector3( -m_SlideX , 0, 0 );
			m_AlbumPlateBase.transform.localPosition = pos;
		}


		public void Main( Torrario.Common.ITorrarioTaskControl con )
		{
			switch( m_Seq ) {
				case eSEQ.INIT:

						
					if ( m_Wait > 0 ) {
						m_Wait--;
						if ( m_Wait <= 0 ) {
							m_Wait = 0;
						}
					}
					else {

						// Pages are created only now, after the one-frame wait.
						m_AlbumBg.Open();

						for ( int i = 0; i < m_SlidePoMax; i++ ) {
							MakePlate(i);
						}

						if ( m_SetFriendData != null ) {
							int idx = 0;
							// UpdatePlate runs first because a page's INIT step creates the icon
							// buttons that InfoOpenReq inspects. Every page receives the request,
							// but only a page with an open icon for that friend moves the view to
							// itself.
							foreach( var plate in m_AlbumPlateList ) {
								plate.UpdatePlate();
								if ( plate.InfoOpenReq( m_SetFriendData ) ) {
									m_SlidePo = idx;
									m_SlidePoSave = m_SlidePo;
									m_SlideX = 0;
									SetSlidePosition();
								}
								idx++;
							}
						}

						// Zero direction: centres page m_SlidePo and parks the rest.
						SlideMoveReq( 0.0f );
						m_Seq = eSEQ.OPEN;
					}
					break;


				case eSEQ.OPEN:
					// Waits in turn for the background fade, the screen fade and every page's icon
					// drop-in before showing the controls. OnDisplay can therefore fire on several
					// frames while the pages are still busy.
					if ( m_AlbumBg.IsBusy() == true ) {
						break;
					}

					if ( Valrabex.Common.FadeController.Busy() ) {
						break;
					}

					if ( m_IAlbumEventCallBack != null ) {
						m_IAlbumEventCallBack.OnDisplay();
					}

					bool isBusy = false;
					foreach( var plate in m_AlbumPlateList ) {
						if ( plate.IsBusy() == true ) {
							isBusy = true;
							break;
						}
					}
					if ( isBusy ) {
						break;
					}

					m_PageSelectArrow[0].Open();
					m_PageSelectArrow[1].Open();

					//	戻るボタンのオープン
					m_EfScaleBack.In( 0.0f );

					// OPEN2 waits for the arrow and the back-button scale-in, then enables the
					// back button.
					m_Seq = eSEQ.OPEN2;		
					break;

				case eSEQ.OPEN2:

					if ( m_PageSelectArrow[0].IsBusy() == true ) {
						break;
					}

					if ( m_EfScaleBack.Busy() ) {
						break;
					}

					//	戻るボタンタッチ有効 & 点滅エフェクト開始
					m_BtBack.touchEnable = true;
					m_EfBoyoBack.Continue();


					if ( m_SetFriendData == null ) {
						m_Seq = eSEQ.MAIN;
					}
					else {
						// Cleared so the startup request is consumed only once.
						m_SetFriendData = null;
						m_Seq = eSEQ.MAIN;
					}			

					break;



				//	開催中イベントやってる場合
				case eSEQ.CHECK_EVENT:
					break;


				//	通常のインベントリ動作
				case eSEQ.MAIN:

					bool bPlayerCardMove = false;

					// A page that has started a battle takes priority and switches to BATTLE,
					// which does nothing further. A busy page (opening or showing info) blocks
					// page turns.
					foreach( var plate in m_AlbumPlateList ) {

						if( plate.IsBattle() == true )
						{
							m_bIsBattle = true;
							m_BattleFriendData = plate.GetBattleFriendData();
							m_Seq = eSEQ.BATTLE;
							break;
						}

						if( plate.IsBusy() == true ) {
							bPlayerCardMove = true;
							break;
						}
					}

					Vector2 vec = m_Flick.GetFlickVector();
					if ( bPlayerCardMove == true ) {
						vec.x = 0;
					}
					// A flick counts only with a horizontal magnitude above 1 and no slide in
					// progress. Positive x advances the page, wrapping 9 to 0, and negative x goes
					// back, wrapping 0 to 9.
					if ( Mathf.Abs(vec.x) > 1.0f && m_bSlideMove == false )
					{
						if( vec.x > 0 ) {
							m_SlidePo++;

							if ( m_SlidePo >= m_SlidePoMax ) {
								m_SlidePo = 0;
							}

							m_SlideVec = 1.0f;
						}
						else {
							m_SlidePo--;
							if ( m_SlidePo < 0 ) {
								m_SlidePo = m_SlidePoMax-1;
							}

							m_SlideVec = -1.0f;
						}
						bPlayerCardMove = true;

						Valrabex.Common.Sound.SE_OK();
						SlideMoveReq( m_SlideVec );
					}

					//	スライドボタンの処理
					if ( bPlayerCardMove == false && m_bSlideMove == false ) {
					

						if( m_PageSelectArrow[0].IsButtonUp() == true ) {
							m_SlidePo++;
							if ( m_SlidePo >= m_SlidePoMax ) {
								m_SlidePo = 0;
							}

							m_SlideVec = 1.0f;										//	進行方向の保持

							Valrabex.Common.Sound.SE_OK();
							bPlayerCardMove = true;
							SlideMoveReq( m_SlideVec );
						}
						else if( m_PageSelectArrow[1].IsButtonUp() == true ) {
							m_SlidePo--;
							if ( m_SlidePo < 0 ) {
								m_SlidePo = m_SlidePoMax-1;
							}

							m_SlideVec = -1.0f;										//	進行方向の保持

							Valrabex.Common.Sound.SE_OK();
							bPlayerCardMove = true;
							SlideMoveReq( m_SlideVec );
						}
					}

					// Animates the scroll toward ±m_SlideW by FrameT(0.2) per frame and clamps at
					// the end. Settling sets m_SlidePoSave, and the following frame clears
					// m_bSlideMove. While moving, the back button is locked out.
					if ( m_SlidePoSave != m_SlidePo ) {
						if ( m_SlideVec > 0 ) {
							m_SlideX += Torrario.Common.TorrarioSystem.FrameT( 0.2f );
							if ( m_SlideX >= m_SlideW ) {
								m_SlideX = m_SlideW;
								m_SlidePoSave = m_SlidePo;
							}
						}
						else {
							m_SlideX -= Torrario.Common.TorrarioSystem.FrameT( 0.2f );
							if ( m_SlideX <= -m_SlideW ) {
								m_SlideX = -m_SlideW;
								m_SlidePoSave = m_SlidePo;
							}
						}
						bPlayerCardMove = true;
					}
					else {
						m_bSlideMove = false;
					}
					SetSlidePosition();


					// Closing starts every fade-out at once: background, pages, arrows and back
					// button. CLOSE then waits for all of them.
					if ( m_BtBack.IsButtonUp() && bPlayerCardMove == false ) {

						Valrabex.Common.Sound.SE_CANCEL();

						m_AlbumBg.Close();
						foreach( var plate in m_AlbumPlateList ) {
							plate.Close();
						}

						m_PageSelectArrow[0].Close();
						m_PageSelectArrow[1].Close();

						m_EfBoyoBack.Pause();
						m_EfScaleBack.Out(0.0f);

						//	コールバック
						if ( m_IAlbumEventCallBack != null ) {
							m_IAlbumEventCallBack.OnCloseStart();
						}

						m_Seq = eSEQ.CLOSE;
					}	
					
					break;

				case eSEQ.MAPMOVE:
					break;

				case eSEQ.SERCH:	//	プレイヤー検索
					m_Seq = eSEQ.MAPMOVE;
					break;

				case eSEQ.BATTLE:	//	未定
					break;

				//	終了
				case eSEQ.CLOSE:

					// Inactive pages ignore Close and never become busy, so in practice this waits
					// only on pages that were visible.
					if ( m_AlbumBg.IsBusy() == true ) {
						break;
					}

					bool isBusy2 = false;
					foreach( var plate in m_AlbumPlateList ) {
						if ( plate.IsBusy() ) {
							isBusy2 = true;
						}
					}
					if ( isBusy2 == true ) {
						break;
					}

					if( m_EfScaleBack.Busy() == true ) {
						break;
					}

					// Either shows an interstitial and waits in ADSHOW until it is no longer busy,
					// or destroys the task right away.
					if(Valrabex.GameData.Manage.CheckInterStitialAlbum())
                    {
						Torrario.Common.TorrarioSystem.AdMobInterstitialShow();
						m_Seq = eSEQ.ADSHOW;
                    }
					else
						con.Destroy();

					break;

				case eSEQ.ADSHOW:

					if (Torrario.Common.TorrarioSystem.AdMobInterstitialBusy())
						break;
					
					con.Destroy();
					break;


			}


			// Runs every frame in every sequence, so page animations and icon load/unload keep
			// working during opening and closing too.
			foreach( var plate in m_AlbumPlateList ) {
				plate.UpdatePlate();
			}

		}

		/// <summary>
		/// The arrows and plate base are children of the background, and the flick area has no
		/// parent, so it needs its own Destroy. Afterwards the ALBUM resource group loaded in Init
		/// is unloaded.
		/// </summary>
		public void Exit( Torrario.Common.ITorrarioTaskControl con )
		{
			GameObject.Destroy(m_AlbumBg.gameObject );
			GameObject.Destroy(m_BtBack.gameObject );
			GameObject.Destroy(m_AlbumPlateBase.gameObject );
            GameObject.Destroy(m_Flick.gameObject );

			ResourceManager.ReleaseGroup("ALBUM0");
			ResourceManager.UnLoadGroup("ALBUM");
		}

		/// <summary>
		/// Goes true once a page reports a battle. The task then stays in BATTLE, so the owner is
		/// expected to poll this value and GetBattleFriendData.
		/// </summary>
		public bool IsBattle()
		{
			return m_bIsBattle;
		}

		public Valrabex.GameData.FriendData GetBattleFriendData()
		{
            return m_BattleFriendData;
		}
	}



	//	15アイテムメイン画面
	public sealed class AlbumPage : Torrario.Common.TorrarioGameObject
	{
		/// <summary>
		/// Two columns of five rows. Each IconMove animates one row, which holds two buttons.
		/// </summary>
		const int		NUM_BUTTON		= 10;		//	ボタン5 * 2
		const int		NUM_MOVE		= 5;
		bool			m_bBusy			= false;
		Valrabex.GameData.FriendData			m_InfoOpenReqFriendData	= null;
		Valrabex.GameData.FriendData			m_BattleFriendData		= null;

		/// <summary>
		/// Static, so it is shared by all pages. Once any page has played the drop-in, the others
		/// skip it until some page's Init resets it.
		/// </summary>
		static bool					m_bIconOpen = false;
		FriendInfo				m_FriendInfo = null;

		IconButton[]			m_TouchArray = new IconButton[NUM_BUTTON];   //	1ページ分

		IconMove[]				m_IconMove = new IconMove[NUM_MOVE];


		enum eSEQ
		{
			INIT,
			MAIN,
			FRINED_INFO,
			BATTLE,
			OPEN,
			CLOSE,
			EXIT,
		}
		eSEQ	m_Seq = eSEQ.INIT;
	
		int 	m_Idx = 0;	//	何ページ目か

		enum eLDSEQ {
			CHECK,
			LOAD,
			UNLOAD
		}
		eLDSEQ		m_ldSeq = eLDSEQ.CHECK;

		bool	m_bLoad = false;

		public AlbumPage()
		{

		}

		/// <summary>
		/// Precondition: the INIT step of UpdatePlate has filled m_TouchArray, otherwise the
		/// entries are null.
		/// </summary>
		void TouchEnable( bool bEnable )
		{
			for ( int i = 0  ; i < NUM_BUTTON ; i++ ) {
				m_TouchArray[i].TouchEnable( bEnable );				
			}
			
		}


		/// <summary>
		/// Leaves the page inactive. Icons are created on the first UpdatePlate, which is why Task
		/// calls UpdatePlate before InfoOpenReq.
		/// </summary>
		public void Init( int idx )
		{
			m_Idx = idx;
			m_bBusy = false;
			m_bLoad = false;
			m_bIconOpen = false;
			m_InfoOpenReqFriendData = null;
			m_BattleFriendData = null;

			m_FriendInfo = null;

			for ( int i = 0; i < NUM_MOVE; i++ ) {
				m_IconMove[i] = new IconMove();
				m_IconMove[i].Init( i );
			}
			
			SetActive(false);

		}


		/// <summary>
		/// Applies the load or unload request that UpdatePlate set this frame, then returns to
		/// CHECK. m_bLoad stops CreateIcon and DestroyIcon from repeating while the request is
		/// re-issued every frame.
		/// </summary>
		void LoadCheck()
		{
			switch( m_ldSeq )
			{
				case eLDSEQ.LOAD:
					if ( m_bLoad == false ) {
						foreach( var icon in m_TouchArray ) {
							icon.CreateIcon();
						}
						m_bLoad = true;
					}
					m_ldSeq = eLDSEQ.CHECK;
					break;

				case eLDSEQ.UNLOAD:
					if ( m_bLoad == true ) {
						foreach( var icon in m_TouchArray ) {
							icon.DestroyIcon();
						}
						m_bLoad = false;
					}
					m_ldSeq = eLDSEQ.CHECK;
					break;
			}
		}


		public void UpdatePlate()
		{
			switch( m_Seq )
			{
				//	---アイテム初期化---
				case eSEQ.INIT:
					for ( int i = 0; i < NUM_BUTTON; i++ ) {
						GameObject obj = new GameObject("IconButton");
						IconButton icon = obj.AddComponent<IconButton>();
						obj.transform.SetParent( this.transform );
						// Global icon id: page index times 10 plus slot, so page 3, slot 7 gets id
						// 37.
						icon.Init( (uint)(m_Idx*NUM_BUTTON+i) );
						m_TouchArray[i] = icon;
						icon.IconLoadSet();
						
						icon.m_TouchRect.x = 0;	//	タッチエリアを拡大しています
						icon.m_TouchRect.y = 0;
						icon.m_TouchRect.width = 1.4f;
						icon.m_TouchRect.height = 1.4f;
						icon.m_DispDebugArea = false;

						// Slots 0 to 4 form the left column (x=-1.15) and slots 5 to 9 the right
						// (x=1.15). Rows step down from y=3.5 by 1.7, so slot 7 sits at (1.15,
						// 0.1). Both icons in a row share IconMove[i%5], indexed by column.
						float x =  -1.15f + ((float)(i/5)*2.3f);
                        float y =  3.5f - ((float)(i%5)*1.7f);
						Vector3 _pos = new Vector3( x, y, -0.1f );
						icon.transform.localPosition = _pos;

						m_IconMove[i%5].SetToPos( i/5, icon );
					}
					m_Seq = eSEQ.MAIN;
					break;

				case eSEQ.MAIN:
					
					// World position, not local: it is exactly 0 only when the scroll has settled
					// with this page centred, so touches are off mid-slide.
					Vector3 plateBasePos = this.transform.position;
					if ( plateBasePos.x == 0 ) 		TouchEnable(true);
					else 							TouchEnable(false);

					if ( (plateBasePos.x >= -7.68f) && (plateBasePos.x <= 7.68f) ) {
						SetActive(true);
						m_ldSeq = eLDSEQ.LOAD;
						if( m_bIconOpen == false ) {
							for( int i = 0; i < NUM_MOVE; i++ ) {
								m_IconMove[i].Open();
							}
							m_bIconOpen = true;
							m_bBusy = true;
							m_Seq = eSEQ.OPEN;
						}
					}
					else {
						SetActive(false);
						m_ldSeq = eLDSEQ.UNLOAD;
					}


					for ( int i = 0  ; i < NUM_BUTTON ; i++ ) {
						if ( m_TouchArray[i].m_bOpen ) {
							bool isOpenReq = false;
							if ( m_InfoOpenReqFriendData != null ) {
								// A pending info request is honoured only once icons are loaded,
								// and it is cleared when matched. Without a match it stays pending
								// across frames.
								if ( m_bLoad == true && m_TouchArray[i].GetFriendData() == m_InfoOpenReqFriendData ) {
									isOpenReq = true;
									m_InfoOpenReqFriendData = null;
								}
							}

							bool touchEn = false;
							if ( m_TouchArray[i].IsButtonUp() || isOpenReq == true ) {
								touchEn = true;
							}
							if ( touchEn == true && m_bLoad == true ) {

								Valrabex.Common.Sound.SE_OK();

								// Opening the panel marks the page busy, which blocks Task's page
								// turns and back button until the panel finishes.
								GameObject obj = new GameObject("FriendInfo");
								m_FriendInfo = obj.AddComponent<FriendInfo>( );
								m_FriendInfo.SetParent( this.gameObject );
								m_FriendInfo.Init( m_TouchArray[i] );

								m_FriendInfo.SetPositionXYZ(0, 0.0f, -0.2f);

								//	１回押したらＮＥＷを消す
								m_TouchArray[i].NewEnd( );

								m_bBusy = true;
								m_Seq = eSEQ.FRINED_INFO;
								break;
							}						
						}
					}				

					break;

				//	初見プレイヤー画面
				case eSEQ.FRINED_INFO:
					// A battle choice leaves the panel alive and the page busy in BATTLE, where it
					// stays.
					if( m_FriendInfo.IsBattle() == true ) {
						m_BattleFriendData = m_FriendInfo.GetFriendData();
						m_Seq = eSEQ.BATTLE;
						break;
					}

					if( m_FriendInfo.IsBusy() == true ) {
						break;
					}
					
					//	終了処理
					GameObject.Destroy( m_FriendInfo.gameObject );
					m_FriendInfo = null;
					m_bBusy = false;

					m_Seq = eSEQ.MAIN;
					break;

				case eSEQ.BATTLE:	//	戦うを押されてバトルへ
					break;

				//	追加アイテムオープン
				case eSEQ.OPEN:

					// Waits until the row animations report finished, then clears busy so Task can
					// continue.
					bool openBusy = false;
					for ( int i = 0; i < NUM_MOVE; i++ ) {
						openBusy = m_IconMove[i].Update();
					}
					if( openBusy == true ) {
						break;
					}

					m_bBusy = false;
					m_Seq = eSEQ.MAIN;
					break;
					
				case eSEQ.CLOSE:
					bool closeBusy = false;
					// OR-accumulates, so the page stays busy until every row has finished.
					for ( int i = 0; i < NUM_MOVE; i++ ) {
						closeBusy |= m_IconMove[i].Update();
					}
					if( closeBusy == true ) {
						break;
					}

					m_bBusy = false;
					m_Seq = eSEQ.EXIT;
					break;

			}

			LoadCheck();
		}


		public bool IsBusy()
		{
			return m_bBusy;
		}

		public bool IsBattle()
		{
			if ( m_BattleFriendData != null ) {
				return true;
			}
			return false;
		}

		public void Close()
		{
			if ( IsActive() == false ) {
				return;
			}

			for ( int i = 0  ; i < NUM_MOVE ; i++ ) {
				m_IconMove[i].Close();
			}

			m_bBusy = true;
			m_Seq = eSEQ.CLOSE;
		}


		public Valrabex.GameData.FriendData GetBattleFriendData()
		{
			return m_BattleFriendData;
		}


		/// <summary>
		/// Returns true when an open icon on this page holds the same FriendData reference. The
		/// request is stored either way and is acted on later in MAIN.
		/// </summary>
		public bool InfoOpenReq( Valrabex.GameData.FriendData infoOpenReqFriendData )
		{
			m_InfoOpenReqFriendData = infoOpenReqFriendData;

			for( int i = 0; i < NUM_BUTTON; i++ ) {
				//	画面表示中 かつ　同じeidを持っていたらお知らせ情報画面を降ろす
				if ( m_TouchArray[i].m_bOpen == true ) {
					if ( m_TouchArray[i].GetFriendData() == m_InfoOpenReqFriendData ) {
						return true;
					}
				}
			}

			return false;
		}

		

		/// <summary>
		/// Animates the two icons of one row between their laid-out position and a point 15 units
		/// below, after a per-row delay.
		/// </summary>
		sealed class IconMove
		{
			Vector3[]		m_ToPos = new Vector3[2];
			Vector3[]		m_FromPos = new Vector3[2];
			IconButton[]	m_TouchArray = new IconButton[2];

			int				m_Idx;
			float			m_Wait;
			float			m_t;
			int				m_Move;	//	0:静止	1:オープン　2:クローズ

			public IconMove()
			{

			}

			public void Init( int idx )
			{
				m_Idx = idx;
				// Staggered open delay: row 0 waits 1 and row 4 waits 9, in FrameT units, so rows
				// drop in from the top down.
				m_Wait = m_Idx * 2 + 1;
			}


			public void SetToPos( int btIdx, IconButton but )
			{
				Vector3 pos = but.transform.localPosition;

				m_ToPos[btIdx] = new Vector3();
				m_ToPos[btIdx].Set( pos.x, pos.y, pos.z );

				m_FromPos[btIdx] = new Vector3();
				m_FromPos[btIdx].Set( pos.x, pos.y - 15.0f , pos.z );

				m_TouchArray[btIdx] = but;
			}

			/// <summary>
			/// Does nothing and returns false once the wait has already run out, so a finished open
			/// is not replayed until Close sets a new wait.
			/// </summary>
			public bool Open()
			{
				if ( m_Wait == 0 ) {
					return false;
				}

				m_Move = 1;
				m_t = 0;

                ComputePosition();

				return true;
			}

			public bool Close()
			{
				// Reverse stagger: row 4 waits 2 and row 0 waits 6, so the bottom rows leave
				// first.
				m_Wait = 5-m_Idx+1;

				m_Move = 2;
				m_t = 1.0f;

				return true;
			}


			void ComputePosition()
			{
				// Sine ease-out from the start to the target. At m_t=0.5 the blend is about 0.707,
				// leaving an icon about 4.4 of its 15 units short of the target.
				float blend = Mathf.Sin( Mathf.PI * 0.5f * m_t);

				for ( int i = 0; i < 2; i++ ) {
					Vector3 _pos = new Vector3();
					float x = (m_FromPos[i].x) * ( 1.0f - blend ) + m_ToPos[i].x * ( blend );
					float y = (m_FromPos[i].y) * ( 1.0f - blend ) + m_ToPos[i].y * ( blend );

					_pos.x = x;
					_pos.y = y;
					_pos.z = m_ToPos[i].z;

					IconButton child = m_TouchArray[i];

					child.transform.localPosition = _pos;
				}
				
			}

			/// <summary>
			/// Counts the delay down first, then steps m_t by FrameT(0.03) toward 1 (open) or 0
			/// (close), clamping and stopping there. Returns true while still moving.
			/// </summary>
			public bool Update()
			{
				if ( m_Move == 1 ) {
					if ( m_Wait > 0 ) {
						m_Wait -= Torrario.Common.TorrarioSystem.FrameT(1.0f);
						if ( m_Wait <= 0 ) {
							m_Wait = 0;
						}
					}
					else {
						m_t += Torrario.Common.TorrarioSystem.FrameT( 0.03f );
						if ( m_t >= 1.0f ) {
							m_t = 1.0f;
                            m_Move = 0;
						}
					}
				}

				if ( m_Move == 2 ) {
					if ( m_Wait > 0 ) {
						m_Wait -= Torrario.Common.TorrarioSystem.FrameT(1.0f);
						if ( m_Wait <= 0 ) {
							m_Wait = 0;
						}
					}
					else {
						m_t -= Torrario.Common.TorrarioSystem.FrameT( 0.03f );
						if ( m_t <= 0 ) {
							m_t = 0;
							m_Move = 0;
						}
					}
				}

				ComputePosition();

				if ( m_Move != 0 ) {
					return true;
				}

				return false;
			}



		}
	}



	//	14背景
	public sealed class Bg : Torrario.Common.TorrarioGameObject
	{
		/// <summary>
		/// Full-screen album image whose alpha fades in on Open and out on Close, with busy true
		/// during either fade.
		/// </summary>
		GameObject 			m_Img;
		SpriteRenderer		m_Spr;
		float				m_Alpha;
		float				m_Wait;
		bool				m_bBusy;

		enum eSEQ {
			DEFAULT,
			OPEN,
			MAIN,
			CLOSE
		}
		eSEQ	m_Seq = eSEQ.DEFAULT;

	
		public Bg()
		{
		}
	
		/// <summary>
		/// Placed at z=-5 and starts fully transparent, so nothing shows until Open.
		/// </summary>
		public void Start()
		{
			SetPositionXYZ( 0, 0, -5.0f );

			var obj = ResourceManager.GetObject("album_bg");
			m_Img = GameObject.Instantiate(obj);

			m_Img.transform.SetParent( this.transform );
			Vector3 _pos = new Vector3( 0, 0, -0f );
			m_Img.transform.localPosition = _pos;
			m_Spr = m_Img.GetComponent<SpriteRenderer>();
			m_Alpha = 0;
			SetAlpha();
		}
		

		void SetAlpha()
		{
			Color _col = new Color( 1, 1, 1, m_Alpha);
			m_Spr.color = _col;
		}

		/// <summary>
		/// Must be called each frame for the fades to advance. Each frame adds or subtracts
		/// FrameT(0.05) to alpha, clamped to 0 to 1.
		/// </summary>
		public void Update()
		{
			switch( m_Seq )
			{
				case eSEQ.OPEN:
					m_Alpha += Torrario.Common.TorrarioSystem.FrameT(0.05f);
					if ( m_Alpha >= 1.0f ) {
						m_Alpha = 1.0f;
						m_bBusy = false;
						m_Seq = eSEQ.MAIN;
					}
					SetAlpha();
					break;

				case eSEQ.MAIN:
					break;

				case eSEQ.CLOSE:
					if ( m_Wait > 0 ) {
						m_Wait -= Torrario.Common.TorrarioSystem.FrameT(1.0f);
						if ( m_Wait <= 0 ) {
							m_Wait = 0;
						}
					}
					else {
						m_Alpha -= Torrario.Common.TorrarioSystem.FrameT(0.05f);
						if ( m_Alpha <= 0 ) {
							m_Alpha = 0;
							m_Seq = eSEQ.DEFAULT;
							m_bBusy = false;
						}
						SetAlpha();
					}
					break;
			}
		}

		public void Open()
		{
			m_bBusy = true;
			m_Seq = eSEQ.OPEN;
		}

		public void Close()
		{
			m_bBusy = true;
			// Holds full opacity for 30 FrameT units before the fade-out starts, letting the icons
			// close over the background.
			m_Wait =  1.0f * 30;
			m_Seq = eSEQ.CLOSE;
		}

		public bool IsBusy()
		{
			return m_bBusy;
		}

	}
}
