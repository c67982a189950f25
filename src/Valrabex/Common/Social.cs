/*
 * Sends a share request for the captured screenshot to LINE, Twitter, Facebook or the platform
 * share menu, using the path or bytes that ScreenCapture left. Every route except Facebook
 * finishes within the PostMessage call. Facebook starts a nested state machine that Update must
 * keep calling once per frame: it first checks the login, then shows a share dialog, and each step
 * polls the native status. IsBusy reports that machine only while Facebook was the last type
 * posted.
 */
using UnityEngine;
using Torrario.Common;

namespace Valrabex.Common
{
	public static class TouchPriority
	{
		public static int MOVIE_MENU = 8;						//誰かが使うかもしれない
		public static int EVENT_MENU = 9;						//マルチなどで使用中
		public static int SOCIAL_MENU = 10;
	}

	public static class Social
	{
		static FaceBook m_FaceBook = new FaceBook();

		public static void Init()
		{
			m_FaceBook.Init();
		}

		public enum eTYPE
		{
			LINE = 0,
			TWITTER = 1,
			FACEBOOK = 2,       //Unity5
			SHARE_MENU = 3,		//uGUIの機能でXperia以外対応させてみる
		};

		private static void PostMessageLine()
		{
			m_CurrentType = eTYPE.LINE;
			string msg = "test";
			string imgPath = ScreenCapture.CapturePath();

			TorrarioSystem.TORRARIOShare(msg, imgPath);
		}

		private static void PostMessageTwitter()
		{
			m_CurrentType = eTYPE.TWITTER;
			string msg = "test";
			string imgPath = ScreenCapture.CapturePath();

			string packageName = "com.twitter.android";

			// With the app installed, the text and image go to it. Otherwise a web tweet page
			// opens with the URL-escaped text only and no image.
			if (TorrarioSystem.CheckInstallApp(packageName))
			{
				TorrarioSystem.RunInstallAppSend(packageName, msg, imgPath);
			}
			else
			{
				string webAddress = "http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(msg, System.Text.Encoding.UTF8);
				Application.OpenURL(webAddress);
			}
		}

		private static void PostMessageFacebook()
		{
			m_CurrentType = eTYPE.FACEBOOK;

			string msg = "test";
			byte[] imgByte = ScreenCapture.GetTexByte();
			
			m_FaceBook.Share(msg, imgByte);
		}


		private static void PostMessageShareMenu()
		{
			m_CurrentType = eTYPE.SHARE_MENU;
			string shareText = "トモダチ100人つくり隊";
			// Any language other than Japanese gets the English text.
			if (!TorrarioSystem.CheckCurrentLanguage(TorrarioSystem.eLANGUAGE.JA))
			{
				shareText = "mission of make 100 friends";
			}


			string imgPath = ScreenCapture.CapturePath();			//共通化できますよ・・

			TorrarioSystem.TORRARIOShare(shareText, imgPath);

		}

		//各機能ごとに呼ばないといけないよが吸収できる感じですね
		public static void PostMessage(eTYPE type)
		{
			if (type == eTYPE.LINE)
			{
				PostMessageLine();
			}
			if (type == eTYPE.TWITTER)
			{
				PostMessageTwitter();
			}
			if (type == eTYPE.FACEBOOK)
			{
				PostMessageFacebook();
			}
			if (type == eTYPE.SHARE_MENU)
			{
				PostMessageShareMenu();
			}

		}

		public static void Update()
		{
			m_FaceBook.Update();
		}


		static eTYPE m_CurrentType;

		public static bool IsBusy()
		{
			// Reports busy only when the last type posted was Facebook; every other type returns
			// false at once.
			if (m_CurrentType == eTYPE.FACEBOOK)					//FBだけは成否確認必要ですよ
			{
				if (m_FaceBook.Busy())
				{
					return true;
				}
			}

			return false;
		}

		class FaceBook
		{
			eSEQ m_Seq;
			int m_SubSeq;
			bool m_Busy;
			int m_FBResult;

			string m_Msg;
			byte[] m_ImgByte;

