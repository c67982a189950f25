/*
 * Drives the home screen as a task. Init builds the background, an info panel and five touch
 * buttons with their effects, and Main runs a per-call state machine on m_Seq. That machine opens
 * child tasks for search, album, shop, ranking, options, movie playback and battle, then polls
 * each until it ends. The home map child task is created and destroyed through HomeEnable and
 * HomeDisable. The button row is shown or hidden through HomeTouchMapMoveEnable, either at once or
 * after a countdown kept by HomeButtonOpenReq and HomeEnableCheck. After a battle that started
 * from the search, newly opened areas are revealed one at a time and event triggers are checked
 * before the screen returns to MAIN.
 */
using UnityEngine;
using Torrario;
using Torrario.Common;
using Valrabex.Common;
using Valrabex.Common.Effect;

namespace Valrabex {
    /// <summary>
    /// Implements ITorrarioTask; the controller passed to Init, Main and Exit also receives every
    /// child task this class adds.
    /// </summary>
    public sealed class HomeTask : ITorrarioTask
    {
        /// <summary>
        /// Stored by Init. HomeEnable and HomeDisable add and destroy the map task through it,
        /// while Main uses its own con argument for the other child tasks.
        /// </summary>
        ITorrarioTaskControl m_TaskCon;
        
        /// <summary>
        /// True until the first INIT pass. That pass checks event triggers instead of opening the
        /// buttons; later INIT passes, which only follow the album closing, open the buttons
        /// directly.
        /// </summary>
        private bool m_bFirst;

        HomeInfoPanel m_HomeInfo;

        /// <summary>
        /// Each of the five buttons has a scale effect, a rotation effect and a BTEffBoyon effect.
        /// HomeTouchMapMoveEnable pauses the BTEffBoyon one, and HomeTouchMapMoveCheck resumes it.
        /// </summary>
        TorrarioTouchButton m_BtAlbum;
        EffScale m_EfAlbumS;
        EffRotation m_EfAlbumR;
        BTEffBoyon m_EfBoyoAlbum;

        TorrarioTouchButton m_BtShop;
        EffScale m_EfShopS;
        EffRotation m_EfShopR;
        BTEffBoyon m_EfBoyoShop;

        TorrarioTouchButton m_BtPoint;
        EffScale m_EfPointS;
        EffRotation m_EfPointR;
        BTEffBoyon m_EfBoyoPoint;

        TorrarioTouchButton m_BtMenu;
        EffScale m_EfMenuS;
        EffRotation m_EfMenuR;
        BTEffBoyon m_EfBoyoMenu;

        TorrarioTouchButton m_BtMovie;
        EffScale m_EfMovieS;
        EffRotation m_EfMovieR;
        BTEffBoyon m_EfBoyoMovie;

        //新着表示に使う
        GameData.GoodsGroupData m_UnGroShop = null;

        //マップ移動タスク
        Home.Map.Task m_HomeMap;
        //図鑑タスク
        Album.Task m_Album;
        //ショップタスク
        Shop.Task m_Shop;
        //ランキングタスク
        Ranking.Task m_Ranking;
        //オプションタスク
        Option.Task m_Option;
        //ムービー
        Home.HomeMovie m_HomeMovie;
        //ButtonOpenEnable
        bool m_bHomeButtonOpenReq = false;
        /// <summary>
        /// Whether the button row is currently open. HomeTouchMapMoveEnable returns early when
        /// called with the value already held, so a request to reopen only acts after the row was
        /// closed.
        /// </summary>
        bool m_bHomeButtonOpenEnable = false;
        /// <summary>
        /// Countdown for a pending open request. HomeEnableCheck reduces it on each Main call and
        /// clamps it to 0 when it runs out.
        /// </summary>
        float m_HomeButtonOpenWait = 0;
        //エリアオープン
        GameData.AreaData m_OpenArea = null;
        //検索タスク
        Serch.Task m_Serch;
        //戦闘タスク
        Battle.BattleManager m_Battle;

        /// <summary>
        /// Added as a child task in Init; Main itself only uses the static StatusMessage.IsBusy and
        /// StatusMessage.Req.
        /// </summary>
        StatusMessage.Task m_StatusMessageTask;

        /// <summary>
        /// Main has no case for EVENT_WAIT. While m_Seq holds it, only HomeEnableCheck runs, until
        /// an event-trigger callback moves the sequence on.
        /// </summary>
        enum eSEQ
        {
            EVENT_WAIT = 0,
            INIT = 1,
            INIT2,
            FADE_IN,
            MAIN,
            SERCH,
            ALBUM,
            SHOP,
            RANKING,
            OPTION,
            MOVIE,
            BATTLE,
            AREA_OPEN_CHECK,
            AREA_OPEN_MAP_MOVE,
            AREA_OPEN,
            CHECK_EVENT,
            TO_FADE_IN,
            EXIT_DIALOG,
        }

