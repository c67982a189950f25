// ====================================================================
//  MovieErrorPanel.cs
// ====================================================================

using Torrario;
using UnityEngine;
using Common = Torrario.Common;

namespace Valrabex.Home
{
    //========================================================
    /*! @brief	MovieErrorClass
     * 	@date	2023/09/16(土) 17:41:27
     */
    // ========================================================
    internal sealed class MovieErrorPanel : Torrario.Common.TorrarioGameObject
    {
        //========================================================
        /*! @brief	eSEQ
         * 	@date	2023/09/16(土) 17:41:48
         */
        // ========================================================
        private enum eSEQ
        {
            /// <summary>
            /// INIT idles until Open is called. OPEN and CLOSE wait for the WEffBoyon effect to
            /// stop being busy, and MAIN polls the close button. EXIT is terminal, so showing the
            /// panel again takes another Open call.
            /// </summary>
            INIT,
            OPEN,
            MAIN,
            CLOSE,
            EXIT,
        }


        //========================================================
        /*! @brief	オブジェクト
         * 	@date	2023/09/16(土) 18:05:09
         */
        // ========================================================
        private GameObject m_PanelObj;

        /// <summary>
        /// Close button, created as a child of the panel; its touch stays off from Init until Open
        /// turns it on.
        /// </summary>
        private TorrarioTouchButton m_BtClose;


        //========================================================
        /*! @brief	ボディ
         * 	@date	2023/09/16(土) 18:05:03
         */
        // ========================================================
        private bool m_bBusy = false;


        //========================================================
        /*! @brief	シーケンス
         * 	@date	2023/09/16(土) 17:43:21
         */
        // ========================================================
        private eSEQ m_Seq;


        //========================================================
        /*! @brief	コンポーネント
         * 	@date	2023/09/23(土) 10:10:28
         */
        // ========================================================
        private Common.Effect.WEffBoyon m_PanelOpen;


        //========================================================
        /*! @brief	初期化
         * 	@date	2023/09/16(土) 17:41:53
         */
        // ========================================================
        public void Init()
        {
            // Moves this holder slightly toward negative z before the panel is attached under it.
            SetPositionZ( -0.01f );

            var prefab = ResourceManager.GetObject( "mov_panel" );
            m_PanelObj = GameObject.Instantiate<GameObject>( prefab );

            // The added TorrarioGameObject gives the raw prefab instance the SetParent and
            // SetScale helpers, and the WEffBoyon effect is attached to it.
            var comp = m_PanelObj.AddComponent<Torrario.Common.TorrarioGameObject>();
            comp.SetParent( this.gameObject );
            // Starts at scale 0, so nothing shows between Init and Open.
            comp.SetScale( 0.0f );

            // The panel and the close button are both put on the "Default+1" sorting layer, so
            // they sort together against sprites on other layers.
            var rend = comp.GetComponent<Renderer>();
            rend.sortingLayerName = "Default+1";

            m_PanelObj.transform.localPosition = new Vector3( 0.0f, 0.0f, -0.11f );

            // One shared open/close effect; Open, Update and the busy checks all go through this
            // instance.
            m_PanelOpen = Common.Effect.WEffBoyon.Add( comp );

            // The message text is created as a child of the panel, so it follows the panel's
            // transform.
            var text = Torrario.Common.DrawText.Create( m_PanelObj.gameObject, Torrario.Common.DrawText.eALIGN.CENTER );
            text.SetFontSize( 32 );
            text.SetLineSpacing( 1.0f );

            // Japanese gets the Japanese message; every other language falls back to the English
            // one.
            if ( Torrario.Common.TorrarioSystem.CheckCurrentLanguage( Torrario.Common.TorrarioSystem.eLANGUAGE.JA ) ) {
                text.SetText( "動画の再生に失敗しました。" );

            } else {
                text.SetText( "Video playback failed." );
            }

            // Opaque white; the arguments are alpha first, then red, green, blue.
            text.SetColorARGB( 1.0f, 1.0f, 1.0f, 1.0f );
            // The text sits 0.5 above the panel centre and the button 2.0 below it, which keeps
            // the two apart.
            text.SetPositionXYZ( 0.0f, 0.50f, -0.10f );

            //　閉じるボタン
            prefab = ResourceManager.GetObject( "botton_close" );
            var btObj = GameObject.Instantiate<GameObject>( prefab );
            m_BtClose = btObj.GetComponent<TorrarioTouchButton>();
            m_BtClose.SetParent( m_PanelObj.gameObject );
            m_BtClose.SetPositionXYZ( 0.0f, -2.0f, -0.01f );
            // Touch stays off while the panel is hidden and Open enables it. The back key also
            // counts as a press.
            m_BtClose.touchEnable = false;
            m_BtClose.backKeyEnable = true;
            // This matches the priority that Open passes to TouchDisableLessPriority, so the
            // button is left out of the block that Open sets up.
            m_BtClose.touchPriority = Valrabex.Common.TouchPriority.EVENT_MENU;

            rend = btObj.GetComponent<Renderer>();
            rend.sortingLayerName = "Default+1";

            Valrabex.Common.Effect.BTEffBoyon.Add(m_BtClose);
        }


        //========================================================
        /*! @brief	フレーム更新
         * 	@date	2023/09/16(土) 17:41:59
         */
        // ========================================================
        private void Update()
        {
            // Runs every frame; work happens only in OPEN, MAIN and CLOSE.
            switch ( m_Seq ) {
                case eSEQ.INIT:
                    break;
                case eSEQ.OPEN:
                    //開いているか
                    if ( m_PanelOpen.Busy() ) {
                        // Still opening. MAIN is not entered until the effect reports idle, so the
                        // button cannot close a half-open panel.
                        break;
                    }
                    m_Seq = eSEQ.MAIN;
                    break;
                case eSEQ.MAIN:
                    // On a released press, the cancel sound and the close effect start in the same
                    // frame, and CLOSE then waits for the effect.
                    if ( m_BtClose.IsButtonUp() )
                    {
                        Common.Sound.SE_CANCEL();
                        m_PanelOpen.Close();
                        m_Seq = eSEQ.CLOSE;
                    }
                    break;
                case eSEQ.CLOSE:
                    //閉じているか
                    if ( m_PanelOpen.Busy() ) {
                        break;
                    }
                    // The key "movieError" must match the one used in Open, or the touch block set
                    // there is not lifted.
                    TorrarioTouchControll.TouchDisablePriorityClear( "movieError" );
                    // IsBusy turns false only here, after the close effect has finished, so
                    // callers waiting on it see the panel fully gone.
                    m_bBusy = false;
                    m_Seq = eSEQ.EXIT;
                    break;
                case eSEQ.EXIT:
                    break;
                default:
                    break;
            }
        }


        //========================================================
        /*! @brief	オープン
         * 	@date	2023/09/16(土) 17:42:19
         */
        // ========================================================
        public void Open()
        {
            // The effect starts first; the OPEN state set last lets the next Update wait on it.
            m_PanelOpen.Open();
            m_bBusy = true;
            m_BtClose.touchEnable = true;
            // Blocks touches below EVENT_MENU under the key "movieError" until CLOSE clears it.
            TorrarioTouchControll.TouchDisableLessPriority("movieError", Common.TouchPriority.EVENT_MENU);
            m_Seq = eSEQ.OPEN;
        }


        //========================================================
        /*! @brief	ビジーかどうか
         * 	@date	2023/09/16(土) 17:42:16
         */
        // ========================================================
        public bool IsBusy()
        {
            // True from Open until the close effect finishes; false before the first Open because
            // the field starts false.
            return m_bBusy;
        }
    }
}
