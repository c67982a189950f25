// ====================================================================
//  StatusMessage.cs
// ====================================================================

using Common = Torrario.Common;
using UnityEngine;

namespace Valrabex
{
    //========================================================
    /*! @brief	    StatusMessage
     *  @date	    2020/09/21 22:50:56
     */
    // ========================================================
    public static class StatusMessage
    {
        //========================================================
        /*! @brief	    マクロ
         *  @date	    2020/09/21 22:39:08
         */
        // ========================================================
        public enum eTYPE
        {
            /// <summary>
            /// Each value's number indexes m_Obj and m_SprName in Task, so the order must match: 0
            /// is newarea, 1 newfriend, 2 errorTXT_ap and 3 errorTXT_coin.
            /// </summary>
            NEW_AREA,
            NEW_FRIEND,
            NO_AP,
            /// <summary>
            /// The four values match the two arrays of length 4 and the loop bound in Exit; adding
            /// a value means growing all three.
            /// </summary>
            NO_COIN,
        }


        //========================================================
        /*! @brief	    変数
         *  @date	    2020/09/21 22:39:09
         */
        // ========================================================
        //=============================
        /*! @brief	ボディ
         */
        //=============================
        private static bool m_bBusy;


        //=============================
        /*! @brief	リクエスト
         */
        //=============================
        private static uint m_Req;


        //=============================
        /*! @brief	種類
         */
        //=============================
        private static eTYPE m_Type;


        //========================================================
        /*! @brief	    初期化
         *  @date	    2020/09/21 22:39:10
         */
        // ========================================================
        private static void Init()
        {
            // Private, yet Task can call it because a nested class may use its outer class's
            // private members. Task.Init calls it, so each new task starts with no pending
            // request.
            m_bBusy = false;
            m_Req = 0;
        }


        //========================================================
        /*! @brief	    ビジー
         *  @date	    2020/09/21 22:39:12
         */
        // ========================================================
        public static bool IsBusy()
        {
            // True from Req until the task's display timer runs out.
            return m_bBusy;
        }


        //========================================================
        /*! @brief	    リクエスト
         *  @date	    2020/09/21 22:39:14
         */
        // ========================================================
        public static void Req(eTYPE type)
        {
            // Busy is set at the request, before the task has shown anything.
            m_bBusy = true;
            // m_Req acts as a flag: Req sets it to 1 and Main clears it when it shows the message.
            // Two Req calls before the next Main show only the second type.
            m_Req = 1;
            m_Type = type;
        }


        //========================================================
        /*! @brief	    Taskクラス
         *  @date	    2020/09/21 22:41:48
         */
        // ========================================================
        public sealed class Task : Torrario.Common.ITorrarioTask
        {
            //=============================
            /*! @brief	ウエイト
             */
            //=============================
            private float m_Wait;


            //=============================
            /*! @brief	オブジェクト
             */
            //=============================
            private GameObject[] m_Obj = new GameObject[ 4 ];


            //=============================
            /*! @brief	スプライト
             */
            //=============================
            private string[] m_SprName = new string[ 4 ];


            //========================================================
            /*! @brief	    初期化
             *  @date	    2020/09/21 22:52:08
             */
            // ========================================================
            public void Init(Torrario.Common.ITorrarioTaskControl con)
            {
                //初期化
                StatusMessage.Init();

                // Slot i must hold the sprite for eTYPE value i.
                m_SprName[ 0 ] = "newarea";
                m_SprName[ 1 ] = "newfriend";
                m_SprName[ 2 ] = "errorTXT_ap";
                m_SprName[ 3 ] = "errorTXT_coin";

                int i = 0;
                // i follows the foreach position, so m_Obj[i] matches m_SprName[i].
                foreach ( var name in m_SprName ) {
                    //ゲームオブジェクト生成
                    var prefab = ResourceManager.GetObject( name );
                    // One instance per message is created up front; showing a message then only
                    // toggles SetActive.
                    m_Obj[ i ] = GameObject.Instantiate( prefab );

                    //座標設定
                    Vector3 position = new Vector3( 0.0f, 0.0f, -9.0f );
                    // The world position is the origin at z -9; the instances are given no parent.
                    m_Obj[ i ].transform.position = position;

                    //非表示
                    m_Obj[ i ].SetActive( false );

                    i++;
                }

                // The timer starts at 0, so with no request Main lands in the expiry branch at
                // once.
                m_Wait = 0;
            }


            //========================================================
            /*! @brief	    フレーム実行（メイン）
             *  @date	    2020/09/21 22:52:10
             */
            // ========================================================
            public void Main(Torrario.Common.ITorrarioTaskControl con)
            {
                //リクエストがある場合
                if ( StatusMessage.m_Req > 0 ) {
                    // Each new request restarts the full wait, even if a message is already
                    // showing.
                    m_Wait = 72.0f;      //１秒間表示
                    // A notice of a different type that is still showing is hidden first, so only
                    // the latest type is shown and hidden when the timer ends.
                    foreach ( var obj in m_Obj ) obj.SetActive( false );
                    // Example: Req(eTYPE.NO_COIN) sets m_Type to 3, so m_Obj[3], built from
                    // "errorTXT_coin", is shown.
                    m_Obj[ (int)StatusMessage.m_Type ].SetActive( true );
                    // The request is consumed; later frames count the timer down.
                    StatusMessage.m_Req = 0;
                } else {
                    //ウエイトから減らす
                    m_Wait -= Torrario.Common.TorrarioSystem.FrameT( 1.0f );
                    // The timer drops by FrameT(1.0f) each frame; once it is at or below 0 it
                    // stays clamped at 0.
                    if ( m_Wait <= 0.0f ) {
                        m_Wait = 0.0f;
                        // This branch repeats on every idle frame: busy stays false and the
                        // current type's object stays hidden. Before any request m_Type holds its
                        // default, NEW_AREA, so slot 0 is the one hidden.
                        StatusMessage.m_bBusy = false;
                        m_Obj[ (int)StatusMessage.m_Type ].SetActive( false );

                    }
                }
            }


            //========================================================
            /*! @brief	    終了
             *  @date	    2020/09/21 22:52:10
             */
            // ========================================================
            public void Exit(Torrario.Common.ITorrarioTaskControl con)
            {
                for ( int i = 0; i < 4; i++ ) {
                    // Destroys the four message instances created in Init.
                    GameObject.Destroy( m_Obj[ i ].gameObject );
                }
            }
        }
    }
}