        /// <summary>
        /// Starts at INIT, so the first Main call starts the fade and the home music. m_FromSeq
        /// only matters in BATTLE: ALBUM sends the return to the album, and any other value takes
        /// the area-open path.
        /// </summary>
        eSEQ m_Seq = eSEQ.INIT;
        eSEQ m_FromSeq = eSEQ.INIT;



        public HomeTask()
        {

        }

        /// <summary>
        /// Builds all scene objects. Every button starts at scale 0 with touch off and its effects
        /// paused, and the row is only opened later from Main.
        /// </summary>
        public void Init(ITorrarioTaskControl con)
        {
            m_TaskCon = con;
            m_HomeMap = null;
            m_Album = null;
            m_Battle = null;

            m_bFirst = true;
            m_bHomeButtonOpenReq = false;
            m_bHomeButtonOpenEnable = false;
            m_HomeButtonOpenWait = 0;

            // Created before any Album.Task, which receives it so that the album can tear down and
            // rebuild the home map through OnDisplay and OnCloseStart.
            m_AlbumCallEventBack = new AlbumCallEventBack(this);


            GameObject prefab;
            GameObject goj;

            prefab = ResourceManager.GetObject("home_bg");
            m_BgObj = MonoBehaviour.Instantiate(prefab);
            m_BgObj.transform.position = new Vector3(0, 0, 0);

            prefab = ResourceManager.GetObject("bt_album");
            goj = MonoBehaviour.Instantiate(prefab);
            m_BtAlbum = goj.GetComponent<TorrarioTouchButton>();
            // The buttons sit in two rows. Album, shop and point are at y -2.95 with x -2, 0 and
            // 2; menu and movie are at y -3.8 with x 1 and -1.
            m_BtAlbum.SetPositionXYZ(-2.0f, -2.95f, -1);
            m_BtAlbum.SetScale(0f);
            m_BtAlbum.touchEnable = false;
            m_BtAlbum.SetName("album");

            m_EfAlbumS = EffScale.Add(m_BtAlbum);
            m_EfAlbumS.Pause();
            m_EfAlbumR = EffRotation.Add(m_BtAlbum);
            m_EfAlbumR.Pause();
            m_EfBoyoAlbum = BTEffBoyon.Add(m_BtAlbum);
            m_EfBoyoAlbum.Pause();

            // The album button and the shop button each carry a Newbadge child, initialised with
            // "Friend" and "Shop"; the point, menu and movie buttons get none.
            GameObject gojc = new GameObject("Common.Newbadge");
            Common.Newbadge badge = gojc.AddComponent<Common.Newbadge>();
            badge.SetParent(m_BtAlbum.gameObject);
            badge.Init("Friend");
            badge.SetPositionXYZ(-0.65f, 0.25f, -0.01f);



            prefab = ResourceManager.GetObject("bt_shop");
            goj = MonoBehaviour.Instantiate(prefab);
            m_BtShop = goj.GetComponent<TorrarioTouchButton>();
            m_BtShop.SetPositionXYZ(0, -2.95f, -1);
            m_BtShop.SetScale(0f);
            m_BtShop.touchEnable = false;
            m_BtShop.SetName("shop");

            m_EfShopS = EffScale.Add(m_BtShop);
            m_EfShopS.Pause();
            m_EfShopR = EffRotation.Add(m_BtShop);
            m_EfShopR.Pause();
            m_EfBoyoShop = BTEffBoyon.Add(m_BtShop);
            m_EfBoyoShop.Pause();

            gojc = new GameObject("Common.Newbadge");
            badge = gojc.AddComponent<Common.Newbadge>();
            badge.SetParent(m_BtShop.gameObject);
            badge.Init("Shop");
            badge.SetPositionXYZ(-0.65f, 0.25f, -0.01f);


            // Looks up the shop data for GameData.NData.m_n1 and its "gnUngro" goods group; the
            // badge condition below handles the case where this group is null.
            GameData.ShopData shopdata = GameData.Shop.GetShopData(GameData.NData.m_n1);
            m_UnGroShop = shopdata.GetGoodsGroup("gnUngro");
            // The condition is handed to the badge and reads m_UnGroShop when it runs. With no
            // group it always returns true. For isNew it returns true only when the group's
            // referenced area is cleared. Otherwise it returns true only when this group is sold
            // out while not every Ungro shop is sold out, and false in every other case.
            badge.SetNewDispCondition((bool isNew) =>
            {
                if (m_UnGroShop == null) return true;

                if (isNew)
                {
                    GameData.AreaData area = GameData.Area.GetAreaData(m_UnGroShop.GetRefAreaID());
                    if (area.IsAreaCrear()) return true;
                }
                else
                {
                    if (m_UnGroShop.IsSoldOut()
                        && !GameData.Shop.UngroShopAllSoldOut())
                        return true;
                }

                return false;
            });


            prefab = ResourceManager.GetObject("bt_point");
            goj = MonoBehaviour.Instantiate(prefab);
            m_BtPoint = goj.GetComponent<TorrarioTouchButton>();
            m_BtPoint.SetPositionXYZ(2.0f, -2.95f, -1);
            m_BtPoint.SetScale(0f);
            m_BtPoint.touchEnable = false;
            m_BtPoint.SetName("point");

            m_EfPointS = EffScale.Add(m_BtPoint);
            m_EfPointS.Pause();
            m_EfPointR = EffRotation.Add(m_BtPoint);
            m_EfPointR.Pause();
            m_EfBoyoPoint = BTEffBoyon.Add(m_BtPoint);
            m_EfBoyoPoint.Pause();

            prefab = ResourceManager.GetObject("bt_menu");
            goj = MonoBehaviour.Instantiate(prefab);
            m_BtMenu = goj.GetComponent<TorrarioTouchButton>();
            m_BtMenu.SetPositionXYZ(1, -3.8f, -1);
            m_BtMenu.SetScale(0f);
            m_BtMenu.touchEnable = false;
            m_BtMenu.SetName("menu");

            m_EfMenuS = EffScale.Add(m_BtMenu);
            m_EfMenuS.Pause();
            m_EfMenuR = EffRotation.Add(m_BtMenu);
            m_EfMenuR.Pause();
            m_EfBoyoMenu = BTEffBoyon.Add(m_BtMenu);
            m_EfBoyoMenu.Pause();

            prefab = ResourceManager.GetObject("botton_mov");
            goj = MonoBehaviour.Instantiate(prefab);
            m_BtMovie = goj.GetComponent<TorrarioTouchButton>();
            m_BtMovie.SetPositionXYZ(-1, -3.8f, -1);
            m_BtMovie.SetScale(0f);
            m_BtMovie.touchEnable = false;
            m_BtMovie.SetName("movie");

            m_EfMovieS = EffScale.Add(m_BtMovie);
            m_EfMovieS.Pause();
            m_EfMovieR = EffRotation.Add(m_BtMovie);
            m_EfMovieR.Pause();
            m_EfBoyoMovie = BTEffBoyon.Add(m_BtMovie);
            m_EfBoyoMovie.Pause();

            // The info panel is placed above the buttons at (-1.3, 4.5); HomeEnable and
            // HomeDisable show and hide it together with the map.
            goj = new GameObject("HomeInfoPanel");
            m_HomeInfo = goj.AddComponent<HomeInfoPanel>();
            m_HomeInfo.Init();
            m_HomeInfo.SetPositionXYZ(-1.3f, 4.5f, -2);

            m_StatusMessageTask = new StatusMessage.Task();
            m_TaskCon.AddChildTask(m_StatusMessageTask);

            // チュートリアル
            Event.Tutorial1.Init();
            // Main later consults Tutorial1 in FADE_IN, in MAIN and after battles.
            Event.Tutorial2.Init();
        }


