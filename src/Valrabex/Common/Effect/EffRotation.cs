/*
 * Rotates a target TorrarioGameObject around Z in proportion to a progress value. In runs progress
 * from 0 up to a maximum and Out runs it from 1 down to 0. Add creates a separate holder object,
 * parents it under the target and stores the target in m_gObj, which is where the rotation is
 * written. Each unpaused Update first counts down an optional wait, then steps progress. At the
 * end it moves to EXIT with the busy flag cleared, and the angle is applied every frame, even once
 * idle.
 */
using UnityEngine;using System.Collections;
using Torrario.Common;

namespace Valrabex.Common.Effect
{
	sealed class EffRotation : EffBase
	{
		enum eSEQ
		{
			DEFAULT	= 0,
			IN,
			OUT,
			EXIT
		}

		float	m_Alpha;
		float	m_AlphaSpeed;
		float	m_AlphaMax;
		float	m_Wait;
		/// <summary>
		/// Full angle in degrees at progress 1, set with SetMaxRotation.
		/// </summary>
		float	m_Rot;
		/// <summary>
		/// When set, the angle runs the opposite way: progress 0 gives the full angle and progress
		/// 1 gives none.
		/// </summary>
		bool	m_Reverse;
		eSEQ	m_Seq;
		//------------------------------------------------
		//コンストラクタ
		//------------------------------------------------
		public EffRotation()
		{
		}
		//------------------------------------------------
		//生成
		//------------------------------------------------
		public static EffRotation Add(TorrarioGameObject gTorrario)
		{
			var gObj = new GameObject("EffRotation");
			var eff = gObj.AddComponent<EffRotation>();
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
			m_Rot = 0f;
			m_Reverse = false;
		}
		//------------------------------------------------
		//座標計算
		//------------------------------------------------
		void ComputeTransition()
		{
			float rot = 0f;
			if(m_Reverse)
			{
				// With m_Rot 90 and progress 0.25, reversed gives (1-0.25)*90 = 67.5 degrees and
				// normal gives 0.25*90 = 22.5.
				rot		= (1f-m_Alpha)*m_Rot;
				var q = Quaternion.Euler(0f,0f,rot);
				m_gObj.transform.localRotation	= q;
			}
			else
			{
				rot		= m_Alpha*m_Rot;
				var q = Quaternion.Euler(0f,0f,rot);
				m_gObj.transform.localRotation	= q;
			}
		}
		//------------------------------------------------
		//更新処理
		//------------------------------------------------
		void Update()
		{
			// While paused, the wait, the progress and the rotation all stay unchanged.
			if(m_Pause)
			{
				return;
			}
			switch(m_Seq)
			{
			case eSEQ.IN:
				{
					// The wait counts down first, and progress only moves once it is used up.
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
			// Runs every frame, so the rotation keeps being rewritten from progress after the run
			// has ended.
			ComputeTransition();
		}
		//------------------------------------------------
		//G_IN
		//------------------------------------------------
		public override void In(float wait=0)
		{
			m_Seq	= eSEQ.IN;
			// Resets progress so In always starts from no rotation, or from the full angle when
			// reversed.
			m_Alpha = 0;
			m_Wait = wait;
			m_bBusy = true;
			Continue();
			// Applied at once so the starting angle shows before the first Update.
			ComputeTransition();
		}
		//------------------------------------------------
		//OUT
		//------------------------------------------------
		public override void Out(float wait=0)
		{
			m_Seq	= eSEQ.OUT;
			m_Alpha = 1f;
			m_Wait = wait;
			m_bBusy = true;
			Continue();
			ComputeTransition();
		}

		//------------------------------------------------
		//リバース
		//------------------------------------------------
		public void SetReverse(bool bReverse)
		{
			m_Reverse = bReverse;
		}

		//------------------------------------------------
		//ウェイト
		//------------------------------------------------
		public void SetWait(float wait)
		{
			// A wait set here is replaced by the wait argument of the next In or Out.
			m_Wait = wait;
		}

		//------------------------------------------------
		//回転率変化見ぇ奴セット
		//------------------------------------------------
		public void SetRotationTSpeed(float speed)
		{
			m_AlphaSpeed	= speed;
		}
		//------------------------------------------------
		//回転MAX
		//------------------------------------------------
		public void SetMaxRotationT(float max)
		{
			m_AlphaMax = max;
		}
		//------------------------------------------------
		//回転
		//------------------------------------------------
		public void SetMaxRotation(float rot)
		{
			m_Rot = rot;
		}
	}
}
