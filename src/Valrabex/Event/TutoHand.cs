/*
 * Animates a tutorial pointing hand from the "finger" prefab. The hand drops in while shrinking
 * from double size, bobs up and down, and on close squashes flat before destroying itself. Init
 * must run before Update, since ComputeScale reads the instance Init creates. Update calls
 * ComputeScale each time to apply m_Alpha, m_Scale and m_Rot, then advances OPEN or CLOSE; Busy is
 * true in both.
 */
using Torrario;
using Torrario.Common;
using UnityEngine;

namespace Valrabex.Event
{
    public sealed class TutoHand : Torrario.Common.TorrarioGameObject
    {
        GameObject m_Obj;

        enum eSEQ
        {
            DEFAULT,
            OPEN,
            CLOSE,
        }
        eSEQ m_Seq;
        float m_Alpha;
        float m_Scale = 1.0f;
        float m_Rot;
        float m_RotPow;
        float m_Wait;

        Vector3 m_Pos = new Vector3( 0.0f, 0.0f, -5.0f );

        public TutoHand()
        {
        }

        /// <summary>
        /// Worked values: at m_Alpha 0 the hand is at double size and 3 units above m_Pos. At
        /// m_Alpha 1 and m_Scale 1 its scale is (1,1,1). During close, m_Scale 0.5 gives about
        /// (1.29, 0.71), wider and flatter.
        /// </summary>
        void ComputeScale()
        {
            float scale = Mathf.Sin(Mathf.PI * 0.5f * m_Scale);
            float fadeIn = Mathf.Sin(Mathf.PI * 0.5f * m_Alpha);
            float ascale = 1.0f + (1.0f - fadeIn) * 1.0f;

            Vector3 vec = new Vector3(ascale + (1.0f - scale), ascale * scale, 1.0f);
            m_Obj.transform.localScale = vec;

            // m_RotPow stays 0 until OPEN finishes, so the bob phase holds still during the
            // drop-in.
            m_Rot += TorrarioSystem.FrameT(10.0f * m_RotPow);
            if (m_Rot >= 360.0f)
            {
                m_Rot -= 360.0f;
            }
            // The phase angle gives a bob of up to 0.1 units either way on y.
            float bob = Mathf.Sin(Mathf.Deg2Rad * m_Rot);

            Vector3 pos = new Vector3(m_Pos.x, m_Pos.y, -5.0f);
            pos.y += bob * 0.1f;
            pos.y += (1.0f - fadeIn) * 3.0f;
            m_Obj.transform.position = pos;
        }

        public void Init( )
        {
            GameObject go = ResourceManager.GetObject("finger");
            m_Obj = Object.Instantiate<GameObject>(go);
            m_Obj.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 180.0f);
            m_Pos.x = -0.8f;
            m_Pos.y = 2.5f;
            m_Scale = 1.0f;
            m_Alpha = 0.0f;
            m_RotPow = 0.0f;
            // Applies the starting pose at once: double size and raised 3 units.
            ComputeScale();
            m_Seq = eSEQ.OPEN;
        }

        void Update()
        {
            ComputeScale();

            switch( m_Seq )
            {
                case eSEQ.OPEN:
                    {
                        m_Alpha += TorrarioSystem.FrameT(0.05f);
                        if (m_Alpha >= 1.0f)
                        {
                            m_Alpha = 1.0f;
                            m_RotPow = 1.0f;
                            m_Seq = eSEQ.DEFAULT;
                        }
                    }
                    break;
                case eSEQ.CLOSE:
                    {
                        // Close first counts m_Wait down by FrameT(1.0f), and only then starts
                        // shrinking.
                        if (m_Wait > 0.0f)
                        {
                            m_Wait -= TorrarioSystem.FrameT(1.0f);
                            if (m_Wait <= 0.0f)
                            {
                                m_Wait = 0.0f;
                            }
                        }
                        else
                        {
                            // Once m_Scale reaches 0, both the finger instance and this
                            // component's GameObject are destroyed.
                            m_Scale -= TorrarioSystem.FrameT(0.1f);
                            if (m_Scale <= 0.0f)
                            {
                                m_Scale = 0.0f;
                                Object.Destroy(m_Obj);
                                Object.Destroy(base.gameObject);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// After a finished open, m_Alpha is still 1, so the next Update returns straight to
        /// DEFAULT.
        /// </summary>
        public void Open()
        {
            m_Seq = eSEQ.OPEN;
        }
        

        public void Close( uint wait )
        {
            // The uint wait is stored as a float; 0 starts shrinking on the next Update.
            m_Wait = wait;
            m_Seq = eSEQ.CLOSE;
        }

        public bool Busy()
        {
            // True while opening or closing.
            if (m_Seq != eSEQ.DEFAULT)
            {
                return true;
            }

            return false;
        }
    }
}