        /// <summary>
        /// Shows the info panel and creates the home map child task. The early return keeps a
        /// repeated call from adding a second map task.
        /// </summary>
        void HomeEnable()
        {
            if (m_HomeMap != null)
                return;

            m_HomeInfo.SetActive(true);

            if (m_HomeMap == null)
            {
                m_HomeMap = new Valrabex.Home.Map.Task();
                m_TaskCon.AddChildTask(m_HomeMap);
                // Reset runs right after the task is added, and again in SERCH after a search ends
                // without a battle.
                m_HomeMap.Reset();
            }
        }

        /// <summary>
        /// Reverses HomeEnable: turns button touch off, hides the info panel and destroys the map
        /// task. A second call does nothing because m_HomeMap is already null.
        /// </summary>
        void HomeDisable()
        {
            if (m_HomeMap == null)
                return;

            HomeTouchEnable(false);

            m_HomeInfo.SetActive(false);

            m_TaskCon.DestroyChildTask(m_HomeMap);
            m_HomeMap = null;
        }


        /// <summary>
        /// Shows (true) or hides (false) the five buttons and sets their touch flag to match.
        /// Showing activates each button, resets its scale to 0 and starts the scale effect and a
        /// reversed rotation effect with a maximum of 180. Hiding only calls Out on each scale
        /// effect.
        /// </summary>
        void HomeTouchMapMoveEnable(bool bEnable)
        {
            if (m_bHomeButtonOpenEnable == bEnable)
                return;

            m_bHomeButtonOpenEnable = bEnable;

            // scalespeed is shared by every scale and rotation effect. stime sets the staggered
            // values passed to In: album 0, shop 4, point 8, and menu and movie 8 for scale and 12
            // for rotation.
            float scalespeed = 0.1f;
            float stime = 4.0f;

            // Each BTEffBoyon effect stays paused from here until HomeTouchMapMoveCheck finds the
            // movie button's scale effect idle.
            m_EfBoyoAlbum.Pause();
            m_BtAlbum.touchEnable = bEnable;
            if (bEnable == true)
            {
                m_BtAlbum.SetActive(bEnable);
                m_EfAlbumS.SetScaleSpeed(scalespeed);
                m_EfAlbumS.SetScale(0);
                m_EfAlbumS.In(0);
                m_EfAlbumR.SetMaxRotation(180.0f);
                m_EfAlbumR.SetReverse(true);
                m_EfAlbumR.SetRotationTSpeed(scalespeed);
                m_EfAlbumR.In(0);
            }
            else
            {
                m_EfAlbumS.Out(0);
            }

            m_EfBoyoShop.Pause();
            m_BtShop.touchEnable = bEnable;
            if (bEnable == true)
            {
                m_BtShop.SetActive(bEnable);
                m_EfShopS.SetScaleSpeed(scalespeed);
                m_EfShopS.SetScale(0);
                m_EfShopS.In(stime);
                m_EfShopR.SetMaxRotation(180.0f);
                m_EfShopR.SetReverse(true);
                m_EfShopR.SetRotationTSpeed(scalespeed);
                m_EfShopR.In(stime);
            }
            else
            {
                m_EfShopS.Out(0);
            }

            m_EfBoyoPoint.Pause();
            m_BtPoint.touchEnable = bEnable;
            if (bEnable == true)
            {
                m_BtPoint.SetActive(bEnable);
                m_EfPointS.SetScaleSpeed(scalespeed);
                m_EfPointS.SetScale(0);
                m_EfPointS.In(stime*2.0f);
                m_EfPointR.SetMaxRotation(180.0f);
                m_EfPointR.SetReverse(true);
                m_EfPointR.SetRotationTSpeed(scalespeed);
                m_EfPointR.In(stime*2.0f);
            }
            else
            {
                m_EfPointS.Out(0);
            }

            m_EfBoyoMenu.Pause();
            m_BtMenu.touchEnable = bEnable;
            if (bEnable == true)
            {
                m_BtMenu.SetActive(bEnable);
                m_EfMenuS.SetScaleSpeed(scalespeed);
                m_EfMenuS.SetScale(0);
                m_EfMenuS.In(stime*2.0f);
                m_EfMenuR.SetMaxRotation(180.0f);
                m_EfMenuR.SetReverse(true);
                m_EfMenuR.SetRotationTSpeed(scalespeed);
                m_EfMenuR.In(stime*3.0f);
            }
            else
            {
                m_EfMenuS.Out(0);
            }

            m_BtMovie.touchEnable = bEnable;
            m_EfBoyoMovie.Pause();
            if (bEnable == true)
            {
                m_BtMovie.SetActive(bEnable);
                m_EfMovieS.SetScaleSpeed(scalespeed);
                m_EfMovieS.SetScale(0);
                m_EfMovieS.In(stime*2.0f);
                m_EfMovieR.SetMaxRotation(180.0f);
                m_EfMovieR.SetReverse(true);
                m_EfMovieR.SetRotationTSpeed(scalespeed);
                m_EfMovieR.In(stime*3.0f);
            }
            else
            {
                m_EfMovieS.Out(0);
            }

        }


