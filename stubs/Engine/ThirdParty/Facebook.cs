// Stand-in for the Facebook SDK's FB: Init marks it initialized and calls back at once; ActivateApp
// is logged as one line; nothing is sent.
using System;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Action onInitComplete, Action<bool> onHideUnity)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            Debug.Log("FB.ActivateApp");
        }
    }
}
