/*
 * Wraps either a legacy TextMesh or a TextMeshPro label behind one set of setters. Create and
 * CreateTMP each build a new object, attach their text component, run the shared Initialize for
 * parenting and sorting, and then load a font from the BOOT group. They default to empty, opaque
 * black text at font size 100. Every setter tests the TextMeshPro reference first and otherwise
 * writes to the TextMesh, and a DrawText made by either factory has only one of the two set.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using Valrabex;
using Torrario.Common;
using TMPro;

namespace Torrario.Common
{
	public class DrawText : TorrarioGameObject
	{
		public enum eALIGN : int
	    {
	        CENTER = 0,
	        LEFT,
	        TOP_LEFT,
	        RIGHT
	    };

		public enum eSTYLE : int
	    {
	        BOLD = 0,
	        BOLDANDITALIC,
	        ITALIC,
	        NORMAL
	    };

		private GameObject[] m_NumObjArray;  /* オブジェクト配列 */
		private uint m_Digit;                /* 桁数                   */
		private Int64 m_SaveNum;             /* 表示番号保存           */

		eALIGN m_Align;
		eSTYLE m_Style;

		TextMesh m_TextMesh;
		TextMeshPro m_TextMeshPro;

		float m_BaseScale;
		string m_FontName;

		public DrawText()
		{
		}

		/// <summary>
		/// Shared first step of both factories: a new root-level object named DrawText that carries
		/// this component and nothing else.
		/// </summary>
		private static DrawText CreateDrawText()
		{
			GameObject obj = new GameObject("DrawText");
			DrawText dtext = obj.AddComponent<DrawText>();
			return dtext;
		}

		private void Initialize(GameObject addObject, eALIGN align)
		{
			m_Align = align;
			/* 親オブジェクト設定 */
			if(addObject)
			{
				transform.SetParent(addObject.transform);
				/* 親オブジェクト取得 */
				Renderer parentSr = addObject.GetComponent<Renderer>();
				if(parentSr != null)
				{
					// When the parent has a renderer, this object must already have one, which is
					// why both factories add their text component before calling Initialize. The
					// label then draws on the parent's sorting layer and order.
					Renderer thisSr = gameObject.GetComponent<Renderer>();
					thisSr.sortingLayerName = parentSr.sortingLayerName;
					thisSr.sortingOrder = parentSr.sortingOrder;
				}
			}

			Vector3 pos = new Vector3(0f, 0f, 0f);
			transform.localPosition = pos;
			/* 基本スケール間隔 0.1fで、 fontsize 100の標準的なドット絵実寸基準 に合わす*/
        	m_BaseScale = 1;	
			Vector3 scale = new Vector3(m_BaseScale, m_BaseScale, 1f);
 			transform.localScale = scale;

			m_Style = eSTYLE.NORMAL;
		}

		/* オブジェクト生成 */
		public static DrawText Create(GameObject addObject, eALIGN align)
		{
			DrawText dtext = CreateDrawText();
			GameObject obj = dtext.gameObject;

			obj.AddComponent<TextMesh>();

			dtext.Initialize(addObject, align);

			// TextMesh brings its own MeshRenderer, which is fetched here so the font's material
			// can be assigned to it.
			TextMesh textMesh = obj.GetComponent<TextMesh>();
			MeshRenderer textRender = obj.GetComponent<MeshRenderer>();

			dtext.m_TextMesh = textMesh;

			/* フォント取得 */
			ResObjectFont resObj = ResourceManager.GetFontObject("BOOT", "font1");
			Font font = resObj.mResFont;
			textRender.material = resObj.mResFontMaterial;

			textMesh.font = font;
			// Center is the default; the checks below override it for LEFT, TOP_LEFT and RIGHT.
			textMesh.alignment = TextAlignment.Center;
			textMesh.anchor = TextAnchor.MiddleCenter;
			if(dtext.m_Align == eALIGN.LEFT)
			{
				textMesh.alignment = TextAlignment.Left;
				textMesh.anchor = TextAnchor.MiddleLeft;
			}
			if(dtext.m_Align == eALIGN.TOP_LEFT)
			{
				textMesh.alignment = TextAlignment.Left;
				textMesh.anchor = TextAnchor.UpperLeft;
			}
			if(dtext.m_Align == eALIGN.RIGHT)
			{
				textMesh.alignment = TextAlignment.Right;
				textMesh.anchor = TextAnchor.MiddleRight;
			}
			textMesh.text = string.Empty;
			textMesh.color = new Color(0f, 0f, 0f, 1f);
			textMesh.fontSize = 100;
			textMesh.characterSize = 0.1f;	//fontsize100で0.1基準
			textMesh.lineSpacing = 1;
			textMesh.fontStyle = FontStyle.Normal;

			return dtext;
		}

		/* オブジェクト生成TextMeshPro */
		public static DrawText CreateTMP(GameObject addObject, eALIGN align)
		{
			DrawText dtext = CreateDrawText();
			GameObject obj = dtext.gameObject;

			TextMeshPro tmPro = obj.AddComponent<TextMeshPro>();

			dtext.Initialize(addObject, align);
			/* 基本スケール間隔を正規化　0.1fで、 fontsize 100の標準的なドット絵実寸基準 に合わす*/
        	dtext.m_BaseScale /= 10;	
			// m_BaseScale is now 0.1, so this applies 0.1, and every later SetScale value is
			// multiplied by that same 0.1.
			dtext.SetScale(1.0f);

			dtext.m_TextMeshPro = tmPro;

			/* フォント取得 */
			ResObjectFont resObj = ResourceManager.GetFontObject("BOOT", "font2");
			TMP_FontAsset font = resObj.mResTMPFont;
			tmPro.font = font;
			tmPro.fontSharedMaterial = resObj.mResFontMaterial;
			/* canvas伸縮にするため */
			tmPro.rectTransform.sizeDelta = new Vector2(0, 0);
			if(dtext.m_Align == eALIGN.CENTER)
			{
				tmPro.alignment = TextAlignmentOptions.Center;
			}
			if(dtext.m_Align == eALIGN.LEFT)
			{
				tmPro.alignment = TextAlignmentOptions.Left;
			}

			if(dtext.m_Align == eALIGN.TOP_LEFT)
			{
				tmPro.alignment = TextAlignmentOptions.TopLeft;
			}

			if(dtext.m_Align == eALIGN.RIGHT)
			{
				tmPro.alignment = TextAlignmentOptions.Right;
			}
			tmPro.text = string.Empty;
			tmPro.color = new Color(0f, 0f, 0f, 1f);
			tmPro.fontSize = 100;
			tmPro.characterSpacing = 0.0f;
			tmPro.lineSpacing = 1;
			tmPro.fontStyle = FontStyles.Normal;
			// With wrapping off, lines break only where the text itself contains line breaks.
			tmPro.enableWordWrapping = false;

			return dtext;
		}

		public void SetText(string text)
		{
			// Unity's bool test on a component is false when the reference is null or destroyed,
			// so labels made by Create fall through to the TextMesh.
			if(m_TextMeshPro)
			{
				m_TextMeshPro.text = text;
				return;
			}
			m_TextMesh.text = text;
		}

		/* カラー設定ARGB */
		public void SetColorARGB(float a, float r, float g, float b)
		{
			if(m_TextMeshPro)
			{
				m_TextMeshPro.color = new Color(r, g, b, a);
				return;
			}
			m_TextMesh.color = new Color(r, g, b, a);
		}

		public void SetFontSize(int size)
		{
			if(m_TextMeshPro)
			{
				m_TextMeshPro.fontSize = size;
				return;
			}
			m_TextMesh.fontSize = size;
		}

		/// <summary>
		/// Each style maps to its counterpart in whichever backend is set; a value outside the four
		/// enum members changes nothing.
		/// </summary>
		public void SetFontStyle(eSTYLE style)
		{
			if(style == eSTYLE.BOLD)
			{
				if(m_TextMeshPro)
				{
					m_TextMeshPro.fontStyle = FontStyles.Bold;
					return;
				}
				m_TextMesh.fontStyle = FontStyle.Bold;
			}

			if(style == eSTYLE.BOLDANDITALIC)
			{
				if(m_TextMeshPro)
				{
					m_TextMeshPro.fontStyle = FontStyles.Bold | FontStyles.Italic;
					return;
				}
				m_TextMesh.fontStyle = FontStyle.BoldAndItalic;
			}

			if(style == eSTYLE.ITALIC)
			{
				if(m_TextMeshPro)
				{
					m_TextMeshPro.fontStyle = FontStyles.Italic;
					return;
				}
				m_TextMesh.fontStyle = FontStyle.Italic;
			}

			if(style == eSTYLE.NORMAL)
			{
				if(m_TextMeshPro)
				{
					m_TextMeshPro.fontStyle = FontStyles.Normal;
					return;
				}
				m_TextMesh.fontStyle = FontStyle.Normal;
			}
		}

		public void SetLineSpacing(float lineSpacing)
		{
			if(m_TextMeshPro)
			{
				m_TextMeshPro.lineSpacing = lineSpacing;
				return;
			}
			m_TextMesh.lineSpacing = lineSpacing;
		}

		public override void SetScale(float scale)
		{
			// Scales relative to the base, so SetScale(2) gives 2 on a TextMesh label and 0.2 on a
			// TextMeshPro label.
			base.SetScale(m_BaseScale * scale);
		}

	};

} // Torrario.Common
