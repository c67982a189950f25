/*
 * Runs as a task that shows the win or lose result for a fixed time and then ends itself. Init
 * stops the music and uses Status.IsWin to pick either "res_w" or "res_l" together with the
 * matching jingle. It then parks the result object, hidden, at z −5. The first Main call shows it
 * and, on a win, adds a speech balloon from the friend data. Main then counts down before hiding
 * the object and destroying the task. Exit destroys the result object.
 */
using UnityEngine;
using Torrario.Common;

namespace Valrabex.Battle.Curling
{
    public sealed class BattleEnd : ITorrarioTask
    {
        private eSEQ m_Seq;
        private float m_Wait;
        private GameObject m_WLObj;
        private GameObject m_BalloonParentObj;
        
        private Valrabex.GameData.FriendData m_FriendData;
        
        public BattleEnd( GameObject parrentObj, Valrabex.GameData.FriendData friendData )
        {
            m_BalloonParentObj = parrentObj;
            m_FriendData = friendData;
        }

        public void Init(ITorrarioTaskControl con)
        {
			Valrabex.Common.Sound.STOP_MU();
			
            GameObject obj;
            if (Status.IsWin())
            {
                obj = ResourceManager.GetObject("res_w");
                m_WLObj = UnityEngine.Object.Instantiate(obj);
				
				Valrabex.Common.Sound.MU_YOU_WIN();
            }
            else
            {
                obj = ResourceManager.GetObject("res_l");
                m_WLObj = UnityEngine.Object.Instantiate(obj);
				
				Valrabex.Common.Sound.MU_YOU_LOSE();
            }
            m_WLObj.SetActive( false );
            Vector3 pos = new Vector3(0, 0, -5f );
            m_WLObj.transform.position = pos;

            m_Seq = eSEQ.INIT;
        }
        
        public void Exit(ITorrarioTaskControl con)
        {
            UnityEngine.Object.Destroy( m_WLObj );
        }
        
        /// <summary>
        /// Creates a new CvBalloon with the given text, the friend's balloon type and
        /// m_BalloonParentObj as its parent. No reference to it is kept here, so Exit does not
        /// destroy it.
        /// </summary>
        private void BalloonReq( string n )
        {
            var gobject = new GameObject("CvBalloon");
            var balloon = gobject.AddComponent<CvBalloon>();
            balloon.SetText( n );
            balloon.SetType( m_FriendData.GetFukidasiType() );
            balloon.SetParent( m_BalloonParentObj );
        }
        
        public void Main(ITorrarioTaskControl con)
        {
            switch( m_Seq )
            {
                case eSEQ.INIT:
                    m_Wait = 0f;
                    m_WLObj.SetActive( true );
                    if (Status.IsWin())
                    {
                        // Only a win gets a balloon, and it uses message 5 from the friend data.
                        BalloonReq( m_FriendData.GetMessage( 5u ) );
                    }
                    
                    // 120 units of FrameT time. The countdown is not clamped, because the task
                    // ends as soon as it reaches 0 or below.
                    m_Wait = 60f * 2;
                    m_Seq = eSEQ.RESULT_SPLASH;
                    break;
                case eSEQ.RESULT_SPLASH:
                    m_Wait -= TorrarioSystem.FrameT( 1 );
                    if( m_Wait > 0 )
                    {
                        break;
                    }
                    m_WLObj.SetActive( false );
                    con.Destroy();
                    break;
            }
        }
        
        private enum eSEQ
        {
            INIT,
            RESULT_SPLASH,
        };                
    }
}
