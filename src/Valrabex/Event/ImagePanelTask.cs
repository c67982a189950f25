/*
 * Shows one full-image event panel from a prefab, fades it in, waits for a tap, then fades it out
 * before the task removes itself. Init picks the prefab, using an "_en" variant outside Japanese
 * when language checking is on. It instantiates the panel with a full-panel skip button and, for
 * the group "END_panel" only, a dimming WholeBg behind it. Main advances eSEQ once per call, with
 * m_t as the shared fade parameter for OPEN and CLOSE. IsClose lets a caller react as soon as the
 * player taps, before the fade-out ends.
 */
using Valrabex.GameData;
using UnityEngine;

namespace Valrabex.Event
{
    sealed class ImagePanelTask : Torrario.Common.ITorrarioTask
    {
        GameObject m_PanelObj;
        SpriteRenderer m_Spr;
        Torrario.TorrarioTouchButton m_BtSkip;

        /// <summary>
        /// Resource group name; Init sets it equal to m_Name, and it is compared with "END_panel"
        /// to decide whether a background dimmer is built.
        /// </summary>
        string m_Name;
        string m_GroupName;
        bool m_bCheckLanguage;

        enum eSEQ
        {
            INIT,
            OPEN,
            MAIN,
            CLOSE,
            EXIT,
        }
        /// <summary>
        /// Fade parameter from 0 to 1; OPEN raises it and CLOSE lowers it, and it is eased into
        /// sprite alpha.
        /// </summary>
        float m_t;
        /// <summary>
        /// The constructor does not set this, so it starts at INIT, the enum's first value.
        /// </summary>
        eSEQ m_Seq;

        public ImagePanelTask( string name, bool checkLanguage )
        {
            m_Name = name;
            m_bCheckLanguage = checkLanguage;
        }

        /// <summary>
        /// Set on the tap in MAIN, before the fade-out runs, and read through IsClose.
        /// </summary>
        bool m_bClose;

        Valrabex.Common.WholeBg m_Bg;

        public void Init(Torrario.Common.ITorrarioTaskControl con)
        {
            {
                m_GroupName = m_Name;
                // With the check on, any language other than Japanese loads the "_en" prefab; both
                // branches register it under the key m_Name, so GetObject below finds it either
                // way.
                if (m_bCheckLanguage)
                {
                    if (Torrario.Common.TorrarioSystem.CheckCurrentLanguage(Torrario.Common.TorrarioSystem.eLANGUAGE.JA) == false)
                    {
                        ResourceManager.AddResObjectWithGroup(m_GroupName, m_Name, "Prefabs/event/" + m_Name + "_en");
                    }
                    else
                    {
                        ResourceManager.AddResObjectWithGroup(m_GroupName, m_Name, "Prefabs/event/" + m_Name);
                    }
                }
                else
                {
                    ResourceManager.AddResObjectWithGroup(m_GroupName, m_Name, "Prefabs/event/" + m_Name);
                }

                // The group must be loaded before GetObject can return the registered prefab.
                ResourceManager.LoadGroup(m_GroupName);
                GameObject panelobj = ResourceManager.GetObject(m_Name);
                m_PanelObj = Object.Instantiate<GameObject>(panelobj);

                Vector3 vec = new Vector3(0.0f, 0.0f, -8.0f);
                m_PanelObj.transform.localPosition = vec;
                // Sprite alpha is driven through this renderer, so the prefab root is expected to
                // carry a SpriteRenderer.
                m_Spr = m_PanelObj.GetComponent<SpriteRenderer>();


                {
                    GameObject go = new GameObject("TorrarioTouchButton-Skip");
                    m_BtSkip = go.AddComponent<Torrario.TorrarioTouchButton>();
                    m_BtSkip.SetParent(m_PanelObj);
                    m_BtSkip.SetPositionXYZ(0.0f, 0.0f, -0.03f);
                    // Touch is on from the start but only read in MAIN, so taps during the fade-in
                    // are not acted on.
                    m_BtSkip.touchEnable = true;
                    m_BtSkip.backKeyEnable = true;
					m_BtSkip.SetTouchRect( new Rect(0.0f, 0.0f, 8.0f, 12.0f ) );
					m_BtSkip.touchPriority = Valrabex.Common.TouchPriority.EVENT_MENU;
                }

                m_t = 0.0f;
                m_bClose = false;
                // The panel starts fully transparent and OPEN fades it in.
                SetAlpha(0.0f);
                m_Bg = null;
                // Only "END_panel" gets a WholeBg, placed at z 0.01 relative to the panel so it
                // sits behind it and dims up to alpha 0.7.
                if( m_GroupName.Equals("END_panel") )
                {
                    GameObject go = new GameObject("Valrabex.Common.WholeBg");
                    m_Bg = go.AddComponent<Valrabex.Common.WholeBg>();
                    m_Bg.SetParent(m_PanelObj);
                    m_Bg.Init(string.Empty);
                    m_Bg.SetAlphaSpeed(0.08f);
                    m_Bg.SetMaxAlpha(0.7f);
                    m_Bg.SetPositionXYZ(0.0f, 0.0f, 0.01f);
                }
            }

        }