        /// <summary> マップ移動モード移行後のボタン表示待ち </summary>
        bool HomeTouchMapMoveCheck()
        {
            // Only the movie button's scale effect is polled; while it is busy this returns true
            // and FADE_IN waits. Once it is idle, every call resumes all five BTEffBoyon effects
            // and calls ArrowOpen on the map, so m_HomeMap must exist whenever FADE_IN runs.
            bool bBusy = false;

            // 下段ボタン表示演出終了
            if (m_EfMovieS.Busy() == true)
            {
                bBusy = true;
            }

            // 上段ボタン表示演出終了
            if (bBusy == false)
            {
                m_EfBoyoAlbum.Continue();
                m_EfBoyoShop.Continue();
                m_EfBoyoPoint.Continue();
                m_EfBoyoMenu.Continue();
                m_EfBoyoMovie.Continue();

                m_HomeMap.ArrowOpen();
            }
            return bBusy;
        }


        /// <summary>
        /// Sets only the touch flag of all five buttons and leaves their visibility and effects
        /// alone. Main uses it to block input while a fade, a child task or the pop-in is running.
        /// </summary>
        void HomeTouchEnable(bool bEnable)
        {
            m_BtAlbum.touchEnable = bEnable;
            m_BtShop.touchEnable = bEnable;
            m_BtPoint.touchEnable = bEnable;
            m_BtMenu.touchEnable = bEnable;
            m_BtMovie.touchEnable = bEnable;
        }