			enum eSEQ
			{
				IDLE,
				CHECK_LOGIN,
				SHARE_IMAGE,
				FINISH,
			};

			void OnInitComplete()
			{
				TorrarioDebug.Log("FBB----OnInitComplete");
			}
			void OnHideUnity(bool isGameShown)
			{
				TorrarioDebug.Log("FBB ----OnHideUnity");
			}

			/// <summary>
			/// Two calls make one share. With m_SubSeq 0 it opens the dialog for the capture file
			/// and moves to 1; each later call polls the status until it is nonzero. Returning
			/// false ends SHARE_IMAGE, and with no image bytes it returns false before any dialog
			/// opens.
			/// </summary>
			bool ShareImage()
			{
				if (m_SubSeq == 0)
				{
					if (m_ImgByte == null)
					{
						m_SubSeq = 0;
						return false;
					}

					m_FBResult = 0;              //一旦初期化
					TorrarioDebug.Log("FBB ShareImage:FB.API");

					// Share Dialogを表示する
					string path = ScreenCapture.CapturePath();
					TorrarioSystem.GXPFBShareDialog("test", path);

					m_SubSeq = 1;
					return true;
				}
				else if (m_SubSeq == 1)
				{
					// Polls the dialog's result, as CheckLogin polls the login's; 0 means it is
					// still open.
					m_FBResult = TorrarioSystem.GXPFBGetStatus();
					if (m_FBResult == 0)
					{
						return true;
					}
					else
					{
						m_SubSeq = 0;
						return false;
					}
				}

				if (m_FBResult == 0)
				{
					return true;
				}
				m_SubSeq = 0;
				return false;
			}


			/// <summary>
			/// Returns true while the login is still pending. If already logged in, it sets
			/// m_FBResult to 1 and returns false at once. Otherwise it starts a login and polls the
			/// status, where 0 means waiting and any other value ends the check.
			/// </summary>
			bool CheckLogin()
			{
				if (m_SubSeq == 0)
				{
					if (!TorrarioSystem.GXPFBIsLogin())
					{
						TorrarioDebug.Log("FBB LogInWithPublishPermissions");
						TorrarioSystem.GXPFBLogin();

						m_FBResult = 0;
						m_SubSeq = 1;
						return true;
					}
					else
					{
						TorrarioDebug.Log("FBB CheckLogin: Login success");
						m_FBResult = 1;
						return false;
					}
				}

				m_FBResult = TorrarioSystem.GXPFBGetStatus();
				if (m_FBResult != 0)
				{
					m_SubSeq = 0;
					return false;
				}

				return true;
			}

			public void Init()
			{
				m_Seq = eSEQ.IDLE;
				m_SubSeq = 0;
				m_Busy = false;
				m_FBResult = 0;
			}

			public void Update()
			{
				switch (m_Seq)
				{
				//アプリ初回起動時にログインはお手伝いするけど、関係共有許可しない限り投稿はできまセン
				case eSEQ.CHECK_LOGIN:
						if (!CheckLogin())
						{
							// A negative result or 2 ends the share. Any other result, such as 1
							// when already logged in, goes on to the dialog.
							if (m_FBResult < 0 || m_FBResult == 2)
							{
								m_Seq = eSEQ.FINISH;
							}
							else
							{
								m_Seq = eSEQ.SHARE_IMAGE;
							}
						}
						break;
				case eSEQ.SHARE_IMAGE:
						if (!ShareImage())
						{
							m_Seq = eSEQ.FINISH;
						}
						break;
				// FINISH takes one more Update call before Busy turns false.
				case eSEQ.FINISH:
						m_Busy = false;
						m_Seq = eSEQ.IDLE;
						break;

				default:
					break;
				}

			}

			public bool Busy()
			{
				return m_Busy;
			}

			public void Share(string msg, byte[] imageByte)
			{
				// Resets both sequence counters, so a new share starts from the login check even
				// if one was in progress.
				m_Busy = true;
				m_SubSeq = 0;
				m_FBResult = 0;
				m_Msg = msg;
				m_ImgByte = imageByte;
				m_Seq = eSEQ.CHECK_LOGIN;

			}

		};
	}
};
