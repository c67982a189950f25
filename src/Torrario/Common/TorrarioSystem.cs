using UnityEngine;

namespace Torrario
{
    namespace Common
    {
        public static class TorrarioSystem
        {
            public enum eLANGUAGE
            {
                JA,
                EN,
            }

            private static AndroidJavaObject m_tts;
            private static AndroidJavaObject m_tfb;
            private static AndroidJavaObject m_act = null;
            private static AndroidJavaClass m_unityPlayer;

            public static bool CheckCurrentLanguage( eLANGUAGE lang )
            {
                SystemLanguage sysLang = Application.systemLanguage;
                if( lang == eLANGUAGE.JA)
                {
                    if ( sysLang == SystemLanguage.Japanese )
                    {
                        return true;
                    }
                    return false;
                }
                else
                if( lang == eLANGUAGE.EN)
                {
                    if(sysLang == SystemLanguage.English )
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }


            public static void Init()
            {
                if (m_act == null )
                {
                    m_unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    m_act = m_unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                    if (m_tts == null)
                    {
                        m_tts = new AndroidJavaObject("org.torrario.TORRARIONative");
                    }
                    if (m_tfb == null)
                    {
                        m_tfb = new AndroidJavaObject("org.torrario.TORRARIOFacebook");
                    }
                }
                Torrario.Audio.AudioMan.Init();
            }

            public static  bool OpenExitDialog()
            {
                m_act.Call("TORRARIOExitDialog");
                return true;
            }

            public static bool ExitDialogPushOk()
            {
                bool ret= false;
                ret = m_act.Call<bool>("TORRARIOExitDialogPushOk");

                return ret;
            }
            public static bool ExitDialogPushCancel()
            {
                bool ret= false;
                ret = m_act.Call<bool>("TORRARIOExitDialogPushCancel");

                return ret;
            }

            public static bool isBackButtonPush()
            {
                if (UnityEngine.Application.platform == RuntimePlatform.Android)
                {
                    if (Input.GetKey(KeyCode.Escape) == true)
                    {
                        return true;
                    }
                }
                return false;
            }

            public static bool CheckInstallApp(string appname)
            {
                bool ret = false;
                if ( m_tts != null )
                {
                    ret=m_tts.Call<bool>("CheckInstallApp", appname);
                }

                return ret;
            }

            public static bool RunInstallApp(string uri, string mes)
            {
                if (m_tts != null)
                {
                    m_tts.Call("RunApp", uri, mes);
                }

                return true;
            }

            public static bool RunInstallAppSend(string pack, string mes,string img)
            {
                if (m_tts != null)
                {
                    m_tts.Call("RunAppSend", pack, mes,img);
                }

                return true;
            }
            public static void FBShare()
            {
                string jap = string.Empty;
                if (m_tfb != null)
                {
                    m_tfb.Call("ShareDialog", "test");
                }

            }

            public static string GetLocalDataPath()
            {
                string ret = string.Empty;

                if ( m_tts != null )
                {
                    ret = m_tts.Call<string>("GetLocalDataPath");
                }

                return ret;
            }
            public static string GetExternalLocalFilesPath()
            {
                string ret = string.Empty;

                if (m_tts != null)
                {
                    ret = m_tts.Call<string>("GetExternalFilesPath");
                }

                return ret;
            }
            public static string GetExternalLocalStoragePath()
            {
                string ret = string.Empty;

                if (m_tts != null)
                {
                    ret = m_tts.Call<string>("ExternalLocalStorageDirectory");
                }

                return ret;
            }

            public static string GetExternalLocalStoragePublicPath()
            {
                string ret = string.Empty;

                if( m_tts != null )
                {
                    ret = m_tts.Call<string>("GetExternalLocalStoragePublicPath");
                }

                return ret;
            }

            public static bool CheckPermission()
            {
                bool ret = true;

                return ret;
            }

            public static void RequestPermission()
            {
                m_act.Call("TORRARIORequestPermission");
            }

            public static int GetPermissionStatus()
            {
                int ret = 0;
                ret = m_act.Call<int>("TORRARIOGetPermissionStatus");
                return ret;
            }



            public static void AdMobShow()
            {
                m_act.Call("TORRARIOAdMobBannerAdShow");
            }

            public static void AdMobHide()
            {
                m_act.Call("TORRARIOAdMobBannerAdHide");
            }

            public static void AdMobMovieShow()
            {
                m_act.Call("TORRARIOAdMobVideoAdShow");
            }
            public static int AdMobMoviePlaying()
            {
                int ret = -1;
                ret = m_act.Call<int>("TORRARIOAdMobVideoAdPlaying");

                return ret;
            }

            public static bool AdMobMovieBusy()
            {
                bool ret = false;
                ret = m_act.Call<bool>("TORRARIOAdMobVideoAdBusy");

                return ret;
            }

            public static int AdMobMovieReward()
            {
                int ret = 0;
                ret = m_act.Call<int>("TORRARIOAdMobVideoAdReward");

                return ret;
            }
            
            public static void AdMobInterstitialShow()
            {
                m_act.Call("TORRARIOAdMobInterstitialAdShow");
            }

            public static bool AdMobInterstitialBusy()
            {
                bool ret = false;
                ret = m_act.Call<bool>("TORRARIOAdMobInterstitialAdBusy");

                return ret;
            }




            public static void GameServiceConnect()
            {
                m_act.Call("TORRARIOPlayGameConnect");
            }

            public static int GameServiceConnectResult()
            {
                int ret = 0;
                ret = m_act.Call<int>("TORRARIOPlayGameConnectResult");

                return ret;
            }

            public static bool GameServiceIsSignIn()
            {
                bool ret = false;
                ret = m_act.Call<bool>("TORRARIOPlayGameIsSignIn");

                return ret;
            }

            public static void GameServiceOpenLeaderboardsUI(string id)
            {
                m_act.Call("TORRARIOPlayGameOpenLeaderboardsUI", id);
            }
            public static bool GameServiceLeaderboardsUIBusy()
            {
                bool ret =  m_act.Call<bool>("TORRARIOPlayGameLeaderboardsUIBusy");

                return ret;
            }

            public static void GameServiceLeaderboardsSubmit( string id, long num )
            {
                m_act.Call("TORRARIOPlayGameLeaderboardsSubmit", id,num);
            }

            public static void GameServiceAchievementUnlock(string id)
            {
                m_act.Call("TORRARIOPlayGameAchievementUnlock", id);
            }

            public static bool GXPFBIsLogin()
            {
                bool ret = false;
                ret= m_act.Call<bool>("GXPFBIsLogIn");

                return ret;
            }

            public static void GXPFBLogin()
            {
                m_act.Call("GXPFBLogIn");
            }

            public static int GXPFBGetStatus()
            {
                int ret = -1;
                ret = m_act.Call<int>("GXPFBGetStatus");

                return ret;
            }

            public static void GXPFBShareDialog(string massage,string imagePath)
            {
                m_act.Call("GXPFBShareDialog",massage,imagePath);
            }


            public static void TORRARIOLineShareImage(string url, string imagePath)
            {
            }


            public static void TORRARIOShare(string message, string imagePath)
            {
                m_act.Call("TORRARIOShare", message, imagePath);
            }

            public static float FrameT( float inParam )
            {
                float ret = (inParam * 60.0f * Time.deltaTime);

                return ret;
            }
        }
    }
}
