/*
 * Drives the options menu. Task loads the "OPTION" resource group, creates and opens an
 * OptionPanel, and ends itself once the panel stops reporting busy; its Exit destroys the panel
 * and unloads the group. OptionPanel shows five buttons over a WholeBg backdrop, and its Update
 * state machine waits for the panel and backdrop effects before enabling touch. Help and credits
 * close the panel, run a Help or CreditPanel child until it is no longer busy, destroy it and
 * reopen the panel. The two store buttons open a URL and go straight back to OPEN.
 */
using Torrario;
using UnityEngine;
using Common = Torrario.Common;

namespace Valrabex.Option
{
    //========================================================
    /*! @brief	オプションパネル
     *  @date   2015/06/23 22:48:03
     */
    // ========================================================
    public sealed class OptionPanel : Torrario.Common.TorrarioGameObject
    {
        //========================================================
        /*! @brief	シーケンス
    　　 *  @date   2021/04/27 18:14:04
     　　*/
        // ========================================================
        private enum eSEQ
        {
            /// <summary>
            /// INIT waits for Open; END is reached after a full close and does nothing further.
            /// </summary>
            INIT,
            OPEN,
            UPDATE,
            CLOSE,
            /// <summary>
            /// HELP_OPEN and CREDIT_OPEN wait for the main panel to close before creating the
            /// child; HELP and CREDIT wait for that child to finish.
            /// </summary>
            HELP_OPEN,
            HELP,
            /// <summary>
            /// INVITE_GAME and TO_REVIEW last one frame each and then return to OPEN.
            /// </summary>
            INVITE_GAME,
            CREDIT_OPEN,
            CREDIT,
            TO_REVIEW,

            END,
        }


        //========================================================
        /*! @brief	オブジェクト
    　　 *  @date   2021/04/06 23:21:51
     　　*/
        // ========================================================
        private GameObject m_PanelObj;

        /// <summary>
        /// Every button is made a child of m_PanelObj, so it moves and scales with the panel.
        /// </summary>
        private TorrarioTouchButton m_BtBack;
        private TorrarioTouchButton m_BtExplan;
        private TorrarioTouchButton m_BtGame;
        private TorrarioTouchButton m_BtCollabo;
        private TorrarioTouchButton m_BtReview;

        /// <summary>
        /// Help and CreditPanel are held only while their submenu runs and are null otherwise.
        /// </summary>
        private Help m_Help;
        private CreditPanel m_CreditPanel;


        //========================================================
        /*! @brief	コンポーネント
    　　 *  @date   2021/04/06 23:22:07
     　　*/
        // ========================================================
        private Common.Effect.WEffBoyon m_PanelOpen;


        //========================================================
        /*! @brief	シーケンス
    　　 *  @date   2021/04/27 18:00:22
     　　*/
        // ========================================================
        private eSEQ m_Seq;


        //========================================================
        /*! @brief	ボディー
    　　 *  @date   2021/04/06 23:22:15
     　　*/
        // ========================================================
        private bool m_bBusy;


        //========================================================
        /*! @brief	背景
    　　 *  @date   2023/10/05(木) 10:42:58
     　　*/
        // ========================================================
        private Valrabex.Common.WholeBg m_Bg = null;


        //========================================================
        /*! @brief	消去処理
    　　 *  @date   2022/12/09(金) 18:16:28
     　　*/
        // ========================================================
        private void OnDestroy()
        {
            // Also destroys any Help or CreditPanel component still referenced if this object goes
            // away mid-submenu.
            GameObject.Destroy(m_PanelObj);
            GameObject.Destroy(m_Help);
            GameObject.Destroy(m_CreditPanel);
            return;
        }


        //========================================================
        /*! @brief	タッチ禁止
    　　 *  @date   2021/04/06 23:33:04
     　　*/
        // ========================================================
        private void TouchEnable(bool bEnable)
        {
            // All five buttons switch together. A submenu or store action turns them off, and OPEN
            // turns them back on once the effects have settled.
            m_BtExplan.touchEnable = bEnable;
            m_BtGame.touchEnable = bEnable;
            m_BtCollabo.touchEnable = bEnable;
            m_BtReview.touchEnable = bEnable;
            m_BtBack.touchEnable = bEnable;
        }


