/*
 * Drives one shared full-screen fade overlay, optionally with a scaling mask, through static
 * state. Create must run first to build both objects, and Update must be called every frame to
 * step the running fade. Fading in raises the overlay alpha to 1 (covered). Fading out lowers it
 * to 0 and hides the overlay. Busy stays true until a run ends. With the MASK type the run is
 * timed by the mask scale moving between 10 and 0.
 */
using UnityEngine;using System.Collections;
using Torrario.Common;

/*
	フェードさせる奴
*/

namespace Valrabex.Common
{
	public static class FadeController
	{
		private static GameObject	m_FadeObj = null;
		private static GameObject	m_MskObj = null;
		/// <summary>
		/// Overlay alpha, from 0 (clear) to 1 (covered); it is also the guard that turns repeated
		/// FadeIn or FadeOut calls into no-ops.
		/// </summary>
		private static float		m_FadeT;
		/// <summary>
		/// Mask scale: 10 at the open end, 0 when fully closed.
		/// </summary>
		private static float		m_MaskT;
		private static float		m_FadeSpd;
		private static bool			m_bBusy;
		private static SpriteRenderer m_Spr = null;
		private static SpriteRenderer m_SprMskWrite = null;
		private static Color m_Col;
		private static FADETYPE m_Type;
		private static eSEQ m_Seq;		
		/*
			フェードのタイプ
		*/
		public enum FADETYPE
		{
			DEFAULT	= 0,
			MASK,
		}
		/*
			フェードのシーケンス
		*/
		private enum eSEQ
		{
			ACTIVE	= 0,
			IN,
			OUT,
		}
		/*
			更新処理 タイプ0
		*/
		private static void UpdateDefault()
		{
			switch(m_Seq)
			{
			case eSEQ.IN:
				{
					m_FadeT += TorrarioSystem.FrameT(m_FadeSpd);
					if(m_FadeT >= 1f)
					{
						m_FadeT = 1f;
						m_bBusy = false;
						m_Seq = eSEQ.ACTIVE;
					}
					m_Col.a = m_FadeT;
					m_Spr.color = m_Col;
				}
				break;
			case eSEQ.OUT:
				{
					m_FadeT -= TorrarioSystem.FrameT(m_FadeSpd);
					if(m_FadeT <= 0f)
					{
						m_bBusy = false;
						m_FadeObj.SetActive(false);
						m_Seq = eSEQ.ACTIVE;
					}
					m_Col.a = m_FadeT;
					m_Spr.color = m_Col;
				}
				break;
			}
		}
		/*
			更新処理 タイプ1
		*/
		private static void UpdateMask()
		{
			switch(m_Seq)
			{
			case eSEQ.IN:
				{
					// In MASK mode the alpha rises at a fixed rate, not m_FadeSpd. The run ends
					// when the mask reaches 0, even if the alpha is not yet 1.
					m_FadeT += TorrarioSystem.FrameT(0.1f);
					if(m_FadeT >= 1f)
					{
						m_FadeT = 1f;
					}

					m_MaskT -= TorrarioSystem.FrameT(0.4f);
					if(m_MaskT <= 0f)
					{
						m_MaskT = 0f;
						m_bBusy = false;
						m_Seq = eSEQ.ACTIVE;
					}
					m_MskObj.transform.localScale	= new Vector3(m_MaskT,m_MaskT,1f);
					m_Col.a = m_FadeT;
					m_Spr.color = m_Col;
				}
				break;
			case eSEQ.OUT:
				{
					// The overlay colour is unchanged while the mask grows; alpha is reset to 0
					// only when the mask reaches 10 and both objects are hidden.
					m_MaskT += TorrarioSystem.FrameT(0.4f);
					if(m_MaskT >= 10f)
					{
						m_MaskT = 10f;
						m_FadeT = 0f;
						m_bBusy = false;
						m_FadeObj.SetActive(false);
						m_MskObj.SetActive(false);
						m_Seq = eSEQ.ACTIVE;
					}
					m_MskObj.transform.localScale	= new Vector3(m_MaskT,m_MaskT,1f);
					m_Spr.color = m_Col;
				}
				break;
			}
		}
		/*
			更新処理とはまさにこれのことである
		*/
		public static void Update()
		{
			// The type set by the last FadeSet, FadeIn or FadeOut call picks which update runs.
			if(m_Type == FADETYPE.DEFAULT)
			{
				UpdateDefault();
			}
			if(m_Type == FADETYPE.MASK)
			{
				UpdateMask();
			}
		}
		/*
			生成 1つしか作られない予定デす
		*/
		public static void Create()
		{
			// Only one overlay is ever built; later calls keep the existing objects and settings.
			if(m_FadeObj != null)
			{
				return;
			}
			var res = ResourceManager.GetObject("square16_St");
			m_FadeObj = GameObject.Instantiate(res);
			m_FadeObj.transform.localPosition	= new Vector3(0f,0f,DispPriority.FADE);
			float width = 48f;
			float height = 78.125f;
			m_FadeObj.transform.localScale	= new Vector3(width,height,1f);
			m_FadeObj.SetActive(false);
			m_Spr	= m_FadeObj.GetComponent<SpriteRenderer>();
			// The overlay sorts above the mask, which uses -1.
			m_Spr.sortingOrder = 10;
			m_FadeT = 0f;
			m_MaskT = 0f;
			m_FadeSpd = 0.01f;
			m_Col = new Color(1,1,1,m_FadeT);
			
			res = ResourceManager.GetObject("C_100_msk");
			m_MskObj = GameObject.Instantiate(res);
			m_MskObj.transform.localPosition	= new Vector3(0f,0f,1f);
			m_MskObj.SetActive(false);
			m_SprMskWrite = m_MskObj.GetComponent<SpriteRenderer>();
			m_SprMskWrite.sortingOrder = -1;
			m_bBusy = false;
			m_Seq = eSEQ.ACTIVE;
			
		}
		/*
			Object Active
		*/
		private static void ObjectActive()
		{
			if(m_Type == FADETYPE.MASK)
			{
				m_FadeObj.SetActive(true);
				m_MskObj.SetActive(true);
			}
			else
			{
				m_FadeObj.SetActive(true);
			}
		}
		/*
			色とか
		*/
		public static void FadeSet(FADETYPE type,Color col)
		{
			// Jumps straight to fully covered in the given colour. A FadeIn after this returns at
			// once, and a FadeOut clears from here.
			m_FadeT = 1f;
			m_Col.r = col.r;
			m_Col.g = col.g;
			m_Col.b = col.b;
			m_Col.a = m_FadeT;
			m_Spr.color = m_Col;
			m_Type = type;
			ObjectActive();
		}
		/*
			フェードスピード
		*/
		public static void SetFadeSpeed(float spd)
		{
			m_FadeSpd = spd;
		}
		/*
			FADE IN
		*/
		public static void FadeIn(FADETYPE type)
		{
			// Already covered: nothing starts and Busy keeps its current value.
			if(m_FadeT >= 1f)
			{
				return;
			}
			m_Type = type;
			ObjectActive();
			if(m_Type == FADETYPE.MASK)
			{
				// A MASK fade-in starts the mask at scale 10 and shrinks it.
				m_MaskT = 10f;
			}
			m_bBusy = true;
			m_Seq = eSEQ.IN;
		}
		/*
			FADE OUT
		*/
		public static void FadeOut(FADETYPE type)
		{
			if(m_FadeT <= 0f)
			{
				return;
			}
			m_Type = type;
			ObjectActive();
			m_bBusy = true;
			m_Seq = eSEQ.OUT;
		}
		/*
			STT気のスタート度数で
		*/
		public static void FadeOutWithT(FADETYPE type,float startT)
		{
			// The start alpha is set before the usual guard. A startT of 0 or below makes FadeOut
			// return without starting, while 0.6 fades out from 60% cover.
			m_FadeT = startT;
			FadeOut(type);
		}
		/*
			フェードするの。
		*/
		public static bool Busy()
		{
			return m_bBusy;
		}
	}
}