        /// <summary>
        /// Each call first advances any pending button-open countdown, then runs the step for the
        /// current m_Seq. Most steps either wait on a busy condition and break, or start a child
        /// task and switch to a step that polls it.
        /// </summary>
        public void Main(ITorrarioTaskControl con)
        {
            HomeEnableCheck();

            switch (m_Seq)
            {
                // Waits for any running fade, then starts the fade, the banner and the home music
                // and builds the map. The first pass hands off to EventCheckFriend; later passes
                // come back from the album.
                case eSEQ.INIT:
                    if (Valrabex.Common.FadeController.Busy()) break;
                    Valrabex.Common.FadeController.SetFadeSpeed(0.04f);
                    Valrabex.Common.FadeController.FadeOut(FadeController.FADETYPE.DEFAULT);
                    Valrabex.Common.Ad.ShowBanner();
                    Valrabex.Common.Sound.MU_HOME();
                    HomeEnable();
                    {
                        if (m_bFirst)
                        {
                            m_bFirst = false;
                            //戦闘終了後のトリガー実行
                            EventCheckFriend();
                        }
                        else
                        {
                            // Opening the row turns each button's touch on, so touch is switched
                            // off again straight away and only restored once FADE_IN has waited
                            // for the fade and the pop-in.
                            HomeTouchMapMoveEnable(true);
                            HomeTouchEnable(false);
                            m_HomeMap.mapMoveMode = false;
                            m_Seq = eSEQ.FADE_IN;
                        }
                    }
                    break;

                // Reached after the shop, ranking, option or movie ends. Those paths never hid the
                // row, so the buttons are not reopened here, HomeEnable returns early because the
                // map still exists, and touch is blocked until FADE_IN.
                case eSEQ.INIT2:
                    Valrabex.Common.Ad.ShowBanner();                   
                    HomeEnable();
                    HomeTouchEnable(false);
                    m_Seq = eSEQ.FADE_IN;
                    break;

                // Both waits must clear before the tutorial check. If Tutorial1 has started, map
                // moves and touch are left off here for the callback given to Tutorial1.CheckStep
                // in MAIN to turn on.
                case eSEQ.FADE_IN:
                    if (Valrabex.Common.FadeController.Busy()) break;
                    if (HomeTouchMapMoveCheck() == true) break;

                    // チュートリアルが開始されていない場合はタッチ解放
                    if (!Valrabex.Event.Tutorial1.Start())
                    {
                        m_HomeMap.mapMoveMode = true;
                        HomeTouchEnable(true);
                        Valrabex.Social.Task.Open();
                    }

                    m_Seq = eSEQ.MAIN;
                    break;

                case eSEQ.MAIN:
                    // The back button leads to EXIT_DIALOG only if OpenExitDialog returns true;
                    // otherwise the frame goes on with the normal checks.
                    if (TorrarioSystem.isBackButtonPush())
                    {
                        if (TorrarioSystem.OpenExitDialog())
                        {
                            m_Seq = eSEQ.EXIT_DIALOG;
                            break;
                        }
                    }

                    // While CheckStep returns true, the rest of MAIN is skipped for the frame, so
                    // no button release or search start is read. Its callback turns map moves and
                    // touch on and returns false.
                    if (Event.Tutorial1.CheckStep(Event.Tutorial1.eSTEP.PRESS_SERCH_BUTTON, () =>
                    {
                        m_HomeMap.mapMoveMode = true;
                        HomeTouchEnable(true);
                        return false;
                    })
                    )
                    {
                        break;
                    }

                    // Buttons are tested in the order album, shop, point, menu, movie, and the
                    // first one released wins the frame. Each path turns touch and map moves off,
                    // plays the OK sound and dismisses the banner.
                    if (m_BtAlbum.IsButtonUp())
                    {
                        HomeTouchEnable(false);
                        m_HomeMap.mapMoveMode = false;
                        Sound.SE_OK();
                        m_Album = new Album.Task(null, m_AlbumCallEventBack);
                        con.AddChildTask(m_Album);
                        Ad.DismissBanner();
                        // Only the album path hides the button row, which clears
                        // m_bHomeButtonOpenEnable. Without this, the open request made when the
                        // album starts closing would find the row already open and do nothing.
                        HomeTouchMapMoveEnable(false);
                        m_Seq = eSEQ.ALBUM;
                        break;
                    }

                    if (m_BtShop.IsButtonUp())
                    {
                        HomeTouchEnable(false);
                        m_HomeMap.mapMoveMode = false;
                        Sound.SE_OK();
                        m_Shop = new Shop.Task();
                        con.AddChildTask(m_Shop);
                        Ad.DismissBanner();
                        m_Seq = eSEQ.SHOP;
                        break;
                    }
                    if (m_BtPoint.IsButtonUp())
                    {
                        HomeTouchEnable(false);
                        m_HomeMap.mapMoveMode = false;
                        Sound.SE_OK();
                        m_Ranking = new Valrabex.Ranking.Task();
                        con.AddChildTask(m_Ranking);
                        Ad.DismissBanner();
                        m_Seq = eSEQ.RANKING;
                        break;
                    }
                    if (m_BtMenu.IsButtonUp())
                    {
                        HomeTouchEnable(false);
                        m_HomeMap.mapMoveMode = false;
                        Sound.SE_OK();
                        m_Option = new Option.Task();
                        con.AddChildTask(m_Option);
                        Ad.DismissBanner();
                        m_Seq = eSEQ.OPTION;
                        break;
                    }
                    if (m_BtMovie.IsButtonUp())
                    {
                        HomeTouchEnable(false);
                        m_HomeMap.mapMoveMode = false;
                        Sound.SE_OK();

                        // The movie is a component on a new GameObject, not a child task, so MOVIE
                        // polls it directly and destroys that object afterwards.
                        GameObject goj = new GameObject("HomeMovie");
                        m_HomeMovie = goj.AddComponent<Home.HomeMovie>();
                        m_HomeMovie.Init(false);

                        Ad.DismissBanner();
                        m_Seq = eSEQ.MOVIE;
                        break;
                    }

                    // The map task is handed to the new search task, and the button row is hidden
                    // while the search runs.
                    if (m_HomeMap.ToSerchMode())
                    {
                        m_Serch = new Serch.Task(m_HomeMap);
                        con.AddChildTask(m_Serch);
                        HomeTouchMapMoveEnable(false);
                        m_Seq = eSEQ.SERCH;
                        break;
                    }

                    break;

                case eSEQ.EXIT_DIALOG:
                    // Quits on OK and returns to MAIN on cancel; otherwise it keeps waiting here.
                    if (TorrarioSystem.ExitDialogPushOk())
                    {
                        Application.Quit();
                    }
                    else if (TorrarioSystem.ExitDialogPushCancel())
                    {
                        m_Seq = eSEQ.MAIN;
                    }
                    break;

                // A battle is checked before the search ending. The search task stays until the
                // battle's splash screen closes, when BATTLE destroys it.
                case eSEQ.SERCH:
                    if (m_Serch.IsOutbreakBattle())
                    {
                        m_Battle = new Battle.BattleManager(m_Serch.FindFrinend());
                        con.AddChildTask(m_Battle);
                        Ad.DismissBanner();
                        m_FromSeq=eSEQ.SERCH;
                        m_Seq = eSEQ.BATTLE;
                    }
                    else if (!con.IsTaskActive(m_Serch))
                    {
                        // When the search ends without a battle, the map is reset and TO_FADE_IN
                        // reopens the hidden button row.
                        m_Serch = null;
                        m_HomeMap.Reset();
                        m_Seq = eSEQ.TO_FADE_IN;
                    }
                    break;

                // Like the search, the album task stays until the battle's splash screen closes.
                // When it ends normally INIT runs again, and because m_bFirst is already false,
                // that pass reopens the buttons without checking triggers.
                case eSEQ.ALBUM:
                    if (m_Album.IsBattle())
                    {
                        m_Battle = new Battle.BattleManager(m_Album.GetBattleFriendData());
                        con.AddChildTask(m_Battle);
                        m_FromSeq = eSEQ.ALBUM;
                        m_Seq = eSEQ.BATTLE;
                    }
                    else if (!con.IsTaskActive(m_Album))
                    {
                        m_FromSeq = eSEQ.ALBUM;
                        m_Album = null;
                        m_Seq = eSEQ.INIT;
                    }
                    break;

                // Shop, ranking and option share one pattern: poll until the child task is no
                // longer active, drop the reference and go to INIT2, which switches touch off
                // again right away.
                case eSEQ.SHOP:
                    if (!con.IsTaskActive(m_Shop))
                    {
                        m_Shop = null;
                        HomeTouchEnable(true);
                        m_Seq = eSEQ.INIT2;
                    }
                    break;

                case eSEQ.RANKING:
                    if (!con.IsTaskActive(m_Ranking))
                    {
                        m_Ranking = null;
                        HomeTouchEnable(true);
                        m_Seq = eSEQ.INIT2;
                    }
                    break;

                case eSEQ.OPTION:
                    if (!con.IsTaskActive(m_Option))
                    {
                        m_Option = null;
                        HomeTouchEnable(true);
                        m_Seq = eSEQ.INIT2;
                    }
                    break;

                case eSEQ.MOVIE:
                    // Polled on every call; once IsBusy turns false the movie object is destroyed
                    // and the home screen returns through INIT2.
                    if (m_HomeMovie.IsBusy()==true) break;
                    {
                        MonoBehaviour.Destroy(m_HomeMovie.gameObject);
                        m_HomeMovie = null;

                        HomeTouchEnable(true);
                        m_Seq = eSEQ.INIT2;
                    }
                    break;

                // Runs on every call while the battle lasts. Once the splash screen is closed, the
                // map, search and album tasks are destroyed, and the null checks make that
                // teardown happen only once.
                case eSEQ.BATTLE:
                    if (m_Battle.IsSplashScreenClosed())
                    {
                        if (m_HomeMap != null)
                        {
                            HomeDisable();
                            con.DestroyChildTask(m_Serch);
                            con.DestroyChildTask(m_HomeMap);
                            m_Serch = null;
                            m_HomeMap = null;
                        }
                        if (m_Album != null)
                        {
                            con.DestroyChildTask(m_Album);
                            m_Album = null;
                        }
                    }

                    if (!con.IsTaskActive(m_Battle))
                    {
                        Valrabex.Common.FadeController.FadeOut(FadeController.FADETYPE.MASK);
                        // Read before m_Battle is cleared, because the album path reopens the
                        // album on this friend.
                        GameData.FriendData battleFriend = m_Battle.GetFriendData();
                        m_Battle = null;
                        Valrabex.Common.Sound.MU_HOME();

                        if (m_FromSeq == eSEQ.ALBUM)
                        {
                            // m_Seq goes back to ALBUM, where the reopened album's IsBattle can
                            // start another battle.
                            m_Album = new Album.Task(battleFriend, m_AlbumCallEventBack);
                            con.AddChildTask(m_Album);
                            m_Seq = eSEQ.ALBUM;
                        }
                        else
                        {
                            // Touch stays blocked under the "areaOpen" key for the whole area-open
                            // sequence and is only cleared in AREA_OPEN_CHECK once no further area
                            // opens.
                            TorrarioTouchControll.TouchDisableLessThanPriority("areaOpen", 0);

                            HomeEnable();
                            HomeTouchMapMoveEnable(false);
                            m_HomeMap.mapMoveMode = true;
                            // The wait of 10 passes through TorrarioSystem.FrameT in HomeEnableCheck,
                            // so the buttons reopen a short time later.
                            // HomeTouchMapMoveEnable(false) just above resets
                            // m_bHomeButtonOpenEnable, so that reopening is not skipped.
                            HomeButtonOpenReq(10);
                            Ad.ShowBanner();

                            // A battle that returns this way, rather than to the album, sets
                            // Tutorial1's step to END.
                            Valrabex.Event.Tutorial1.SetStep(Valrabex.Event.Tutorial1.eSTEP.END);

                            m_Seq = eSEQ.AREA_OPEN_CHECK;
                        }
                    }
                    break;

                // Reveals new areas one at a time. Each pass waits for fades and status messages,
                // asks CheckAreaOpen for an area, scrolls the map if needed, plays the open
                // animation, queues the NEW_AREA message and comes back here. If CheckAreaOpen
                // returns an area twice and then null, there are two passes before CHECK_EVENT.
                case eSEQ.AREA_OPEN_CHECK:
                    if (Valrabex.Common.FadeController.Busy()) break;
                    if (StatusMessage.IsBusy()) break;

                    // CHECK_EVENT is the default next step; it is replaced below when an area was
                    // found.
                    m_Seq = eSEQ.CHECK_EVENT;
                    m_OpenArea = GameData.Area.CheckAreaOpen(false);
                    if (m_OpenArea == null)
                    {
                        TorrarioTouchControll.TouchDisablePriorityClear("areaOpen");
                    }
                    else
                    {
                        // A negative panel X moves the map left if it is on the right side; zero
                        // or a positive X moves it right if it is on the left side. In every other
                        // case no move is started.
                        int panelPosX = m_OpenArea.GetPanelPosX();
                        if (panelPosX < 0)
                        {
                            if (m_HomeMap.IsRight() == true) m_HomeMap.AutoMapMoveLeft();
                        }
                        else
                        {
                            if (m_HomeMap.IsLeft() == true) m_HomeMap.AutoMapMoveRight();
                        }

                        m_Seq = eSEQ.AREA_OPEN_MAP_MOVE;
                    }
                    break;

                case eSEQ.AREA_OPEN_MAP_MOVE:
                    // The open animation is requested only after any automatic map move has
                    // finished.
                    if (m_HomeMap.IsMapMoveBusy()) break;{
                        m_OpenArea.OpenAnimeReq();
                        m_Seq = eSEQ.AREA_OPEN;
                    }
                    break;

                case eSEQ.AREA_OPEN:
                    // Waits while IsOpenFirst is true, then queues the NEW_AREA message;
                    // AREA_OPEN_CHECK waits for that message before it looks for another area.
                    if (m_OpenArea.IsOpenFirst()) break;
                    {
                        StatusMessage.Req(StatusMessage.eTYPE.NEW_AREA);
                        m_Seq = eSEQ.AREA_OPEN_CHECK;
                    }
                    break;

                // Waits for the last area message and fade; EventCheckFriend then sets EVENT_WAIT,
                // and its callback later chooses TO_FADE_IN.
                case eSEQ.CHECK_EVENT:
                    if (StatusMessage.IsBusy()) break;
                    if (Valrabex.Common.FadeController.Busy()) break;
                    
                    //戦闘終了後のトリガー実行
                    EventCheckFriend();
                    
                    break;

                // Shared way back to FADE_IN after the row was hidden: the buttons reopen, but
                // touch stays off until FADE_IN's waits are over.
                case eSEQ.TO_FADE_IN:
                    HomeTouchMapMoveEnable(true);
                    HomeTouchEnable(false);
                    m_Seq = eSEQ.FADE_IN;
                    break;
            }//switch
        }

