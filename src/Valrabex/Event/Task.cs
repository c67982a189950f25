/*
 * Dispatches event requests queued through Controller, one at a time, for as long as the task
 * runs. Main pops a request, starts a child task chosen by its type string, and disables touches
 * below EVENT_MENU priority under the key "event" while it runs. When the child is gone, or an
 * image panel reports its tap, Main calls the request's callback with m_IsTriggerd and clears the
 * touch block. It then returns to INIT, which spends one call before the next pop. m_Req and
 * m_Task carry the current request and child across calls.
 */
using Valrabex.GameData;
using UnityEngine;

namespace Valrabex.Event
{
    public sealed class Task : Torrario.Common.ITorrarioTask
    {
        Torrario.Common.ITorrarioTask m_Task;
        ImagePanelTask m_ImgTask;
        Controller.ReqQue m_Req;
        bool m_IsTriggerd;

        public Task()
        { }

        public void Init(Torrario.Common.ITorrarioTaskControl con)
        {
            // Sets up the request queue before Main starts popping from it.
            Valrabex.Event.Controller.Init();
        }

        enum eSEQ
        {
            INIT,
            MAIN,
            TASK_WAIT,
            IMAGE_PANEL_WAIT,
        }

        eSEQ m_Seq = eSEQ.INIT;

        public void Main(Torrario.Common.ITorrarioTaskControl con)
        {
            switch (m_Seq)
            {
                case eSEQ.INIT:
                    {
                        m_Seq = eSEQ.MAIN;
                    }
                    break;
                case eSEQ.MAIN:
                    {
                        // Cleared on each call, so an "end" request carries no child over from a
                        // previous request.
                        m_Task = null;
                        m_Req = Valrabex.Event.Controller.PopRequest();
                        if (m_Req != null)
                        {
                            // "end" requests report false; every other type reports true once its
                            // task finishes.
                            m_IsTriggerd = false;
                            string type = m_Req.m_Type;
                            // An "end" request starts no child and goes straight to TASK_WAIT,
                            // which passes false to the callback.
                            if (type.Equals("end"))
                            {
                                m_Seq = eSEQ.TASK_WAIT;
                                break;
                            }
                            else
                            {
                                m_IsTriggerd = true;
                                // Touches below EVENT_MENU, the priority the panel buttons use,
                                // stay disabled until TouchDisablePriorityClear in the wait
                                // states.
                                Torrario.TorrarioTouchControll.TouchDisableLessPriority("event", Valrabex.Common.TouchPriority.EVENT_MENU);
                                if (type.Equals("final"))
                                {
                                    m_Task = new OpenFinalStageTask();
                                }
                                else if (type.Equals("imgpanel"))
                                {
                                    // The image panel takes the request's sParam1 as its prefab
                                    // name with language checking on; it is tracked separately
                                    // because completion is judged by IsClose.
                                    m_ImgTask = new ImagePanelTask(m_Req.m_QueParam.sParam1, true);
                                    con.AddChildTask(m_ImgTask );
                                    m_Seq = eSEQ.IMAGE_PANEL_WAIT;
                                    break;
                                }
                                else if (type.Equals("class_up") || type.Equals("class_up2"))
                                {
                                    int id = m_Req.m_QueParam.iParam1;
                                    m_Task = new PanelTask(type, id);
                                }
                                else
                                {
                                    EventHeartmanData heartmanData = EventData.GetEventHeartman(type);
                                    // Events whose default entry has m_Cond 100 get a
                                    // FriendMaxTask; all others get a PanelTask using iParam1 as
                                    // the entry id.
                                    if (heartmanData.GetEventData().m_Cond == 100)
                                    {
                                        m_Task = new FriendMaxTask(type);
                                    }
                                    else
                                    {
                                        int id = m_Req.m_QueParam.iParam1;
                                        m_Task = new PanelTask(type, id);
                                    }
                                }

                                con.AddChildTask(m_Task);
                                m_Seq = eSEQ.TASK_WAIT;
                            }
                        }
                    }
                    break;
                case eSEQ.TASK_WAIT:
                    {
                        // Waits until the child is no longer active in the task control.
                        if (con.IsTaskActive(m_Task) == false)
                        {
                            // The one-argument Trigger.Check queues a request with a null
                            // callback, so there is nothing to call back then.
                            m_Req.m_Result?.Invoke(m_IsTriggerd);
                            Torrario.TorrarioTouchControll.TouchDisablePriorityClear("event");
                            m_Seq = eSEQ.INIT;
                        }
                    }
                    break;
                case eSEQ.IMAGE_PANEL_WAIT:
                    {
                        // Reports as soon as the player taps the image panel, so the next request
                        // can start while that panel is still fading out.
                        if (m_ImgTask.IsClose())
                        {
                            m_Req.m_Result(m_IsTriggerd);
                            Torrario.TorrarioTouchControll.TouchDisablePriorityClear("event");
                            m_Seq = eSEQ.INIT;
                        }
                    }
                    break;
            }
        }

        public void Exit(Torrario.Common.ITorrarioTaskControl con)
        {
        }
    }
}