        //========================================================
        /*! @brief	初期化
         *  @date   2011/06/30 23:43:15
         */
        // ========================================================
        public void Init()
        {
            //パネル
            var obj = ResourceManager.GetObject("mov_panel");
            m_PanelObj = GameObject.Instantiate<GameObject>(obj);

            // The helper component gives the panel instance SetScale, and the WEffBoyon effect is
            // attached to it.
            var comp = m_PanelObj.AddComponent<Torrario.Common.TorrarioGameObject>();
            m_PanelObj.transform.SetParent(this.transform);
            // Hidden at scale 0 until Open starts the effect.
            comp.SetScale(0.0f);
            m_PanelOpen = Common.Effect.WEffBoyon.Add(comp);

            //座標、拡大率
            SetPositionXYZ(0.0f, 0.0f, -5.00f);
            SetScaleXYZ(1.0f, 1.0f, 1.0f);

            // Layout: the buttons form a column at x = posx, each row offsety below the last.
            // Starting at 2.10, the rows land at 2.10, 0.95, -0.20 and -1.35 for help, game,
            // credit and review.
            float posx = -0.80f;      //  X
            float buttonx = 0.55f;    //  中心から見て、ボタンテキストの距離
            float posy = 2.10f;       //  ヘルプボタン Y
            float offsety = -1.15f;   //　オフセット

            //　説明しょぼたん
            obj = ResourceManager.GetObject("botton_explan");
            var btObj = GameObject.Instantiate<GameObject>(obj);
            m_BtExplan = btObj.GetComponent<TorrarioTouchButton>();
            m_BtExplan.SetParent(m_PanelObj.gameObject);
            m_BtExplan.SetPositionXYZ(posx, posy, -0.01f);
            m_BtExplan.touchEnable = true;
            Valrabex.Common.Effect.BTEffBoyon.Add(m_BtExplan);

            obj = ResourceManager.GetObject("menu_explan");
            var textObj = GameObject.Instantiate<GameObject>(obj);
            textObj.transform.SetParent(m_PanelObj.gameObject.transform);
            var spr = textObj.GetComponent<SpriteRenderer>();
            var rect = spr.sprite.textureRect;
            // Half the sprite's texture width, times 0.01. Example: a label 200 pixels wide gives
            // adjustX 1.0, so its centre is at -0.80 + 0.55 + 1.0 = 0.75. With a centred pivot at
            // 100 pixels per unit, the left edge lands at posx + buttonx whatever the width.
            float adjustX = rect.width * 0.01f * 0.5f;
            textObj.transform.localPosition = new Vector3(posx + buttonx + adjustX, posy, -0.01f);

            //　ゲームボタン
            posy += offsety;
            // Each later row repeats the same steps, with posy moved down by offsety.
            obj = ResourceManager.GetObject("botton_game");
            btObj = GameObject.Instantiate<GameObject>(obj);
            m_BtGame = btObj.GetComponent<TorrarioTouchButton>();
            m_BtGame.SetParent(m_PanelObj.gameObject);
            m_BtGame.SetPositionXYZ(posx, posy, -0.01f);
            m_BtGame.touchEnable = true;
            Valrabex.Common.Effect.BTEffBoyon.Add(m_BtGame);

            obj = ResourceManager.GetObject("menu_game");
            textObj = GameObject.Instantiate<GameObject>(obj);
            textObj.transform.SetParent(m_PanelObj.gameObject.transform);
            spr = textObj.GetComponent<SpriteRenderer>();
            rect = spr.sprite.textureRect;
            adjustX = rect.width * 0.01f * 0.5f;
            textObj.transform.localPosition = new Vector3(posx + buttonx + adjustX, posy, -0.01f);

            //　クレジットボタン
            posy += offsety;
            // This row's button opens the credits panel.
            obj = ResourceManager.GetObject("botton_collabo");
            btObj = GameObject.Instantiate<GameObject>(obj);
            m_BtCollabo = btObj.GetComponent<TorrarioTouchButton>();
            m_BtCollabo.SetParent(m_PanelObj.gameObject);
            m_BtCollabo.SetPositionXYZ(posx, posy, -0.01f);
            m_BtCollabo.touchEnable = true;
            Valrabex.Common.Effect.BTEffBoyon.Add(m_BtCollabo);

            obj = ResourceManager.GetObject("menu_collabo");
            textObj = GameObject.Instantiate<GameObject>(obj);
            textObj.transform.SetParent(m_PanelObj.gameObject.transform);
            spr = textObj.GetComponent<SpriteRenderer>();
            rect = spr.sprite.textureRect;
            adjustX = rect.width * 0.01f * 0.5f;
            textObj.transform.localPosition = new Vector3(posx + buttonx + adjustX, posy, -0.01f);

            //　レビューボタン
            posy += offsety;
            obj = ResourceManager.GetObject("botton_review");
            btObj = GameObject.Instantiate<GameObject>(obj);
            m_BtReview = btObj.GetComponent<TorrarioTouchButton>();
            m_BtReview.SetParent(m_PanelObj.gameObject);
            m_BtReview.SetPositionXYZ(posx, posy, -0.01f);
            m_BtReview.touchEnable = true;
            Valrabex.Common.Effect.BTEffBoyon.Add(m_BtReview);

            obj = ResourceManager.GetObject("menu_review");
            textObj = GameObject.Instantiate<GameObject>(obj);
            textObj.transform.SetParent(m_PanelObj.gameObject.transform);
            spr = textObj.GetComponent<SpriteRenderer>();
            rect = spr.sprite.textureRect;
            adjustX = rect.width * 0.01f * 0.5f;
            textObj.transform.localPosition = new Vector3(posx + buttonx + adjustX, posy, -0.01f);

            //　閉じるボタン
            obj = ResourceManager.GetObject("botton_close");
            // The close button sits on its own at y -2.5, below the column, and the back key also
            // counts as a press.
            btObj = GameObject.Instantiate<GameObject>(obj);
            m_BtBack = btObj.GetComponent<TorrarioTouchButton>();
            m_BtBack.SetParent(m_PanelObj.gameObject);
            m_BtBack.SetPositionXYZ(0.0f, -2.5f, -0.01f);
            m_BtBack.touchEnable = true;
            m_BtBack.backKeyEnable = true;
            Valrabex.Common.Effect.BTEffBoyon.Add(m_BtBack);

            // The backdrop is a child of this object, not of the panel, so it stays up during help
            // and credits while the panel is closed.
            var bgObj = new GameObject("Gm.Common.WholeBg");
            m_Bg = bgObj.AddComponent<Valrabex.Common.WholeBg>();
            m_Bg.SetParent(this.gameObject);
            m_Bg.Init(string.Empty);
            // Fade speed and maximum alpha for the backdrop; Open and Close start its fades, and
            // its Busy is waited on in OPEN and CLOSE.
            m_Bg.SetAlphaSpeed(0.08f);
            m_Bg.SetMaxAlpha(Valrabex.Common.Set.BG_FADE_MAX);
            // Slightly positive z, the opposite side from the panel contents, which are placed at
            // -0.01 inside the panel.
            m_Bg.SetPositionXYZ(0.0f, 0.0f, 0.01f);

            // Busy holds from Init until a full close, not just from Open.
            m_bBusy = true;
            m_Seq = eSEQ.INIT;

            return;
        }


