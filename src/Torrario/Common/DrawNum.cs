/*
 * Draws an integer as a row of digit sprites under one parent object. Create measures one digit's
 * width from the "0" sprite. NumDisp destroys the previous sprites and instantiates one per digit,
 * loading each from the base image name followed by that digit. The last value and width mode are
 * cached, so repeating the same input does nothing.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using Valrabex;
using Torrario.Common;

namespace Torrario.Common
{
	public class DrawNum : TorrarioGameObject
	{
		public enum eALIGN : int
	    {
	        CENTER = 0,
	        LEFT,
	        RIGHT
	    };

		private GameObject[] m_NumObjArray;  /* オブジェクト配列 */
		private uint m_Digit;                /* 桁数                   */
		private uint m_MaxDigit;             /* 最大桁数               */
		private Int64 m_SaveNum;             /* 表示番号保存           */
		/// <summary>
		/// Width mode used for m_SaveNum, so switching between SetNum and the zero-filled form
		/// redraws even when the number is unchanged.
		/// </summary>
		private uint m_SaveMaxDigit;
		private float m_Nw;
		private int m_OrderInLayer;
		eALIGN m_Align;
		string m_BaseNumImage;

		/* オブジェクト生成 */
		public static DrawNum Create(GameObject addObject, string baseNumImage, eALIGN align)
		{
			GameObject obj = new GameObject("DrawNum");
			DrawNum dnum = obj.AddComponent<DrawNum>();

			dnum.m_Nw = 0.1f;

			/* 桁の幅を取得 */
			GameObject faceObj = ResourceManager.GetObject(baseNumImage + "0");
			obj = GameObject.Instantiate(faceObj);
			SpriteRenderer sr = obj.GetComponent<SpriteRenderer>();
			Rect r = sr.sprite.textureRect;
			// Pixel width times 0.01 gives world units, so a 40-pixel-wide digit makes a step of
			// 0.4.
			dnum.m_Nw = r.width * 0.01f;
			GameObject.Destroy(obj);

			dnum.m_Align = align;
			dnum.m_BaseNumImage = baseNumImage;
			dnum.m_Digit = 0;
			dnum.m_MaxDigit = 0;
			dnum.m_OrderInLayer = 0;


			/* 親オブジェクト設定 */
			if(addObject)
			{
				dnum.transform.SetParent(addObject.transform);
				/* 親オブジェクト取得 */
				SpriteRenderer parentSr = addObject.GetComponent<SpriteRenderer>();
				if(parentSr)
				{
					dnum.m_OrderInLayer = parentSr.sortingOrder;
				}
			}

			Vector3 pos = new Vector3(0f, 0f, 0f);
			dnum.transform.localPosition = pos;
        	Vector3 scale = new Vector3(1f, 1f, 1f);
 			dnum.transform.localScale = scale;

			return dnum;
		}

		/* カラー設定ARGB */
		public void SetColorARGB(float a, float r, float g, float b)
		{
			Color col = new Color(r, g, b, a);
			SetColor(col);
		}

		/* 色設定 */
		public void SetColor(Color col)
		{
			// m_NumObjArray is null until the first SetNum or SetNumMaxDigitFillZero call, so this
			// must follow one of them.
			foreach(GameObject obj in m_NumObjArray)
			{
				SpriteRenderer sr = obj.GetComponent<SpriteRenderer>();
				sr.color = col;
			}
		}

		/* 数値　欠け部桁上げ*/
		public void SetNumMaxDigitFillZero(Int64 num, uint maxDigit)
		{
			/* 注：最大桁数を強制設定 */
			m_MaxDigit = maxDigit;
			// Pads with leading zeros up to maxDigit, so 42 with 4 draws 0042; a number with more
			// digits than that still shows them all.
			NumDisp(num);
		}

		/* 数値　欠け部桁下げ*/
		public void SetNum(Int64 num)
		{
			m_MaxDigit = 0;
			NumDisp(num);
		}

		public Int64 GetNum()
		{
			return m_SaveNum;
		}

		/* 数値表示 */
		private void NumDisp(Int64 num)
		{
			// Skips the rebuild when the same number is shown again with the same forced width.
			// m_Digit of 0 means nothing has been shown yet.
			if((m_Digit != 0) && (m_SaveNum == num) && (m_SaveMaxDigit == m_MaxDigit))
			{
				return;
			}
			m_SaveNum = num;
			m_SaveMaxDigit = m_MaxDigit;

			/* オブジェクト除去 */
			if(m_NumObjArray != null)
			{
				foreach(GameObject oldObj in m_NumObjArray)
				{
					GameObject.Destroy(oldObj);
				}
				m_NumObjArray = null;
			}

			/* 桁数をチェック */
			if(num == 0)
			{
				m_Digit = 1;
			}
			else
			{
				m_Digit = 0;
				// Walks the place values from 10^12 down to 1 and counts from the first nonzero
				// digit on. For 305, every place above 100 gives 0; then 3, 0 and 5 each count,
				// giving three digits.
				Int64 rota = 1000000000000L;	
				Int64 tmp = num;
				
				while(rota != 0)
				{
					Int64 rs = tmp / rota;
					tmp -= rs * rota;
					rota /= 10;
					/* 桁数をチェック */
					if (m_Digit >= 1)
					{
						m_Digit ++;
					}
					else if (rs != 0)
					{
						m_Digit ++;
					}
				}
			}

			/* 最大桁数設定の優先 */
			if(m_MaxDigit > m_Digit)
			{
				// A forced width replaces the counted width only when it is wider, so a number with
				// more digits still shows them all.
				m_Digit = m_MaxDigit;
			}

			/* 絵配列作成 */
			m_NumObjArray = new GameObject[m_Digit];
			
			/* 表示座標取得 */
			GameObject obj,newObj;
			Vector3 vec;
			vec.x = 0;
			vec.y = 0;
			vec.z = 0;
			float nw = m_Nw;

			/* 絵配置サイズ取得 */
			if(m_Align == eALIGN.RIGHT)
			{
				// The loop adds one step before every position, so the last digit's center lands
				// half a step left of the origin; with 3 digits at step 0.5 the centers are -1.25,
				// -0.75 and -0.25.
				vec.x -= (nw * m_Digit + nw*0.5f);
			}
			if(m_Align == eALIGN.LEFT)
			{
				vec.x += nw*0.5f;
			}
			if(m_Align == eALIGN.CENTER)
			{
				if(m_Digit > 1)
				{
					// Starts half the span to the left, so 3 digits at step 0.5 sit at -0.5, 0 and
					// 0.5.
					vec.x -= (nw * (m_Digit-1) * 0.5f);
				}
			}

			/* 数値計算・表示 */
			int disp = 0; /* 表示ロック */
			int first = 0; /* 最初の数 */
			Int64 rotat = 1;
			for(int i = 0; i < (m_Digit-1); i++)
			{
				rotat *= 10;
			}
			// With a forced width, every position is drawn, leading zeros included.
			if (m_MaxDigit > 0)
			{
				disp = 1;
			}
			for(int i = 0; i < m_Digit; i++)
			{
				if(m_Align == eALIGN.RIGHT){vec.x += nw;}
				/* 数値表示 */
				Int64 rs = num / rotat;
				if(i == (m_Digit-1))
				{
					// Reached when nothing has been drawn before the last position; for the value
					// 0 this forces a single 0 to show.
					if (disp == 0)
					{
						/* 最小桁 */
						disp = -1;
					}
				}
				if((disp != 0) || (rs != 0))
				{
					/* 最初に表示する前の処理 */
					if((disp <= 0) && (first != 0))
					{
						if(m_Align == eALIGN.RIGHT){vec.x -= nw;}
						vec.x += nw;
					}

					/* 最大桁判定 */
					if(first != 0)
					{
					}
					else
					{
						/* オブジェクト取得 */
						obj = ResourceManager.GetObject(m_BaseNumImage + rs);
						/* オブジェクト生成 */
						newObj = GameObject.Instantiate(obj);
						// Each digit sprite is a child of this object, so moving or scaling it
						// moves the whole number.
						newObj.transform.SetParent(this.transform);
						newObj.transform.localPosition = vec;
						Vector3 n_scale = new Vector3(1,1,1);
						newObj.transform.localScale = n_scale;

						SpriteRenderer sr = newObj.GetComponent<SpriteRenderer>();
						if(sr)
						{
							sr.sortingOrder = m_OrderInLayer;
						}

						m_NumObjArray[i] = newObj;
					}

					/* 最初判定をなくす */
					disp = 1;

					if(m_Align == eALIGN.LEFT){vec.x += nw;}
					if(m_Align == eALIGN.CENTER){vec.x += nw;}
				}
				/* 数値展開 */
				num -= rs * rotat;
				rotat /= 10;
			}
	    }

	};

} // Torrario.Common
