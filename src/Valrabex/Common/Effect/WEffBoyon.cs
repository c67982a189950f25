/*
 * Gives a target object a springy scale pop when opening and a swell-then-shrink when closing. Add
 * builds a holder under the target, keeps the target in m_gObj and applies the opening curve at
 * progress 0, which gives scale 0. Open runs progress from 0 to 2. Close first raises a second
 * value from 0 to 1 and only then lowers progress from 1 to 0. Busy stays true until the run ends.
 */
using UnityEngine;using System.Collections;
using Torrario.Common;

/*
	エフェクトクラス
*/

namespace Valrabex.Common.Effect
{
	sealed class WEffBoyon : EffBase
	{
		private enum eSEQ
		{
			DEFAULT	= 0,
			OPEN,
			CLOSE,
			EXIT
		}
		/// <summary>
		/// Opening progress from 0 to 2, or closing progress from 1 down to 0.
		/// </summary>
		private float	m_Alpha;
		/// <summary>
		/// Closing swell from 0 to 1; until it reaches 1, the main progress stays at 1.
		/// </summary>
		private float	m_Alpha2;
		private bool	m_Busy;
		private eSEQ	m_Seq;
		//------------------------------------------------
		//コンストラクタ
		//------------------------------------------------
		public WEffBoyon()
		{
		}
		//------------------------------------------------
		//生成
		//------------------------------------------------
		public static WEffBoyon Add(TorrarioGameObject gTorrario)
		{
			var gObj = new GameObject("WEffBoyon");
			var eff = gObj.AddComponent<WEffBoyon>();
			eff.SetParent(gTorrario.gameObject);
			eff.m_gObj = gTorrario;
			eff.Init();
			return eff;
		}
		//------------------------------------------------
		//初期化
		//------------------------------------------------
		void Init()
		{
			ComputeOpenTransition();
		}
		//------------------------------------------------
		//計算(オープン)
		//------------------------------------------------
		private void ComputeOpenTransition()
		{
			float t	  = 0f;
			float t2  = 0f;
			float t3  = 0f;
			// Up to 1 the scale eases from 0 to 1; for example m_Alpha 0.5 gives 1 - cos(pi/4),
			// about 0.29.
			if(m_Alpha <= 1f)
			{
				t = 1 - Mathf.Cos(Mathf.PI/2f * m_Alpha);
			}
			else
			{
				t = 1f;
				// Past 1 a fading wobble is added. At m_Alpha 1.5 the sine is -1 and t3 is 0.2, so
				// the scale is 1 - 0.3*0.2 = 0.94; at 2 the sine is 0 and the scale settles at 1.
				t2 = Mathf.Sin(Mathf.PI * 3f * (m_Alpha-1f));
				t3 = (1f - (m_Alpha-1f)) * 0.4f;
			}
			float scl = t + t2 * 0.3f * t3;
			m_gObj.SetScale(scl);
		}
		//------------------------------------------------
		//計算(クローズ)
		//------------------------------------------------
		private void ComputeCloseTransition()
		{
			var t	= 1 - Mathf.Cos(Mathf.PI/2f * m_Alpha);
			var t2	= Mathf.Sin(Mathf.PI * 1f/4f * m_Alpha2);
			// With m_Alpha at 1, the scale rises from 1 to about 1 + 0.707*0.5 ≈ 1.35 as m_Alpha2
			// reaches 1. Both terms then shrink to 0 as m_Alpha falls.
			var scl	= t + t2 * 0.5f * m_Alpha;
			m_gObj.SetScale(scl);
		}
		//------------------------------------------------
		//更新
		//------------------------------------------------
		void Update()
		{
			switch(m_Seq)
			{
			case eSEQ.OPEN:
				{
					m_Alpha += TorrarioSystem.FrameT(0.1f);
					if(m_Alpha >= 2f)
					{
						m_Alpha = 2f;
					}
					// Applied after clamping, so the last frame lands exactly on scale 1.
					ComputeOpenTransition();
					if(m_Alpha >= 2f)
					{
						m_Busy	= false;
						m_Seq	= eSEQ.DEFAULT;
					}
				}
				break;
			case eSEQ.CLOSE:
				{
					m_Alpha2 += TorrarioSystem.FrameT(0.12f);
					if(m_Alpha2 >= 1f)
					{
						m_Alpha2 = 1f;
					}
					if(m_Alpha2 >= 1f)
					{
						// This step follows frame timing, as the swell above does.
						m_Alpha -= TorrarioSystem.FrameT(0.12f);
						if(m_Alpha <= 0f)
						{
							m_Alpha = 0f;
						}
					}
					ComputeCloseTransition();
					if(m_Alpha <= 0f)
					{
						m_Alpha = 0f;
						m_Busy = false;
						m_Seq = eSEQ.DEFAULT;
					}
				}
				break;
			}
		}
		//------------------------------------------------
		//Open
		//------------------------------------------------
		public void Open()
		{
			m_Seq	= eSEQ.OPEN;
			SetActive(true);
			m_Busy = true;
		}
		//------------------------------------------------
		//Close
		//------------------------------------------------
		public void Close()
		{
			m_Seq	= eSEQ.CLOSE;
			m_Alpha = 1f;
			m_Alpha2 = 0f;
			m_Busy = true;
		}
		//------------------------------------------------
		//Busy
		//------------------------------------------------
		public bool Busy()
		{
			return m_Busy;
		}
	}
}
