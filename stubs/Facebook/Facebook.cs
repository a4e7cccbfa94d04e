// Stand-in for the Facebook SDK for Unity: initialisation, and app events written to the console.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Completes at once and never calls onHideUnity; the real SDK calls back later.
        /// </summary>
        public static void Init(Action onInitComplete, Action<bool> onHideUnity)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp() { Debug.Log("[facebook] app activated"); }

        public static void LogPurchase(float price, string currency, Dictionary<string, object> parameters)
        {
            Debug.Log("[facebook] purchase logged: " + price.ToString(CultureInfo.InvariantCulture));
        }
    }
}