        /// <summary>
        /// Checks the "friend" trigger. If it fired while the area for GameData.NData.m_n14 is open
        /// and the friend count is below 100, the "final" trigger is checked as well. Main idles in
        /// EVENT_WAIT until a callback sets TO_FADE_IN. Example: with 99 friends "final" is
        /// checked, while with 100 it is not and the first callback's TO_FADE_IN stands.
        /// </summary>
        void EventCheckFriend()
        {
            m_Seq = eSEQ.EVENT_WAIT;
            Event.Trigger.Check("friend", (isTriggerd) =>
            {
                m_Seq = eSEQ.TO_FADE_IN;

                if (isTriggerd)
                {
                    GameData.AreaData area14 = GameData.Area.GetAreaData(GameData.NData.m_n14);
                    if (area14.IsOpen() && GameData.Friend.GetNowFriendCount() < 100)
                    {
                        // This is set before the nested Check call, so if "final" invokes its
                        // callback before returning, the TO_FADE_IN that the callback sets is
                        // not overwritten afterwards.
                        m_Seq = eSEQ.EVENT_WAIT;
                        Event.Trigger.Check("final", (isTriggerd2) =>
                        {
                            m_Seq = eSEQ.TO_FADE_IN;
                        });
                    }
                }
            });
        }

