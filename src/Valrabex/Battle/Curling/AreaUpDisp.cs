/*
 * Shows an "areaUP" sprite that swells, holds and then flattens before the object destroys itself,
 * driven by a three-state sequence in Update. Start builds the child sprite and sets the state to
 * ACTIVE; ACTIVE runs a scale pulse, UP waits, and CLOSE squashes the sprite vertically.
 */
using UnityEngine;
using Valrabex.Common;
using Torrario.Common;

namespace Valrabex.Battle.Curling {
    public class AreaUpDisp : TorrarioGameObject {
        private eSEQ m_Seq;
        private float m_Scale;
        private float m_Wait;

        public AreaUpDisp() { }
        void Start() {
            m_Scale = 0f;
            // Hold time for the UP state, counted down by FrameT(1) on each Update.
            m_Wait = 30;
            GameObject obj = ResourceManager.GetObject("areaUP");
            GameObject go = Instantiate(obj);
            go.transform.SetParent(this.transform);
            // The small negative z offset places the sprite just in front of this object.
            go.transform.localPosition = new Vector3(0, 0, -0.02f);
            SetScale(m_Scale);
            m_Seq = eSEQ.ACTIVE;
        }

        void Awake() { }
        void Update() {
            switch (m_Seq) {
                case eSEQ.ACTIVE:
                    // m_Scale is a progress value from 0 to 1 here, not the drawn scale: the drawn
                    // scale is 1 + sin(180° × progress), so it goes from 1 up to 2 at progress 0.5
                    // and back to 1 at progress 1.
                    m_Scale += TorrarioSystem.FrameT(0.05f);
                    if (m_Scale >= 1f) {
                        m_Scale = 1f;
                        m_Seq = eSEQ.UP;
                    }
                    float s = Mathf.Sin(Mathf.Deg2Rad * (180f * m_Scale)) * 1f;
                    SetScale(1f + s);
                    break;
                case eSEQ.UP:
                    m_Wait -= TorrarioSystem.FrameT(1);
                    if (m_Wait > 0f) {
                        break;
                    }
                    m_Seq = eSEQ.CLOSE;
                    break;
                case eSEQ.CLOSE:
                    // CLOSE starts with m_Scale at 1 and shrinks only the Y axis.
                    m_Scale -= TorrarioSystem.FrameT(0.2f);
                    if (m_Scale <= 0f) {
                        m_Scale = 0f;
                        Destroy(this.gameObject);
                        break;
                    }
                    SetScaleY(m_Scale);
                    break;
            }
        }
        private enum eSEQ {
            ACTIVE,
            UP,
            CLOSE,
        };

    }

}
