/*
 * Grabs the whole screen as a PNG once per request. Setting g_Cap makes the next OnPostRender read
 * the pixels, keep the texture and PNG bytes in static fields, and write the bytes to the file
 * whose full path CapturePath builds.
 */
using UnityEngine;
using Torrario.System;


namespace Valrabex.Common
{
	public sealed class ScreenCapture : MonoBehaviour
	{
		void Start()
		{
		}

		void Awake()
		{
		}

		void Update()
		{
		}

		void OnPostRender()						//カメラなくても呼ばれるよ
		{

			// Runs only when g_Cap has been set. The flag is cleared at the end even when the file
			// could not be opened.
			if (!g_Cap)
			{
				return;
			}

			if (m_Tex2D != null )
			{
				Destroy(m_Tex2D);
				m_Tex2D = null;
				m_TexByte = null;
			}

			//　スクリーンショット可能な場所でなければ失敗してるよ
			TorrarioFileObject gfo = TorrarioFile.Instance.Open2(_FNAME, TorrarioFile.eACCESSMODE.W);

			if (gfo!=null)
			{
				// UnityEngine.Screen is written out in full because Valrabex.Screen would
				// otherwise be found first.
				Texture2D img = new Texture2D(UnityEngine.Screen.width, UnityEngine.Screen.height, TextureFormat.ARGB32, false);

				img.ReadPixels(new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), 0, 0);
				img.Apply();

				m_TexByte = img.EncodeToPNG();
				m_Tex2D = img;

				 gfo.WriteByte(m_TexByte);
				 gfo.Close();
			}

			g_Cap = false;
		}

		//どこにあるよ？プラットフォーム依存・・です
		public static string CapturePath()
		{
			string savePath = TorrarioFile.GetSavePath2();
			if (savePath.Length == 0)
			{
				return savePath;
			}

			string targetPath = savePath + "/" + _FNAME;

			return targetPath;
		}

		public static Texture2D GetTex2D()
		{
			return m_Tex2D;
		}

		public static byte[] GetTexByte()
		{
			return m_TexByte;
		}

		float m_Dt;
		public static bool g_Cap = false;

		static string _FNAME = "friend100cap.png";
		static Texture2D m_Tex2D;
		static byte[] m_TexByte;
	}
}
