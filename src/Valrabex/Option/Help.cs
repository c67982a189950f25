/*
 * Runs the help tutorial as a chain of image panels. Open switches to OPEN, where Update raises
 * m_t each frame by TorrarioSystem.FrameT(1.05f). When m_t reaches 1, the first image panel is
 * requested and the object waits in UPDATE. Each ImagePanelRequest callback requests the next
 * image, from "tutorial_2" through "tutorial_5", and the last callback sets CLOSE. CLOSE lowers
 * m_t back to 0 and returns to DEFAULT, and Busy stays true until then.
 */
using Torrario;
using UnityEngine;
using Common = Torrario.Common;

namespace Valrabex.Option
{
    //========================================================
    /*! @brief	HelpClass
     *  @date   2011/07/20 20:32:00
     */
    // ========================================================
    public sealed class Help : Torrario.Common.TorrarioGameObject
    {
        //========================================================
        /*! @brief	シーケンス
         *  @date   2011/07/20 20:34:57
         */
        // ========================================================
        private enum eSEQ
        {
            DEFAULT,            //!< デフォルト
            OPEN,               //!< オープン
            /// <summary>
            /// UPDATE does nothing by itself; the image panel callbacks move the state on.
            /// </summary>
            UPDATE,             //!< 処理中
            CLOSE,              //!< 閉じる
        }


        //========================================================
        /*! @brief	シーケンス
         *  @date   2011/07/20 20:35:45
         */
        // ========================================================
        private eSEQ m_Seq;


        //========================================================
        /*! @brief	フェード
         *  @date   2011/07/24 14:55:39
         */
        // ========================================================
        float m_t;


        //========================================================
        /*! @brief	消去処理
         *  @date   2022/12/09(金) 18:15:38
         */
        // ========================================================
        private void OnDestroy()
        {
            return;
        }


        //========================================================
        /*! @brief	明るさ、表示の有無を設定する
         *  @date   2011/04/28 3:43:23
         */
        // ========================================================
        private void SetTrans()
        {
        }


        //========================================================
        /*! @brief	初期化
         *  @date   2011/07/21 15:07:57
         */
        // ========================================================
        public void Init()
        {
            //座標、拡大率
            SetPositionXYZ( 0.0f, 0.0f, -0.01f );
            SetScaleXYZ( 1.0f, 1.0f, 1.0f );

            // m_t is the fade amount, held between 0 and 1 by the clamps in Update.
            m_t = 0.0f;
            SetTrans();

            // Busy is false after Init and stays false until Open is called.
            m_Seq = eSEQ.DEFAULT;

            return;
        }

        /// <summary>
        /// Each PanelN_Disp method requests one image and requests the next from its callback, so
        /// only one image panel is asked for at a time. The callback's bool is ignored.
        /// </summary>
        private void Panel2_Disp()
        {
            Valrabex.Event.Trigger.ImagePanelRequest("tutorial_2", new System.Action<bool>((bool isTriggerd) =>
            {
                // The next image is requested only when this one reports back.
                Panel3_Disp();
            }));
        }

        private void Panel3_Disp()
        {
            Valrabex.Event.Trigger.ImagePanelRequest("tutorial_3", new System.Action<bool>((bool isTriggerd) =>
            {
                Panel4_Disp();
            }));
        }

        private void Panel4_Disp()
        {
            Valrabex.Event.Trigger.ImagePanelRequest("tutorial_4", new System.Action<bool>((bool isTriggerd) =>
            {
                Panel5_Disp();
            }));
        }

        private void Panel5_Disp()
        {
            Valrabex.Event.Trigger.ImagePanelRequest("tutorial_5", new System.Action<bool>((bool isTriggerd) =>
            {
                // The last image is done. This only changes the state; Update runs the fade-out on
                // later frames.
                m_Seq = eSEQ.CLOSE;
            }));
        }


        //========================================================
        /*! @brief	メイン処理
         *  @date   2011/07/20 20:36:29
         */
        // ========================================================
        private void Update()
        {
            switch ( m_Seq ) {
            case eSEQ.OPEN:
                // Example: m_t at 0.98 plus a step of 0.05 gives 1.03, which is clamped to 1.0,
                // and the chain starts in that same frame.
                m_t += Torrario.Common.TorrarioSystem.FrameT( 1.05f );
                if ( m_t >= 1.0f ) {
                    m_t = 1.0f;
                    // The chain starts once per Open, because the state leaves OPEN in the same
                    // step.
                    Panel2_Disp();
                    m_Seq = eSEQ.UPDATE;
                }

                SetTrans();
                break;
            case eSEQ.UPDATE:
                break;
            case eSEQ.CLOSE:
                // The fade-out mirrors the fade-in at the same rate; reaching 0 ends in DEFAULT,
                // which makes Busy false.
                m_t -= Torrario.Common.TorrarioSystem.FrameT( 1.05f );
                if ( m_t <= 0.0f ) {
                    m_t = 0.0f;
                    m_Seq = eSEQ.DEFAULT;
                }

                SetTrans();

                break;
            default:
                break;
            }

            return;
        }


        //========================================================
        /*! @brief	表示開始
         *  @date   2013/05/07 17:21:09
         */
        // ========================================================
        public void Open()
        {
            // The fade starts from whatever m_t holds; after Init it is 0.
            m_Seq = eSEQ.OPEN;
        }


        //========================================================
        /*! @brief	非表示開始
         *  @date   2013/05/07 17:46:09
         */
        // ========================================================
        public void Close()
        {
            // Starts the fade-out from the current m_t without waiting for the image chain.
            m_Seq = eSEQ.CLOSE;
        }


        //========================================================
        /*! @brief	ビジー
         *  @date   2013/05/07 17:46:21
         */
        // ========================================================
        public bool Busy()
        {
            // Any state other than DEFAULT counts as busy, including OPEN before the first image
            // is requested.
            if ( m_Seq != eSEQ.DEFAULT ) {
                return true;
            }

            return false;
        }
    }
}
