/*
 * Runs an event conversation panel for a named event, showing its text pages one at a time. Init
 * looks up the event entry and builds a bouncing panel with a speech bubble, name plate, character
 * sprite, typewriter text, a "next" indicator and a full-panel skip area. Main advances eSEQ once
 * per call: open animations, a CHECK/TEXT/NEXT loop per page driven by SetPage, then close
 * animations or a mask fade, and finally an optional interstitial ad. Exit destroys the objects
 * and unloads the "EVENT" group that Init loaded.
 */
using Valrabex.GameData;
using UnityEngine;

namespace Valrabex.Event
{
    sealed class PanelTask : Torrario.Common.ITorrarioTask
    {
        GameObject m_goBase;
        GameObject m_PanelObj;
        Valrabex.Common.Effect.WEffBoyon m_PanelAnime;

        Torrario.TorrarioTouchButton m_BtNext;
        Torrario.TorrarioTouchButton m_BtSkip;

        string m_Name;
        /// <summary>
        /// Event entry chosen in Init; it supplies the pages and the m_Cond value that decides
        /// whether an ad is shown.
        /// </summary>
        EventHeartmanCondData m_Event;

        Valrabex.Common.WholeBg m_Bg;
        GameObject m_BgObj;

        Torrario.Common.DrawText m_Text;


        enum eSEQ
        {
            MASK_FADE_OUT,
            INIT,
            OPEN,
            CHECK,
            TEXT,
            NEXT,
            CLOSE,
            EXIT,
            ADSHOW,
        }
        eSEQ m_Seq = eSEQ.INIT;

        /// <summary>
        /// Number of characters of m_NowText currently shown; kept within 0..Length so the
        /// Substring in TEXT stays in range.
        /// </summary>
        int m_CharPo;
        /// <summary>
        /// Countdown until the next character appears; reset to 0.25 after each reveal.
        /// </summary>
        float m_Inter;
        string m_NowText;
        /// <summary>
        /// Index of the page being shown; SetPage compares it with the event's page count.
        /// </summary>
        uint m_NowPage;

        /// <summary>
        /// Negative means the default entry; Trigger.Check passes -1, while HeartmanRequest passes
        /// a specific id.
        /// </summary>
        int m_IDSet;
        bool m_IsClassUp;
        bool m_IsTutorial;
        float m_AlphaMax;

        public PanelTask(string name, int id = -1)
        {
            m_Name = name;
            m_IDSet = id;
        }

