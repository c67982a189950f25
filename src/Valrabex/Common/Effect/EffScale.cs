/*
 * Scales a target TorrarioGameObject uniformly by a progress value. In grows it from its current
 * value toward a maximum, and Out shrinks it from 1 to 0. Add builds a holder object under the
 * target and keeps the target in m_gObj, which gets SetScale each frame. An optional wait delays
 * the change; at the end the run goes to EXIT and the busy flag clears.
 */
using UnityEngine;using System.Collections;
using Torrario.Common;

namespace Valrabex.Common.Effect
{
	sealed class EffScale : EffBase
	{
		enum eSEQ
		{
			DEFAULT	= 0,
			IN,
			OUT,
			EXIT
		}

		/// <summary>
		/// Current scale factor. It is also set directly by SetScale, and In grows from whatever
		/// value it holds.
		/// </summary>
		float	m_Alpha;
		float	m_AlphaSpeed;
		float	m_AlphaMax;
		float	m_Wait;
		eSEQ	m_Seq;
		//------------------------------------------------
		//コンストラクタ
		//------------------------------------------------
		public EffScale()
		{
		}
		//------------------------------------------------
		//生成
		//------------------------------------------------
		public static EffScale Add(TorrarioGameObject gTorrario)
		{
			var gObj = new GameObject("EffScale");
			var eff = gObj.AddComponent<EffScale>();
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
			m_Alpha = 0f;
			m_AlphaSpeed = 0.1f;
			m_AlphaMax = 1f;
			m_Wait = 0f;
		}
		//------------------------------------------------
		//座標計算
		//------------------------------------------------
		void ComputeTransition()
		{
			// Writes the uniform scale to the target, not to the holder this component sits on.
			m_gObj.SetScale(m_Alpha);
		}
		//------------------------------------------------
		//更新処理
		//------------------------------------------------
		void Update()
		{
			// While paused there is no countdown, no step and no scale write.
			if(m_Pause)
			{
				return;
			}
			switch(m_Seq)
			{
			case eSEQ.IN:
				{
					if(m_Wait > 0f)
					{
						m_Wait -= TorrarioSystem.FrameT(1f);
						if(m_Wait <= 0f)
						{
							m_Wait = 0f;
						}
					}
					else
					{
						m_Alpha += TorrarioSystem.FrameT(m_AlphaSpeed);
						if(m_Alpha >= m_AlphaMax)
						{
							m_Alpha = m_AlphaMax;
							m_bBusy = false;
							m_Seq = eSEQ.EXIT;
						}
					}
				}
				break;
			case eSEQ.OUT:
				{
					if(m_Wait > 0f)
					{
						m_Wait -= TorrarioSystem.FrameT(1f);
						if(m_Wait <= 0f)
						{
							m_Wait = 0f;
						}
					}
					else
					{
						m_Alpha -= TorrarioSystem.FrameT(m_AlphaSpeed);
						if(m_Alpha <= 0f)
						{
							m_Alpha = 0f;
							m_Seq = eSEQ.EXIT;
							m_bBusy = false;
						}
					}
				}
				break;
			}
			ComputeTransition();
		}
		//------------------------------------------------
		//G_IN
		//------------------------------------------------
		public override void In(float wait=0)
		{
			// Progress is not reset here. Calling SetScale(0) first makes In grow from nothing,
			// while from 0.5 with max 1 it covers only the second half.
			m_Seq	= eSEQ.IN;
			m_Wait = wait;
			m_bBusy = true;
			Continue();
			ComputeTransition();
		}
		//------------------------------------------------
		//OUT
		//------------------------------------------------
		public override void Out(float wait=0)
		{
			m_Seq	= eSEQ.OUT;
			// Out always starts at full size 1, whatever In reached.
			m_Alpha = 1f;
			m_Wait = wait;
			m_bBusy = true;
			Continue();
			ComputeTransition();
		}
		//------------------------------------------------
		//ウェイト
		//------------------------------------------------
		public void SetWait(float wait)
		{
			m_Wait = wait;
		}

		//------------------------------------------------
		//スケール変化スピードセット
		//------------------------------------------------
		public void SetScaleSpeed(float speed)
		{
			m_AlphaSpeed	= speed;
		}
		//------------------------------------------------
		//スケールMAX
		//------------------------------------------------
		public void SetMaxScale(float max)
		{
			m_AlphaMax = max;
		}
		//------------------------------------------------
		//スケール
		//------------------------------------------------
		public override void SetScale(float scale)
		{
			base.SetScale(scale);
			// Progress is synced to the given scale, so the next Update continues from it instead
			// of snapping back.
			m_Alpha = scale;
		}
	}
}
