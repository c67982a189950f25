/*
 * Gives a touch button a springy press effect: Add attaches the effect to a new child of the
 * button's game object and caches its TorrarioTouchButton. Each Update grows the scale toward 1.2
 * while the button is held; after release it shrinks back to 1 while a decaying wobble plays.
 * Pausing resets both values and stops updating the button's scale.
 */
namespace Valrabex.Common.Effect
{
    using Torrario;
    using Torrario.Common;
    using UnityEngine;

    internal sealed class BTEffBoyon : EffBase
    {
        private TorrarioTouchButton m_Bt;
        private float m_PushScale;
        private float m_Rot;

        public static BTEffBoyon Add(TorrarioGameObject gTorrario)
        {
            BTEffBoyon boyon = new GameObject("BTEffBoyon").AddComponent<BTEffBoyon>();
            boyon.SetParent(gTorrario.gameObject);
            boyon.Init(gTorrario);
            return boyon;
        }

        private void ComputeTransition()
        {
            // 9.424778 is 3π, so as m_Rot falls from 1 to 0 the sine passes three half-waves
            // damped by m_Rot: the term is 0 at 1, -0.1 at 0.5, about +0.033 at 1/6 and 0 at 0.
            float wave = Mathf.Sin(9.424778f * this.m_Rot);
            float scale = this.m_PushScale + ((wave * this.m_Rot) * 0.2f);
            this.m_Bt.SetScale(scale);
        }

        private void Init(TorrarioGameObject gTorrario)
        {
            this.m_Bt = gTorrario.GetComponent<TorrarioTouchButton>();
            this.m_PushScale = 1f;
            this.m_Rot = 0f;
        }

        private new void Update()
        {
            if (this.m_Pause)
            {
                this.m_PushScale = 1f;
                this.m_Rot = 0f;
            }
            else
            {
                if (this.m_Bt.IsButtonPush())
                {
                    this.m_PushScale += TorrarioSystem.FrameT(0.08f);
                    if (this.m_PushScale >= 1.2f)
                    {
                        this.m_PushScale = 1.2f;
                    }
                    // Holding pins m_Rot at 1, where sin(3π) is 0, so no wobble shows until
                    // release lets it decay.
                    this.m_Rot = 1f;
                }
                else
                {
                    this.m_PushScale -= TorrarioSystem.FrameT(0.2f);
                    if (this.m_PushScale <= 1f)
                    {
                        this.m_PushScale = 1f;
                    }
                    this.m_Rot -= TorrarioSystem.FrameT(0.1f);
                    if (this.m_Rot <= 0f)
                    {
                        this.m_Rot = 0f;
                    }
                }
                this.ComputeTransition();
            }
        }
    }
}
