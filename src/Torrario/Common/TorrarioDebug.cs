using UnityEngine;


namespace Torrario
{
    namespace Common
    {
        public static class TorrarioDebug
        {
            public static void Log(string mes)
            {
#if NDEBUG
#else
						UnityEngine.Debug.Log(mes);
#endif
        }

#if !ORG
            public static void LogFormat(string format, params object[] args)
            {
#if NDEBUG
#else
                UnityEngine.Debug.LogFormat(format, args);
#endif
            }
#endif
        }
    }
}
