/*
 * Shows the credits panel. Init builds a panel from prefabs with a credit text image and a close
 * button, under one WEffBoyon open/close effect, and leaves it hidden at scale 0. Open marks the
 * panel busy and starts the effect. Update waits for the effect to finish, then polls the close
 * button. After Close it waits for the effect again, clears busy and returns to DEFAULT. The owner
 * polls Busy to learn when the panel has fully closed.
 */
using Torrario;
using UnityEngine;
using Common = Torrario.Common;

namespace Valrabex.Option
{
    //========================================================
    /*! @brief	CreditClass
     *  @date   2022/09/29(TH) 10:42:46
     */
    // ========================================================
    public sealed class CreditPanel : Torrario.Common.TorrarioGameObject
    {
        //========================================================
        /*! @brief	シーケンス
    　　 *  @date   2022/09/29(TH) 10:43:07
     　　*/
        // ========================================================
        private enum eSEQ
        {
            /// <summary>
            /// DEFAULT is idle both before Open and after a finished close, so the panel can be
            /// opened again.
            /// </summary>
            DEFAULT,
            OPEN,
            UPDATE,
            CLOSE,
        }


        //========================================================
        /*! @brief	オブジェクト
        　　*  @date   2022/09/29(TH) 10:43:30
        　　*/
        // ========================================================
        private GameObject m_PanelObj;

        /// <summary>
        /// Close button, touchable from Init onward; the back key also counts as a press.
        /// </summary>
        private TorrarioTouchButton m_BtBack;


        //========================================================
        /*! @brief	コンポーネント
        　　*  @date   2023/09/23(土) 10:13:56
        　　*/
        // ========================================================
        private Common.Effect.WEffBoyon m_PanelOpen;


        //========================================================
        /*! @brief	シーケンス
    　　 *  @date   2022/09/29(TH) 10:43:54
     　　*/
        // ========================================================
        private eSEQ m_Seq;


        //========================================================
        /*! @brief	ボディ
        　　*  @date   2023/09/23(土) 10:14:07
        　　*/
        // ========================================================
        private bool m_bBusy;


        //========================================================
        /*! @brief	消去処理
    　　 *  @date   2022/12/09(金) 18:16:07
     　　*/
        // ========================================================
        private void OnDestroy()
        {
            // The panel instance is destroyed explicitly when this component goes away.
            GameObject.Destroy(m_PanelObj);
        }


        //========================================================
        /*! @brief	初期化
        　　*  @date   2022/09/29(TH) 10:44:07
        　　*/
        // ========================================================
        public void Init()
        {
            //パネル
            var obj = ResourceManager.GetObject("mov_panel");
            // The panel is parented under this object, and the credit text and button are placed
            // under the panel.
            m_PanelObj = GameObject.Instantiate<GameObject>(obj);
            m_PanelObj.transform.SetParent(this.transform);

            var comp = m_PanelObj.AddComponent<Torrario.Common.TorrarioGameObject>();
            m_PanelObj.transform.SetParent(this.transform);

            // Scale 0 hides the panel until Open starts the effect.
            comp.SetScale(0.0f);
            m_PanelOpen = Common.Effect.WEffBoyon.Add(comp);

            //座標、拡大率
            SetPositionXYZ(0.0f, 0.0f, -0.01f);
            // Resets this object to unit scale; the open effect is attached to the panel child,
            // not to this object.
            SetScaleXYZ(1.0f, 1.0f, 1.0f);

            //クレジット
            obj = ResourceManager.GetObject("menu_CreditTxt");
            var textObj = GameObject.Instantiate<GameObject>(obj);
            textObj.transform.SetParent(m_PanelObj.gameObject.transform);
            // The text sits at the panel centre, 0.01 toward negative z from it.
            textObj.transform.localPosition = new Vector3(0.0f, 0.0f, -0.01f);

            //　閉じるボタン
            obj = ResourceManager.GetObject("botton_close");
            var btObj = GameObject.Instantiate<GameObject>(obj);
            m_BtBack = btObj.GetComponent<TorrarioTouchButton>();
            m_BtBack.SetParent(m_PanelObj.gameObject);
            // The button sits 2.5 below the panel centre.
            m_BtBack.SetPositionXYZ(0.0f, -2.5f, -0.01f);
            m_BtBack.touchEnable = true;
            m_BtBack.backKeyEnable = true;

            // Update does nothing in DEFAULT, so nothing happens until Open.
            m_Seq = eSEQ.DEFAULT;

            return;
        }


        //========================================================
        /*! @brief	メイン処理
        　　*  @date   2022/09/29(TH) 10:44:25
        　　*/
        // ========================================================
        private void Update()
        {
            // OPEN and CLOSE wait for the effect; UPDATE polls the button.
            switch (m_Seq) {
            case eSEQ.OPEN:
                //開いているか
                if ( m_PanelOpen.Busy() ) {
                    break;
                }
                // The effect has finished opening; only from now on is the button polled.
                m_Seq = eSEQ.UPDATE;
                break;
            case eSEQ.UPDATE:
                if ( m_BtBack.IsButtonUp() ) {
                    Common.Sound.SE_CANCEL();
                    // The button closes the panel through the same path as an outside Close call.
                    Close();
                }
                break;
            case eSEQ.CLOSE:
                //閉じているか
                if ( m_PanelOpen.Busy() ) {
                    break;
                }
                // Busy clears only after the close effect is done; from then on the owner may
                // destroy the panel.
                m_bBusy = false;
                m_Seq   = eSEQ.DEFAULT;
                break;
            default:
                break;
            }

            return;
        }


        //========================================================
        /*! @brief	オープン
        　　*  @date   2022/09/29(TH) 10:45:27
        　　*/
        // ========================================================
        public void Open()
        {
            // Busy is set before the effect starts, so a caller checking right after Open sees
            // true.
            m_bBusy = true;
            m_PanelOpen.Open();
            m_Seq = eSEQ.OPEN;

            return;
        }


        //========================================================
        /*! @brief	クローズ
    　　 *  @date   2022/12/03(土) 19:31:20
     　　*/
        // ========================================================
        public void Close()
        {
            // Can be called from outside; m_bBusy stays true until Update finds the effect idle in
            // CLOSE.
            m_PanelOpen.Close();
            m_Seq = eSEQ.CLOSE;

            return;
        }


        //========================================================
        /*! @brief	ビジー
        　　*  @date   2022/09/29(TH) 10:45:39
        　　*/
        // ========================================================
        public bool Busy()
        {
            // True from Open until a close has finished; false before the first Open because the
            // field starts false.
            return m_bBusy;
        }
    }
}
