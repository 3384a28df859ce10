// Stand-in for the Google Mobile Ads Unity plugin's RewardBasedVideoAd (namespace
// GoogleMobileAds.Api): no ad network is here, so an ad loads as soon as it is asked for and, shown,
// is watched to its end (OnAdRewarded) and closed (OnAdClosed).
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        private static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();

        private bool loaded = false;
        private string adUnitId;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        private RewardBasedVideoAd()
        {
        }

        /// <summary>The one rewarded video ad of the app.</summary>
        public static RewardBasedVideoAd Instance
        {
            get { return instance; }
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (!MobileAds.IsInitialized)
            {
                loaded = false;
                Debug.Log("[Ads] Rewarded video " + adUnitId + " failed to load: MobileAds not initialized");
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs("MobileAds not initialized"));
                }
                return;
            }
            this.adUnitId = adUnitId;
            loaded = true;
            Debug.Log("[Ads] Rewarded video " + adUnitId + " loaded");
            if (OnAdLoaded != null)
            {
                OnAdLoaded(this, EventArgs.Empty);
            }
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>
        /// Shows the loaded ad, which is then used up: it is watched to its end, so the reward is
        /// given, and closed. Without a loaded ad nothing is shown.
        /// </summary>
        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("[Ads] Rewarded video not shown: no ad loaded");
                return;
            }
            loaded = false;
            Debug.Log("[Ads] Rewarded video " + adUnitId + " shown and watched");
            if (OnAdRewarded != null)
            {
                OnAdRewarded(this, new Reward());
            }
            Debug.Log("[Ads] Rewarded video " + adUnitId + " closed");
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
        }
    }
}