        void SetAlpha( float alpha )
        {
            Color col = new Color( 1.0f, 1.0f, 1.0f, alpha );
            m_Spr.color = col;
        }

        public void Main(Torrario.Common.ITorrarioTaskControl con)
        {

            switch (m_Seq)
            {
                case eSEQ.INIT:
                    {
                        // Unity's object bool test is false for a null or destroyed WholeBg, so
                        // panels without one skip this.
                        if( m_Bg )
                        {
                            m_Bg.Open();
                        }
                        m_Seq = eSEQ.OPEN;
                    }
                    break;
                case eSEQ.OPEN:
                    {
                        m_t += Torrario.Common.TorrarioSystem.FrameT(0.05f);
                        // m_t is clamped at 1, but OPEN keeps waiting here until the WholeBg fade
                        // has also finished.
                        if( m_t >= 1.0f )
                        {
                            m_t = 1.0f;
                            if (m_Bg)
                            {
                                if( m_Bg.Busy() == false )
                                {
                                    m_Seq = eSEQ.MAIN;
                                }
                            }
                            else
                            {
                                m_Seq = eSEQ.MAIN;
                            }
                        }
                        // Ease-out curve: m_t 0.5 gives alpha about 0.707, and m_t 1 gives 1.
                        float a = Mathf.Sin(Mathf.PI * 0.5f * m_t);
                        SetAlpha(a);
                    }
                    break;
                case eSEQ.MAIN:
                    {
                        // Reacts on release; the sound, the close flag and the background close
                        // all happen on that same call.
                        if( m_BtSkip.IsButtonUp() )
                        {
                            Valrabex.Common.Sound.SE_OK();
                            m_bClose = true;
                            if (m_Bg)
                            {
                                m_Bg.Close( 0 );
                            }
                            m_Seq = eSEQ.CLOSE;
                        }
                    }
                    break;
                case eSEQ.CLOSE:
                    {
                        // Runs the OPEN fade backwards on the same curve and step, so the fade-out
                        // takes as long as the fade-in.
                        m_t -= Torrario.Common.TorrarioSystem.FrameT(0.05f);
                        if (m_t <= 0.0f)
                        {
                            m_t = 0.0f;
                            if (m_Bg)
                            {
                                if (m_Bg.Busy() == false)
                                {
                                    m_Seq = eSEQ.EXIT;
                                }
                            }
                            else
                            {
                                m_Seq = eSEQ.EXIT;
                            }
                        }

                        float a = Mathf.Sin(Mathf.PI * 0.5f * m_t);
                        SetAlpha(a);
                    }
                    break;
                case eSEQ.EXIT:
                    {
                        con.Destroy();
                    }
                    break;
            }

        }

        public void Exit(Torrario.Common.ITorrarioTaskControl con)
        {
            // Destroys the panel instance, then releases the group that held its prefab.
            Object.Destroy(m_PanelObj);
            ResourceManager.ReleaseGroup(m_GroupName);
        }

        /// <summary>
        /// True from the tap onward, while CLOSE may still be fading.
        /// </summary>
        public bool IsClose()
        {
            return m_bClose;
        }

    }
}