        //========================================================
        /*! @brief	メイン処理
         *  @date   2011/07/20 20:37:31
         */
        // ========================================================
        private void Update()
        {
            switch ( m_Seq ) {
            case eSEQ.INIT:
                break;
            case eSEQ.OPEN:
                //背景が開いているか
                if ( m_Bg.Busy() ) {
                    // Both the backdrop and the panel must finish opening before touch is enabled,
                    // so no button can be pressed mid-animation.
                    break;
                }
                //開いているか
                if ( m_PanelOpen.Busy() ) {
                    break;
                }
                TouchEnable(true);
                m_Seq = eSEQ.UPDATE;
                break;
            case eSEQ.UPDATE:
                // Only one button is handled per frame, checked in the order help, game, review,
                // credit, back.
                if ( m_BtExplan.IsButtonUp() ) {
                    Common.Sound.SE_OK();
                    // The panel starts closing, and HELP_OPEN waits for that before it creates the
                    // Help object.
                    m_PanelOpen.Close();
                    TouchEnable(false);
                    m_Seq = eSEQ.HELP_OPEN;

                } else if ( m_BtGame.IsButtonUp() ) {
                    Common.Sound.SE_OK();

                    //ストア起動
                    string url = "https://play.google.com/store/apps/details?id=com.example.othergame";
                    // Application.OpenURL hands the store page to the platform; the menu stays
                    // open and nothing waits for it.
                    Application.OpenURL(url);

                    TouchEnable(false);
                    // The buttons stay off for this frame. The next Update returns to OPEN, which
                    // turns them back on once the effects are idle.
                    m_Seq = eSEQ.INVITE_GAME;

                } else if ( m_BtReview.IsButtonUp() ) {
                    Common.Sound.SE_OK();

                    //ストア起動
                    string url = "https://play.google.com/store/apps/details?id=com.example.thisgame";
                    Application.OpenURL(url);

                    TouchEnable(false);
                    m_Seq = eSEQ.TO_REVIEW;

                } else if ( m_BtCollabo.IsButtonUp() ) {
                    Common.Sound.SE_OK();
                    m_PanelOpen.Close();
                    TouchEnable(false);
                    m_Seq = eSEQ.CREDIT_OPEN;

                } else if ( m_BtBack.IsButtonUp() ) {
                    Common.Sound.SE_CANCEL();
                    TouchEnable(false);
                    // Close starts both the panel and the backdrop fades, and CLOSE waits for
                    // both.
                    Close();
                }
                break;
            case eSEQ.CLOSE:
                //背景が閉じているか
                if ( m_Bg.Busy() ) {
                    break;
                }
                //閉じているか
                if ( m_PanelOpen.Busy() ) {
                    break;
                }
                // Busy clears only here, after both fades, which lets Task move on to EXIT.
                m_bBusy = false;
                m_Seq = eSEQ.END;
                break;
            case eSEQ.HELP_OPEN:
                //閉じているか
                if ( m_PanelOpen.Busy() ) {
                    break;
                }

                // A fresh Help is created for each visit, parented to this object and opened at
                // once.
                var obj = new GameObject("Help");
                m_Help = obj.AddComponent<Help>();
                m_Help.SetParent(this.gameObject);
                m_Help.Init();
                m_Help.Open();
                m_Seq = eSEQ.HELP;
                break;
            case eSEQ.HELP:
                //HelpPanelが開いているか
                if ( m_Help.Busy() ) {
                    break;
                }

                // Once Busy turns false, the whole Help object is destroyed and the main panel
                // reopened; OPEN re-enables touch after the open effect settles.
                GameObject.Destroy(m_Help.gameObject);
                m_Help = null;

                m_PanelOpen.Open();
                m_Seq = eSEQ.OPEN;
                break;
            case eSEQ.INVITE_GAME:
                m_Seq = eSEQ.OPEN;
                break;
            case eSEQ.TO_REVIEW:
                m_Seq = eSEQ.OPEN;
                break;
            case eSEQ.CREDIT_OPEN:
                //開いているか
                if ( m_PanelOpen.Busy() ) {
                    break;
                }

                // The same create, wait and destroy cycle as for help, using a fresh CreditPanel.
                obj = new GameObject("CreditPanel");
                m_CreditPanel = obj.AddComponent<CreditPanel>();
                m_CreditPanel.SetParent(this.gameObject);
                m_CreditPanel.Init();
                m_CreditPanel.Open();
                m_Seq = eSEQ.CREDIT;
                break;
            case eSEQ.CREDIT:
                //CreditPanelが開いているか
                if ( m_CreditPanel.Busy() ) {
                    break;
                }

                GameObject.Destroy(m_CreditPanel.gameObject);
                m_CreditPanel = null;

                m_PanelOpen.Open();
                m_Seq = eSEQ.OPEN;
                break;
            default:
                break;
            }

            return;
        }