        public void Init(Torrario.Common.ITorrarioTaskControl con)
        {
            // Must be loaded before the GetObject calls below; Exit unloads the same group.
            ResourceManager.LoadGroup("EVENT");

            m_IsClassUp = false;
            m_IsTutorial = false;
            // These two flags change the flow: tutorial suppresses the ad, and class_up drops the
            // dimmer, plays the rank-up sound and closes differently.
            if (m_Name.Equals("tutorial"))
            {
                m_IsTutorial = true;
            }
            if (m_Name.Equals("class_up"))
            {
                m_IsClassUp = true;
            }

            EventHeartmanData heartmanData = EventData.GetEventHeartman(m_Name);
            // The default id -1 lands here and uses GetEventData; 0 or more is cast to uint and
            // looked up by id.
            if (m_IDSet < 0)
            {
                m_Event = heartmanData.GetEventData();
            }
            else
            {
                m_Event = heartmanData.GetEventDataWithID((uint)m_IDSet);
            }

            {
                GameObject go;
                GameObject goWork;

                {
                    GameObject bkgo = new GameObject("EventPanel");
                    m_goBase = bkgo;
                    Vector3 vec = new Vector3(0.0f, 0.0f, -8.0f);
                    bkgo.transform.localPosition = vec;
					go = ResourceManager.GetObject( "event_panel" ); // イベント背景
                    m_PanelObj = Object.Instantiate<GameObject>(go);
                    // The added TorrarioGameObject is what WEffBoyon attaches its bounce animation
                    // to.
                    Torrario.Common.TorrarioGameObject gg = m_PanelObj.AddComponent<Torrario.Common.TorrarioGameObject>();
                    m_PanelObj.transform.SetParent(bkgo.transform);

                    vec = new Vector3(0.0f, 0.0f, -0.01f);
                    m_PanelObj.transform.localPosition = vec;
                    m_PanelAnime = null;
                    m_PanelAnime = Valrabex.Common.Effect.WEffBoyon.Add(gg);
                }

				// 吹き出し
                {
                    go = ResourceManager.GetObject( "fukidasi_EV" );
                    GameObject goBase = Object.Instantiate<GameObject>( go );
                    goBase.transform.SetParent(m_PanelObj.transform);
					Vector3 vec = new Vector3( 0.0f, 2.3f, -0.01f );
                    goBase.transform.localPosition = vec;

                    goWork = ResourceManager.GetObject("C_100_EV_name");
                    go = Object.Instantiate<GameObject>(goWork);
                    go.transform.SetParent(goBase.transform);
					vec = new Vector3( -1.7f, 0.9f, -0.01f );
                    go.transform.localPosition = vec;

                    // The text is a child of the bubble; it starts empty and is filled character
                    // by character in TEXT.
                    m_Text = Torrario.Common.DrawText.CreateTMP(goBase, Torrario.Common.DrawText.eALIGN.LEFT);
                    m_Text.SetFontSize(28 );
					m_Text.SetLineSpacing( 0.9f );
                    m_Text.SetText(string.Empty);
                    // ARGB order: alpha 1 with black RGB.
                    m_Text.SetColorARGB(1.0f, 0.0f, 0.0f, 0.0f);
                    m_Text.SetPositionXYZ(-2.25f, 0.15f, 0.0f);

					// タップ案内
                    goWork = ResourceManager.GetObject( "textwait" );
                    go = Object.Instantiate<GameObject>( goWork );
                    go.transform.SetParent(m_PanelObj.transform);
					vec = new Vector3( 2.0f, 1.8f, -0.02f );
                    go.transform.localPosition = vec;
                    // The "textwait" prefab carries its own button; it stays hidden and
                    // untouchable until a page finishes typing.
                    m_BtNext = go.GetComponent<Torrario.TorrarioTouchButton>();
                    m_BtNext.touchEnable = false;
                    m_BtNext.backKeyEnable = true;
                    m_BtNext.SetActive(false);
					m_BtNext.touchPriority = Valrabex.Common.TouchPriority.EVENT_MENU;
                }

                {
                    GameObject go2 = new GameObject("TorrarioTouchButton-Skip");
                    m_BtSkip = go2.AddComponent<Torrario.TorrarioTouchButton>();
                    m_BtSkip.SetParent(m_PanelObj);
                    m_BtSkip.SetPositionXYZ(0.0f, 0.0f, -0.03f);
                    // The skip area covers 8 by 12 units from the panel origin and stays disabled
                    // until SetPage enables it for the first page.
                    m_BtSkip.touchEnable = false;
                    m_BtSkip.backKeyEnable = true;
					m_BtSkip.SetTouchRect( new Rect(0.0f, 0.0f, 8.0f, 12.0f ) );
					m_BtSkip.touchPriority = Valrabex.Common.TouchPriority.EVENT_MENU;
                }
				
				{
					goWork = ResourceManager.GetObject( "C_100_ev" );
					go = Object.Instantiate<GameObject>( goWork );
					go.transform.SetParent( m_PanelObj.transform );
					Vector3 vec = new Vector3( 0.0f, -1.0f, -0.01f );
					go.transform.localPosition = vec;
				}
            }

            m_NowPage = 0;
            m_Bg = null;
            m_BgObj = null;
            
            // Only non-class-up events get the dimmer, parented to m_goBase at z 0, behind the
            // panel at -0.01.
            if ( m_IsClassUp == false )
            {
                GameObject go2 = new GameObject("Valrabex.Common.WholeBg");
                m_Bg = go2.AddComponent<Valrabex.Common.WholeBg>();
                m_Bg.SetParent(m_goBase);
                m_Bg.Init(string.Empty);
                m_Bg.SetAlphaSpeed(0.08f);
                m_AlphaMax = 0.7f;
                m_Bg.SetMaxAlpha(m_AlphaMax);
                m_Bg.SetPositionXYZ(0.0f, 0.0f, 0.0f);
            }
            m_Seq = eSEQ.INIT;
        }

