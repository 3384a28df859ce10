// Stand-in for the Google Mobile Ads Unity plugin's InterstitialAd (namespace GoogleMobileAds.Api):
// no ad network is here, so the ad loads as soon as it is asked for and, shown, is watched and
// closed (OnAdClosed).
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded = false;
        private bool destroyed = false;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            string failure = null;
            if (destroyed)
            {
                failure = "ad destroyed";
            }
            else if (!MobileAds.IsInitialized)
            {
                failure = "MobileAds not initialized";
            }
            if (failure != null)
            {
                loaded = false;
                Debug.Log("[Ads] Interstitial " + adUnitId + " failed to load: " + failure);
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs(failure));
                }
                return;
            }
            loaded = true;
            Debug.Log("[Ads] Interstitial " + adUnitId + " loaded");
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
        /// Shows the loaded ad, which is then used up, and closes it. Without a loaded ad nothing
        /// is shown.
        /// </summary>
        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("[Ads] Interstitial " + adUnitId + " not shown: no ad loaded");
                return;
            }
            loaded = false;
            Debug.Log("[Ads] Interstitial " + adUnitId + " shown and closed");
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
        }

        /// <summary>Frees the ad; it can no longer load or show.</summary>
        public void Destroy()
        {
            destroyed = true;
            loaded = false;
            Debug.Log("[Ads] Interstitial " + adUnitId + " destroyed");
        }
    }
}