        /// <summary>
        /// Arms the countdown that HomeEnableCheck reads; a new request replaces any pending wait
        /// rather than adding to it.
        /// </summary>
        void HomeButtonOpenReq(float wait)
        {
            m_bHomeButtonOpenReq = true;
            m_HomeButtonOpenWait = wait;
        }

        /// <summary>
        /// Runs at the top of every Main call, whatever m_Seq holds, including EVENT_WAIT. Each
        /// call reduces the wait by TorrarioSystem.FrameT(1). At 0 or below the wait is clamped,
        /// the row is opened and the request is cleared. Example: if FrameT(1) returned 1 per call,
        /// a wait of 35 would open the row on the 35th call.
        /// </summary>
        void HomeEnableCheck()
        {
            if (!m_bHomeButtonOpenReq) return;

            m_HomeButtonOpenWait -= TorrarioSystem.FrameT(1);
            if (m_HomeButtonOpenWait <= 0)
            {
                m_HomeButtonOpenWait = 0;
                HomeTouchMapMoveEnable(true);
                m_bHomeButtonOpenReq = false;
            }
        }

        /// <summary>
        /// The background, the info panel and the five buttons (with their effects and badges) are
        /// destroyed here.
        /// </summary>
        public void Exit(ITorrarioTaskControl con)
        {
            GameObject.Destroy(m_BgObj);
            GameObject.Destroy(m_HomeInfo.gameObject);
            GameObject.Destroy(m_BtAlbum.gameObject);
            GameObject.Destroy(m_BtShop.gameObject);
            GameObject.Destroy(m_BtPoint.gameObject);
            GameObject.Destroy(m_BtMenu.gameObject);
            GameObject.Destroy(m_BtMovie.gameObject);
        }

        /// <summary>
        /// Created in Init and destroyed in Exit.
        /// </summary>
        GameObject m_BgObj;
        AlbumCallEventBack m_AlbumCallEventBack;
        /// <summary>
        /// Nested, so it can reach HomeTask's private HomeEnable, HomeDisable and HomeButtonOpenReq
        /// through the m_Home back-reference.
        /// </summary>
        class AlbumCallEventBack : Album.Task.IAlbumEventCallBack
        {
            HomeTask m_Home;
            public AlbumCallEventBack(HomeTask home)
            {
                m_Home = home;
            }
            /// <summary>
            /// When the album is displayed, the home map task and the info panel are torn down.
            /// </summary>
            public void OnDisplay()
            {
                m_Home.HomeDisable();
            }
            /// <summary>
            /// When the album starts closing, the map is rebuilt at once, but the button row is
            /// only scheduled to open after a wait of 35.
            /// </summary>
            public void OnCloseStart()
            {
                m_Home.HomeEnable();
                m_Home.HomeButtonOpenReq(35);// 戻る演出中にボタンが出ないように
            }
        }

    }
}
