/*
 * Shows a black sprite that fades in to a set opacity and back out. Init builds the sprite and
 * must run first. Open and Close only set the sequence, and Update moves the alpha each frame
 * until it settles, which Busy reports.
 */
using UnityEngine;
using Torrario.Common;


namespace Valrabex.Common
{
	public sealed class WholeBg : TorrarioGameObject
	{
		enum eSEQ
		{
			DEFAULT,
			OPEN,
			CLOSE,
		}

		GameObject m_BgObj;
		SpriteRenderer m_Spr;
		eSEQ m_Seq;
		float m_Alpha;
		float m_AlphaSpeed;
		float m_AlphaMax;
		float m_Wait;

		void SetAlpha()
		{
			// A black tint with the current alpha, so the sprite shows as black at that opacity.
			Color c = new Color(0.0f, 0.0f, 0.0f, m_Alpha);
			m_Spr.color = c;
		}
		public void Init(string sortingLayerName = "")
		{
			GameObject prefab = ResourceManager.GetObject("shopbg");
			m_BgObj = Instantiate(prefab);
			m_BgObj.transform.parent = transform;

			Vector3 v = new Vector3(0.0f, 0.0f, 0.0f);
			m_BgObj.transform.localPosition = v;

			m_Spr = m_BgObj.GetComponent<SpriteRenderer>();

			if (sortingLayerName.Length > 0)
			{
				Renderer r = m_BgObj.GetComponent<Renderer>();
				r.sortingLayerName = sortingLayerName;
			}

			m_Alpha = 0.0f;
			m_AlphaSpeed = 0.05f;
			m_AlphaMax = 0.75f;

			SetAlpha();

			m_Seq = eSEQ.DEFAULT;
		}

		public void SetAlphaSpeed(float speed)
		{
			m_AlphaSpeed = speed;
		}
		public void SetMaxAlpha(float max)
		{
			m_AlphaMax = max;
		}

		void Update()
		{
			switch (m_Seq)
			{
			case eSEQ.OPEN :
				// Adds FrameT of the speed each frame and clamps at the maximum, which is 0.75
				// unless SetMaxAlpha changed it.
				m_Alpha += TorrarioSystem.FrameT(m_AlphaSpeed);
				if (m_Alpha >= m_AlphaMax)
				{
					m_Alpha = m_AlphaMax;
					m_Seq = eSEQ.DEFAULT;
				}
				SetAlpha();
				break;
			case eSEQ.CLOSE:
				// The wait given to Close is counted down by FrameT(1.0) first; only then does the
				// fade-out start.
				if (m_Wait > 0)
				{
					m_Wait -= TorrarioSystem.FrameT(1.0f);
					if (m_Wait <= 0.0f)
					{
						m_Wait = 0;
					}
				}
				else
				{
					m_Alpha -= TorrarioSystem.FrameT(m_AlphaSpeed);
					if (m_Alpha <= 0.0f)
					{
						m_Alpha = 0.0f;
						m_Seq = eSEQ.DEFAULT;
					}
					SetAlpha();
				}
				break;
			}
		}

		public void Open()
		{
			m_Seq = eSEQ.OPEN;
		}

		public void Close(uint wait)
		{
			m_Wait = wait;
			m_Seq = eSEQ.CLOSE;
		}

		public bool Busy()
		{
			if (m_Seq != eSEQ.DEFAULT)
			{
				return true;
			}
			return false;
		}

	}
}