        bool SetPage()
        {
            // Returns false once every page has been shown, or at once for an event with no pages,
            // which sends CHECK to CLOSE.
            if (m_NowPage >= m_Event.GetTextMaxPage())
            {                
                return false;
            }

            m_BtSkip.touchEnable = true;
            m_NowText = m_Event.GetText(m_NowPage);
            // m_Inter of 0 means the first TEXT call reveals the first character without waiting.
            m_Inter = 0.0f;
            m_CharPo = 0;

            return true;
        }

        public void Main(Torrario.Common.ITorrarioTaskControl con)
        {
            switch (m_Seq)
            {
                case eSEQ.MASK_FADE_OUT:
                    {
                        Valrabex.Common.FadeController.FadeOut(Valrabex.Common.FadeController.FADETYPE.MASK);
                        m_Seq = eSEQ.INIT;
                    }
                    break;
                case eSEQ.INIT:
                    {
                        // Waits for any running screen fade before starting the open animations.
                        if (Valrabex.Common.FadeController.Busy()) break;
                        if (m_PanelAnime != null)
                        {
                            m_PanelAnime.Open();
                        }
                        if (m_Bg)
                        {
                            m_Bg.Open();
                        }
                        if (m_IsClassUp)
                        {
                            Valrabex.Common.Sound.MU_RANK_UP();
                        }
                        m_Seq = eSEQ.OPEN;
                    }
                    break;
                case eSEQ.OPEN:
                    {
                        // OPEN holds until both the bounce and the dimmer have finished opening;
                        // either may be absent.
                        if (m_PanelAnime != null)
                        {
                            if (m_PanelAnime.Busy()) break;
                        }
                        if (m_Bg )
                        {
                            if( m_Bg.Busy())
                            {
                                break;
                            }
                        }

                        {
                            m_Seq = eSEQ.CHECK;
                        }
                    }
                    break;
                case eSEQ.CHECK:
                    {
                        if( SetPage() == true )
                        {
                            m_Seq = eSEQ.TEXT;
                        }
                        else
                        {
                            m_Seq = eSEQ.CLOSE;
                        }
                    }
                    break;
                case eSEQ.TEXT:
                    {
                        // Skipping sets m_CharPo to the end and zeroes m_Inter, so the decrement
                        // below goes negative on this same call and the page completes at once.
                        if( m_BtSkip.IsButtonUp() == true )
                        {
                            Valrabex.Common.Sound.SE_OK();
                            m_Inter = 0.0f;
                            m_CharPo = m_NowText.Length;
                        }

                        // Typewriter timing: if FrameT(0.1f) yields 0.1, m_Inter runs 0.25, 0.15,
                        // 0.05, -0.05, so one character appears every third call.
                        m_Inter -= Torrario.Common.TorrarioSystem.FrameT(0.1f);
                        if( m_Inter <= 0.0f )
                        {
                            m_Inter = 0.25f;
                            m_CharPo++;
                            // An empty page also lands here on its first reveal: m_CharPo of 1 is
                            // clamped back to 0 and the page ends with nothing typed.
                            if( m_CharPo >= m_NowText.Length )
                            {
                                m_CharPo = m_NowText.Length;
                                // Only one of the two buttons is touchable at a time: skip while
                                // typing, next once the page is complete.
                                m_BtSkip.touchEnable = false;
                                m_BtNext.SetActive(true);
                                m_BtNext.touchEnable = true;

                                m_Seq = eSEQ.NEXT;
                            }
                        }
                        string work = m_NowText.Substring(0, m_CharPo);
                        m_Text.SetText(work);
                    }
                    break;
                case eSEQ.NEXT:
                    {
                        if( m_BtNext.IsButtonUp() == true )
                        {
                            // The page index advances here, and CHECK then loads the next page or
                            // closes.
                            m_NowPage++;
                            Valrabex.Common.Sound.SE_OK();
                            m_BtNext.touchEnable = false;
                            m_BtNext.SetActive(false);
                            m_Seq = eSEQ.CHECK;
                        }
                    }
                    break;
                case eSEQ.CLOSE:
                    {
                        // Class-up events fetch their data again. If the trigger check still
                        // passes, only the bounce closes and no mask fade runs. Otherwise a mask
                        // fade-in runs and the panel is not animated out.
                        if (m_IsClassUp)
                        {
                            EventHeartmanData heartmanData = EventData.GetEventHeartman(m_Name);
                            if (heartmanData != null && heartmanData.CheckEventTriggerCheckOnly())
                            {
                                if (m_PanelAnime != null)
                                {
                                    m_PanelAnime.Close();
                                }
                                m_Seq = eSEQ.EXIT;
                                break;
                            }
                            else
                            {
                                Valrabex.Common.FadeController.FadeIn(Valrabex.Common.FadeController.FADETYPE.MASK);
                            }
                        }
                        else
                        {
                            if (m_PanelAnime != null)
                            {
                                m_PanelAnime.Close();
                            }

                            if( m_Bg )
                            {
                                m_Bg.Close( 0 );
                            }
                        }

                       
                        // Non-class-up events and class-up events whose check failed reach EXIT
                        // from here; EXIT waits for whichever animation was started.
                        m_Seq = eSEQ.EXIT;
                    }
                    break;
                case eSEQ.EXIT:
                    {
                        // The fade, the bounce and the dimmer must all be idle before the task
                        // ends or shows an ad.
                        if (Valrabex.Common.FadeController.Busy()) break;
                        if (m_PanelAnime != null)
                        {
                            if (m_PanelAnime.Busy()) break;
                        }
                        if (m_Bg)
                        {
                            if (m_Bg.Busy() ) break;
                        }

                        // Ad rule: not class-up, not tutorial, and m_Cond between 10 and 90
                        // inclusive but not 59. For example, m_Cond 60 shows an ad, while 59 or 95
                        // does not.
                        if ( m_IsClassUp == false && m_IsTutorial == false && m_Event.m_Cond >= 10 && m_Event.m_Cond <= 90 && m_Event.m_Cond != 59 )
                        {
                            Torrario.Common.TorrarioSystem.AdMobInterstitialShow();
                            m_Seq = eSEQ.ADSHOW;
                        }
                        else
                        {
                            con.Destroy();
                        }

                    }
                    break;
                case eSEQ.ADSHOW:
                    {
                        // Polls until the interstitial is no longer busy, then ends the task.
                        if (Torrario.Common.TorrarioSystem.AdMobInterstitialBusy() == true) break;
                        con.Destroy();
                    }
                    break;
            }
        }

        public void Exit(Torrario.Common.ITorrarioTaskControl con)
        {
            // m_PanelObj is a child of m_goBase; both are destroyed explicitly, along with the
            // dimmer's own object.
            Object.Destroy(m_PanelObj);
            Object.Destroy(m_goBase);
            if (m_Bg != null)
            {
                Object.Destroy(m_Bg.gameObject);
            }
            if (m_BgObj != null)
            {
                Object.Destroy(m_BgObj);
            }
            // Pairs with the LoadGroup call in Init.
            ResourceManager.UnLoadGroup("EVENT");
        }
    }
}
