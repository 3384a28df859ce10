// Stand-in for the Google Mobile Ads Unity plugin's MobileAds (namespace GoogleMobileAds.Api): no ad
// network is here, so initialisation is remembered and printed.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>Set by Initialize; ads load only after it.</summary>
        internal static bool IsInitialized { get; private set; }

        public static void Initialize(string appId)
        {
            IsInitialized = true;
            Debug.Log("[Ads] MobileAds initialized for app " + appId);
        }

        public static void SetiOSAppPauseOnBackground(bool pause)
        {
            Debug.Log("[Ads] Pause app in background while an ad shows on iOS: " + pause);
        }
    }
}
