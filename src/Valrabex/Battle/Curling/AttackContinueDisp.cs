/*
 * Keeps a static pool of two banner displays and animates each one through a small state machine
 * in Update. Slot 0 shows "attack_next" and slot 1 shows "attack_end". The static Init must run
 * first, because it creates both objects and passes the slot number to the instance Init as the
 * texture choice. The static Open, Close and IsBusy then index the pool by that same number, so
 * only 0 and 1 are valid. Open shows the sprite, runs m_ScaleT up to 1, holds and then hides it;
 * Close hides it after a longer delay.
 */
using UnityEngine;
using Torrario.Common;
using Valrabex.Common;

namespace Valrabex.Battle.Curling
{
    public sealed class AttackContinueDisp : TorrarioGameObject
    {
        private const int MAX_NUM = 2;

        private eSEQ m_Seq;

        private float m_Wait;
        /// <summary>
        /// True from Open or Close until CLOSE finishes and hides the sprite. IsBusy reports this
        /// flag.
        /// </summary>
        private bool m_bBusy;
        private float m_ScaleT;
        private float m_MoveT;

        private Vector3 m_BasePos;
        private Vector3 m_Pos;
        private Vector3 m_FromPos;
        private Vector3 m_ToPos;

        float m_OpenXMove;

        private Vector3 m_Scale;
        private Vector3 m_ScaleSave;

        private float m_VecX;

        private float m_XRot;

        private float m_ScaleT2;

        private GameObject m_rSP;

        /// <summary>
        /// Filled by the static Init and indexed by the type 0 or 1.
        /// </summary>
        private static AttackContinueDisp[] m_AttackContinueDisp = new AttackContinueDisp[MAX_NUM];

        public AttackContinueDisp() { }

        public void Init( int type )
        {
            m_bBusy = false;

            GameObject obj;
            string texName = "attack_next";
            // Any type other than 1 gets the "attack_next" texture.
            if( type == 1 )
            {
                texName = "attack_end";
            }
            obj = ResourceManager.GetObject( texName );
            m_rSP = Instantiate( obj );
            m_rSP.transform.SetParent(this.transform);
            // The sprite stays hidden until OPEN_INIT activates it.
            m_rSP.SetActive( false );

            m_BasePos = new Vector3( 0.0f, 0.0f, 0.0f );
            m_Pos = new Vector3( 0.0f, 0.0f, 0.0f );

            m_rSP.transform.localPosition = m_BasePos;

            m_Scale = new Vector3( 1.0f, 1.0f, 1.0f );

            m_Seq = eSEQ.DEFAULT;
        }

        public void Open()
        {
            m_Seq = eSEQ.OPEN_INIT;
            m_bBusy = true;
        }

        public void Close()
        {
            m_FromPos.x = m_Pos.x;
            m_FromPos.y = m_Pos.y;

            m_ScaleSave.x = m_Scale.x;
            m_ScaleSave.y = m_Scale.y;
            m_ScaleSave.z = m_Scale.z;

            // Close sets a 70-unit wait and restarts m_ScaleT at 0, so CLOSE first waits and then
            // runs m_ScaleT back up to 1 before hiding the sprite.
            m_Wait = 70.0f;

            m_ScaleT = 0.0f;
            m_Seq = eSEQ.CLOSE;
            m_bBusy = true;
        }

        public bool IsDispBusy()
        {
            return( m_bBusy );
        }

        void Start() { }
        void Awake() { }
        void Update()
        {
            switch (m_Seq)
            {
            case eSEQ.OPEN_INIT:
                m_Wait = 50;
                m_rSP.SetActive( true );
                m_ScaleT = 0.0f;
                m_Scale.y = 0.0f;
                m_OpenXMove = -0.4f;
                m_Seq = eSEQ.OPEN;
                break;
            case eSEQ.OPEN:
                m_ScaleT += TorrarioSystem.FrameT( 0.05f );
                if( m_ScaleT >= 1.0f )
                {
                    m_ScaleT = 1.0f;

                    // The hold drops by a flat 1 on each Update, unlike the FrameT-based steps
                    // elsewhere, so these 50 units count calls.
                    m_Wait -= 1;
                    if( m_Wait <= 0 )
                    {
                        // CLOSE entered from here finds m_Wait at or below 0 and m_ScaleT already
                        // at 1, so it skips its wait and hides the sprite on its next Update.
                        m_Seq = eSEQ.CLOSE;
                        break;
                    }
                }
                m_OpenXMove += TorrarioSystem.FrameT( 0.005f );
                break;
            case eSEQ.CLOSE:
                // Only a wait set by Close is positive here. Once the countdown goes below 0, it
                // is pinned at 0, and later Updates go straight to the m_ScaleT ramp.
                if( m_Wait > 0 )
                {
                    m_Wait -= TorrarioSystem.FrameT( 1.0f );
                    if( m_Wait >= 0 )
                    {
                        break;
                    }
                    m_Wait = 0;
                }
                m_ScaleT += TorrarioSystem.FrameT( 0.05f );
                if( m_ScaleT >= 1.0f )
                {
                    m_ScaleT = 1.0f;
                    m_rSP.SetActive( false );
                    m_bBusy = false;

                    m_Seq = eSEQ.DEFAULT;
                }
                break;
            }
        }

        public static void Init()
        {
            for( int i = 0; i < MAX_NUM; i++ )
            {
                var gobject = new GameObject("AttckContinueDisp");
                var disp = gobject.AddComponent<AttackContinueDisp>();
                Vector3 pos = new Vector3( 0, 0, DispPriority.RESULT );
                disp.transform.position = pos;
                disp.Init( i );

                m_AttackContinueDisp[i] = disp;
            }
        }

        public static void Release()
        {
            for( int i = 0; i < MAX_NUM; i++ )
            {
                Destroy( m_AttackContinueDisp[i].gameObject );
            }
        }

        public static void Open( int type )
        {
            // type must be 0 or 1, because it indexes the two-slot pool directly.
            m_AttackContinueDisp[type].Open();
        }

        public static void Close( int type )
        {
            m_AttackContinueDisp[type].Close();
        }

        public static bool IsBusy()
        {
            bool ret = false;
            for( int i = 0; i < MAX_NUM; i++ )
            {
                // There is no early exit: every slot is checked, and any busy slot makes the
                // result true.
                if( m_AttackContinueDisp[i].IsDispBusy() == true )
                {
                    ret = true;
                }
            }
            return ret;
        }

        private enum eSEQ
        {
            DEFAULT,
            OPEN_INIT,
            OPEN,
            MOVE,
            CLOSE,
        }
    }
}
