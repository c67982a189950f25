using System;
using UnityEngine.Events;

namespace NendUnityPlugin.AD.Native.Events
{
    /// <summary>
    /// A event listens at load of an native ad
    /// </summary>
    [Serializable]
    public class NativeAdViewEvent : UnityEvent<NendAdNativeView> {}

    /// <summary>
    /// A event listens at failing of loding an native ad
    /// </summary>
    [Serializable]
    public class NativeAdViewFailedToLoadEvent : UnityEvent<NendAdNativeView, int, string> {}
}