        //========================================================
        /*! @brief	オープン
         *  @date   2013/05/23 19:27:56
         */
        // ========================================================
        public void Open()
        {
            // The backdrop and the panel open together; OPEN waits for both.
            m_Bg.Open();
            m_PanelOpen.Open();
            m_Seq = eSEQ.OPEN;
        }


        //========================================================
        /*! @brief	クローズ
         *  @date   2013/05/23 19:28:18
         */
        // ========================================================
        public void Close()
        {
            m_PanelOpen.Close();
            m_Bg.Close(0);
            m_Seq = eSEQ.CLOSE;
        }


        //========================================================
        /*! @brief	ビジー
         *  @date   2015/10/04 21:37:28
         */
        // ========================================================
        public bool Busy()
        {
            // True from Init until CLOSE has seen both fades finish.
            return m_bBusy;
        }
    }


    //========================================================
    /*! @brief	タスク管理
     *  @date   2021/04/06 23:19:34
    　　*/
    // ========================================================
    public sealed class Task : Torrario.Common.ITorrarioTask
    {
        //========================================================
        /*! @brief	シーケンス
         *  @date   2021/04/06 23:20:53
        　　*/
        // ========================================================
        private enum eSEQ
        {
            /// <summary>
            /// INIT opens the panel on the first Main call, MAIN waits on Busy, and EXIT ends the
            /// task.
            /// </summary>
            INIT,
            MAIN,
            EXIT,
            CHANGE,
        }


