// ====================================================================
//  PracePanel.cs
// ====================================================================

using Valrabex.Common;
using Torrario;
using UnityEngine;
using Common = Torrario.Common;

namespace Valrabex
{
    //========================================================
    /*! @brief
     *  @date	2023/02/14 21:52:48
    */
    // ========================================================
    public class PracePanel : Torrario.Common.TorrarioGameObject
    {
        //========================================================
        /*! @brief
         *  @date	2023/02/14 22:04:51
        */
        // ========================================================
        private bool m_bHit = false;

        private float m_Alpha;

        /// <summary>
        /// The label text is read once, in Start; changing it later does not update the label.
        /// </summary>
        private string m_Name = string.Empty;


        //========================================================
        /*! @brief	    初期化
         *  @date	    2023/02/14 21:53:00
        */
        // ========================================================
        void Start()
        {
            // Both fields are reset in Start, so values stored in them before Start are
            // overwritten.
            m_bHit = false;
            m_Alpha = 1.0f;

            // A centred TextMeshPro text created as a child of this object, so it follows the
            // panel.
            var text = Torrario.Common.DrawText.CreateTMP( this.gameObject, Torrario.Common.DrawText.eALIGN.CENTER );
            text.SetFontSize( 14 );
            // Shows whatever SetName stored before Start. Unity calls Start before the component's
            // first Update, so a SetName call made right after AddComponent in the same frame is
            // still picked up.
            text.SetText( m_Name );
            // Opaque white; the arguments are alpha first.
            text.SetColorARGB( 1.0f, 1.0f, 1.0f, 1.0f );
            // The label sits 0.1 above the object's origin and 0.1 toward negative z from it.
            text.SetPositionXYZ( 0.0f, 0.1f, -0.1f );
        }


        //========================================================
        /*! @brief	    初期化起動
         *  @date	    2023/02/14 21:53:06
        */
        // ========================================================
        void Awake()
        {
        }


        //========================================================
        /*! @brief	    更新処理
         *  @date	    2023/02/14 21:53:13
        */
        // ========================================================
        void Update()
        {
        }


        //========================================================
        /*! @brief	    物理演算処理
         *  @date	    2023/02/14 21:53:19
        */
        // ========================================================
        void FixedUpdate()
        {
        }


        //========================================================
        /*! @brief	    Coliderの衝突判定
         *  @date	    2023/02/14 21:53:24
        */
        // ========================================================
        void OnCollisionEnter2D(Collision2D coll)
        {
        }

        //========================================================
        /*! @brief	    Colider衝突時
         *  @date	    2023/02/14 21:53:38
        */
        // ========================================================
        void OnCollisionStay2D(Collision2D coll)
        {
        }

        //========================================================
        /*! @brief	    Coliderの衝突判定終了時
         *  @date	    2023/02/14 21:53:46
        */
        // ========================================================
        void OnCollisionExit2D(Collision2D coll)
        {
        }

        //========================================================
        /*! @brief	    Triggerの衝突判定開始時
         *  @date	    2023/02/14 21:53:55
        */
        // ========================================================
        void OnTriggerEnter2D(Collider2D coll)
        {
        }

        //========================================================
        /*! @brief	    Trigger判定中
         *  @date	    2023/02/14 21:54:07
        */
        // ========================================================
        void OnTriggerStay2D(Collider2D coll)
        {
        }

        //========================================================
        /*! @brief	    Trigger判定終了時
         *  @date	    2023/02/14 21:54:16
        */
        // ========================================================
        void OnTriggerExit2D(Collider2D coll)
        {
        }

        //========================================================
        /*! @brief	名前をセットする
        */
        // ========================================================
        public void SetName(string name)
        {
            // Only stores the name; the text is built in Start, so call this before Start runs or
            // the label keeps its earlier text.
            m_Name = name;
        }
    }
}
