/*
 * Fades a black sprite in and out by driving the alpha of the SpriteRenderer on the object it is
 * added to. Create attaches the component and starts it hidden at alpha 0. In shows it and raises
 * alpha toward the peak. Out restarts from 1 and lowers alpha to 0. Update steps whichever run is
 * set and clears the busy flag at the end, so callers poll Busy to learn when the fade is done.
 */
using UnityEngine;using System.Collections;
using Torrario.Common;

/*
	フェードするスプライト用の簡易エフェクトクラス
*/

namespace Valrabex.Common.Effect
{
	sealed class EffFade : TorrarioGameObject
	{
		enum eSEQ
		{
			DEFAULT	= 0,
			IN,
			OUT,
			EXIT
		}
		/// <summary>
		/// Taken from the same GameObject in Init; when it is null, SetAlpha writes nothing and
		/// only the alpha value moves.
		/// </summary>
		SpriteRenderer	m_Spr;
		float			m_Alpha;
		float			m_AlphaSpeed;
		/// <summary>
		/// Peak alpha for In, 1 unless SetMaxAlpha changes it; with 0.5 the fade stops half
		/// transparent.
		/// </summary>
		float			m_AlphaMax;
		float			m_Wait;
		bool			m_Busy;
		eSEQ			m_Seq;
		//------------------------------------------------
		//コンストラクタ
		//------------------------------------------------
		public EffFade()
		{
		}
		//------------------------------------------------
		//生成
		//------------------------------------------------
		public static EffFade Create(GameObject gObj)
		{
			EffFade eff 	= gObj.AddComponent<EffFade>();
			eff.Init(gObj);
			return eff;
		}
		//------------------------------------------------
		//初期化
		//------------------------------------------------
		void Init(GameObject gObj)
		{
			m_Spr = gObj.GetComponent<SpriteRenderer>();
			m_Alpha			= 0f;
			m_AlphaSpeed	= 0.1f;
			m_AlphaMax		= 1f;
			SetAlpha();
			// Starts hidden at alpha 0; In is the call that shows it.
			SetActive(false);
		}
		//------------------------------------------------
		//アルファセット
		//------------------------------------------------
		void SetAlpha()
		{
			// The colour is always black, so only alpha changes between frames.
			var color = new Color(0, 0, 0, m_Alpha);
			if (m_Spr != null)
			{
				m_Spr.color = color;
			}
		}
		//------------------------------------------------
		//更新
		//------------------------------------------------
		void Update()
		{
			switch(m_Seq)
			{
			case eSEQ.IN:
				{
					m_Alpha += TorrarioSystem.FrameT(m_AlphaSpeed);
					// Clamped so the last step never overshoots the peak.
					if(m_Alpha >= m_AlphaMax)
					{
						m_Alpha = m_AlphaMax;
						m_Busy = false;
						m_Seq = eSEQ.DEFAULT;
					}
					SetAlpha();
				}
				break;
			case eSEQ.OUT:
				{
					m_Alpha -= TorrarioSystem.FrameT(m_AlphaSpeed);
					if(m_Alpha <= 0f)
					{
						m_Alpha = 0f;
						m_Seq = eSEQ.DEFAULT;
						m_Busy = false;
					}
					SetAlpha();
				}
				break;
			}
		}
		//------------------------------------------------
		//G_IN
		//------------------------------------------------
		public void In()
		{
			m_Seq	= eSEQ.IN;
			SetActive(true);
			m_Busy = true;
		}
		//------------------------------------------------
		//OUT
		//------------------------------------------------
		public void Out()
		{
			m_Seq	= eSEQ.OUT;
			// Always starts from fully opaque, so after an In with peak 0.5 the alpha first jumps
			// to 1.
			m_Alpha = 1f;
			m_Busy = true;
		}
		//------------------------------------------------
		//Busy
		//------------------------------------------------
		public bool Busy()
		{
			return m_Busy;
		}

		//------------------------------------------------
		//アルファ変化見ぇ奴セット
		//------------------------------------------------
		public void SetAlphaSpeed(float speed)
		{
			m_AlphaSpeed	= speed;
		}
		//------------------------------------------------
		//アルファMAX
		//------------------------------------------------
		public void SetMaxAlpha(float max)
		{
			m_AlphaMax = max;
		}
	}
}