        //=============================
        /*! @brief  オブジェクト
         */
        //=============================
        private OptionPanel m_OptionPanel;


        //=============================
        /*! @brief  シーケンス
         */
        //=============================
        private eSEQ m_Seq;


        //========================================================
        /*! @brief	初期化
         *  @date   2021/04/06 23:21:13
        　　*/
        // ========================================================
        public void Init(Torrario.Common.ITorrarioTaskControl con)
        {
            // リソース読み込み
            ResourceManager.LoadGroup( "OPTION" );

            // The group is loaded first because OptionPanel.Init fetches its prefabs through
            // ResourceManager right away.
            var obj = new UnityEngine.GameObject( "OptionPanel" );
            m_OptionPanel = obj.AddComponent<OptionPanel>();
            m_OptionPanel.Init();

            m_Seq = eSEQ.INIT;
        }


        //========================================================
        /*! @brief	メイン処理
         *  @date   2021/04/06 23:21:29
        　　*/
        // ========================================================
        public void Main(Torrario.Common.ITorrarioTaskControl con)
        {
            switch ( m_Seq ) {
            case eSEQ.INIT:
                // Open runs on the first Main call rather than in Init.
                m_OptionPanel.Open();
                m_Seq = eSEQ.MAIN;
                break;
            case eSEQ.MAIN:
                // The panel stays busy until its close has finished; then the task moves to EXIT.
                if ( m_OptionPanel.Busy() ) {
                    break;
                }
                m_Seq = eSEQ.EXIT;
                break;
            case eSEQ.EXIT:
                // Asks the task control to end this task; if Main runs again while the state is
                // still EXIT, the request is repeated.
                con.Destroy();
                break;
            // Nothing sets CHANGE.
            case eSEQ.CHANGE:
                m_Seq = eSEQ.MAIN;
                break;
            default:
                break;
            }

            return;
        }


        //========================================================
        /*! @brief	終了
        　　*  @date   2021/04/06 23:21:39
        　　*/
        // ========================================================
        public void Exit(Torrario.Common.ITorrarioTaskControl con)
        {
            // Destroying the panel's object also runs its OnDestroy, which releases the panel
            // instance and any submenu component still held.
            GameObject.Destroy(m_OptionPanel.gameObject);
            // Unloads the group loaded in Init.
            ResourceManager.UnLoadGroup( "OPTION" );
        }
    }
}
