/*
 * Runs as a task that brings in three splash panels, holds them, and then sends them out when
 * asked. Each Main call first updates all panels and then steps through the PANEL_IN, WAIT and
 * PANEL_OUT states. PANEL_IN waits until no panel is busy and then reports the screen as closed.
 * WAIT needs two things before it moves on: its 120-unit countdown must have finished, and
 * ScreenOpenReq must have been called. PANEL_OUT waits for the panels to go idle again and then
 * destroys the task, whose Exit releases the panels.
 */
using Torrario.Common;
using Valrabex.Common;

namespace Valrabex
{
    public sealed class BattleSplashScreen : ITorrarioTask
    {
        private eSEQ m_Seq;
        private bool m_IsScreenClosed;
        private bool m_ScreenOpenReq;
        private float m_Wait;

        private Valrabex.GameData.FriendData m_FriendData;
        private SplashPanel[] m_SpPanelArray = new SplashPanel[MAX_PALLEL_GROUP];

        const uint MAX_PALLEL_GROUP = 3;

        public BattleSplashScreen( Valrabex.GameData.FriendData friendData )
        {
            m_FriendData = friendData;
        }


        public void Init(ITorrarioTaskControl con)
        {
            // Panels sit at y 3.41, 0 and −3.41. The middle panel gets −1 where the two outer
            // panels get 1, and the last arguments (0, 8 and 16) differ for each panel.
            m_SpPanelArray[0] = new SplashPanel( m_FriendData, "bt1", 0.0f, 3.41f, 1.0f, 0);
            m_SpPanelArray[1] = new SplashPanel( m_FriendData, "bt2", 0.0f, 0.0f, -1.0f, 8 );
            m_SpPanelArray[2] = new SplashPanel( m_FriendData, "bt3", 0.0f, -3.41f, 1.0f, 16 );

            m_Wait = 2 * 60f;
            m_IsScreenClosed = false;
            m_ScreenOpenReq = false;
            m_Seq = eSEQ.PANEL_IN;
        }

        public void Main(ITorrarioTaskControl con)
        {
            foreach ( var sp in m_SpPanelArray)
            {
                sp.Update();
            }

            switch (m_Seq)
            {
            case eSEQ.PANEL_IN:
                bool isBusy = false;
                foreach ( var sp in m_SpPanelArray)
                {
                   if(sp.IsBusy() )
                   {
                        isBusy = true;
                   }
                }

                if(isBusy)
                {
                    break;
                }
                
                // Set once every panel is idle; nothing clears it afterwards.
                m_IsScreenClosed = true;
                m_Seq = eSEQ.WAIT;
                break;
            case eSEQ.WAIT:
                // The countdown is clamped to exactly 0, which is what lets the else branch run.
                // The open check therefore happens on the Main call after the countdown ends.
                if( m_Wait != 0 )
                {
                    m_Wait -= Torrario.Common.TorrarioSystem.FrameT( 1.0f );
                    if( m_Wait <= 0 )
                    {
                        m_Wait = 0;
                    }                    
                }
                else
                {
                    // The request is latched, so a ScreenOpenReq made during the countdown takes
                    // effect once the countdown ends.
                    if( m_ScreenOpenReq == false )
                    {
                        break;
                    }
                    else
                    {
                        foreach ( var sp in m_SpPanelArray)
                        {
                            sp.Open();
                        }
                        m_Seq = eSEQ.PANEL_OUT;
                    }
                }
                break;
            case eSEQ.PANEL_OUT:
                // This is the isBusy declared in PANEL_IN. Switch sections share one scope, so it
                // is reassigned here rather than declared again.
                isBusy = false;
                foreach ( var sp in m_SpPanelArray)
                {
                   if(sp.IsBusy() )
                   {
                        isBusy = true;
                   }
                }

                if(isBusy)
                {
                    break;
                }
                
                con.Destroy();
                break;
            }
        }


        public bool IsScreenClosed()
        {
            return m_IsScreenClosed;
        }

        public void ScreenOpenReq()
        {
            m_ScreenOpenReq = true;
        }

        public void Exit(ITorrarioTaskControl con)
        {
            foreach ( var sp in m_SpPanelArray)
            {
                sp.Release();
            }            
        }

        private enum eSEQ
        {
            PANEL_IN,
            WAIT,
            PANEL_OUT,
        }
    }
}
