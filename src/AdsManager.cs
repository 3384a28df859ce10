using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// Persistent singleton that loads AdMob rewarded and interstitial ads and turns a finished ad into
/// a game continuation.
/// </summary>
public class AdsManager : MonoBehaviour {

    private static AdsManager instance;

    // AdMob App Id

    private const string ADMOB_ANDROID_APP_ID = "ca-app-pub-0000000000000000~0000000000";
    private const string ADMOB_ANDROID_INTERSTITIAL_AD_ID = "ca-app-pub-0000000000000000/0000000000";
    private const string ADMOB_ANDROID_REWARDED_AD_ID = "ca-app-pub-0000000000000000/0000000000";

    public const string ADMOB_IOS_APP_ID = "ca-app-pub-0000000000000000~0000000000";
    private const string ADMOB_IOS_INTERSTITIAL_AD_ID = "ca-app-pub-0000000000000000/0000000000";
    private const string ADMOB_IOS_REWARDED_AD_ID = "ca-app-pub-0000000000000000/0000000000";

    private const string ADMOB_ANDROID_PREMIUM_APP_ID = "ca-app-pub-0000000000000000~0000000000";
    private const string ADMOB_ANDROID_PREMIUM_REWARDED_AD_ID = "ca-app-pub-0000000000000000/0000000000";

    public const string ADMOB_IOS_PREMIUM_APP_ID = "ca-app-pub-0000000000000000~0000000000";
    private const string ADMOB_IOS_PREMIUM_REWARDED_AD_ID = "ca-app-pub-0000000000000000/0000000000";

    private const string IOS_TEST_DEVICE = "YOUR_TEST_DEVICE_ID";

    // Ad control variables
    private bool isInitialized = false;

    private RewardBasedVideoAd adMobRewardedVideo;
    private bool adMobRewardedVideoIsReady = false;

    private InterstitialAd adMobInterstitialVideo;
    private bool adMobInterstitialVideoIsReady = false;

    // Return ad variables
    private bool interstitialRentShopShown = false;
    private bool interstitialEndDayShown = false;

    /// <summary>
    /// These flags are set from AdMob callbacks; ContinueAfterAd picks them up and runs the game
    /// action.
    /// </summary>
    private bool rewardedFreeGiftShown = false;
    private bool rewardedAuctionShown = false;

    /// ===================== ///
    /// InterstitialAdForEndDay
    /// ===================== ///

    private const float END_DAY_AD_WAIT_SECONDS = 240f;

    /// <summary>
    /// After a failed load, the next request waits 60 seconds.
    /// </summary>
    private const float ADMOB_LOAD_FAILED_WAIT_SECONDS = 60f;

    [SerializeField]
    private float lastSeenEndDayAdTime;

    // Singleton
    public static AdsManager Instance {
        get {
            return instance;
        }
    }

    public bool IsInitialized {
        get {
            return isInitialized;
        }
    }

    public bool IsInterstitialAdReady {
        get {
            return AdMobAdIsReady(true);
        }
    }

    public bool IsRewardedAdReady {
        get {
            return AdMobAdIsReady(false);
        }
    }

    private void ResetLastSeenEndDayAd() {
        lastSeenEndDayAdTime = Time.time;
    }

    private bool IsPassedEnoughTimeForEndDayAd() {
        // Time.time counts from app start, so the first end-day ad is possible only 240 seconds
        // after Start.
        return (Time.time - AdsManager.Instance.lastSeenEndDayAdTime) >= END_DAY_AD_WAIT_SECONDS;
    }

    private void Awake() {

        // Sesingleton pattern
        if (instance != null && instance != this) {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        instance = this;
    }

    private void Start() {
        InitializeAds();

        // Initialize EndDayAd variables
        ResetLastSeenEndDayAd();

        // One loop handles every ad continuation on Unity's main thread.
        StartCoroutine(ContinueAfterAd());
    }

    private void OnDestroy() {
        
        // Stop Coroutines
        StopCoroutine(LoadAdMobInterstitialVideo());
        StopCoroutine(LoadAdMobRewardedVideo());
        StopCoroutine(ContinueAfterAd());
        Debug.Log("AdsManager Coroutines stopped");
    }

    /// <summary>
    /// Waits for any flag, then handles one flag per pass, in fixed priority order; others are
    /// handled on later frames.
    /// </summary>
    private IEnumerator ContinueAfterAd() {
        while(true) {
            yield return new WaitUntil(() => (interstitialRentShopShown || interstitialEndDayShown || rewardedFreeGiftShown || rewardedAuctionShown));

            if (interstitialRentShopShown) {
                interstitialRentShopShown = false;
                // FindObjectOfType needs the matching window to still be in the scene when the
                // flag is handled.
                FindObjectOfType<ShopRentWindowCanvas>().RentShop();
            }

            else if (interstitialEndDayShown) {
                interstitialEndDayShown = false;
                ResetLastSeenEndDayAd();
                FindObjectOfType<EndDayManager>().ExecuteContinueEndDay();
            }

            else if (rewardedFreeGiftShown) {
                rewardedFreeGiftShown = false;
                FindObjectOfType<RewardAdWindowCanvas>().RewardEventAdIsOK();
            }

            else if (rewardedAuctionShown) {
                rewardedAuctionShown = false;
                FindObjectOfType<AuctionAdWindowCanvas>().AuctionEventAdIsOK();
            }

            else {
                string message = "Don't know what to do in ContinueAfterAd";
                Debug.LogError(message);
                // The WaitUntil guarantees at least one flag is set, so this branch is never
                // reached.
                throw new UnityException(message);
            }
        }
    }

    /// <summary>
    /// Returns if interstitial ads are shown, because of AdMob policy for child-directed apps.
    /// https://developers.google.com/admob/ios/targeting
    /// https://support.google.com/admob/thread/15620214
    /// </summary>
    public static bool InterstitialAdsAreShown() {
        // Every branch returns false, so interstitials are off on all platforms and the
        // interstitial paths below take the skip route.
        if (Utils.IsAndroidPlatformOrTarget()) {
            return false;
        }
        if (Utils.IsIOSPlatformOrTarget()) {
            return false;
        }
        return false;
    }

    /// <summary>
    /// Returns if the end day interstitial ad will be shown.
    /// </summary>
    public static bool EndDayInterstitialAdWillBeShown() {
        // Not needed or doesnt have internet connection -> continue
        if (!AdsManager.InterstitialAdsAreShown()) {
            return false;
        }

        // Enough seconds have passed, show ad
        if (AdsManager.Instance.IsPassedEnoughTimeForEndDayAd()) {
            return true;
        }

        // Don't show any ad
        return false;
    }

    public void InitializeAds() {

        // Ads are set up only on mobile; the isInitialized flag makes repeat calls do nothing.
        if (Utils.IsMobilePlatform()) {

            // Initialize only if it's not initialized already
            if (!IsInitialized) {

                // Flag initialization
                isInitialized = true;

                // Setup admob
                MobileAds.SetiOSAppPauseOnBackground(true);

                // User must consider Android mobile_ads_preview managed as testing device configuration in AndroidManifest.xml!
                MobileAds.Initialize(GetAppId());

                // Initialize AdMob rewarded video
                InitializeAdMobRewardedVideo();

                // Initialize AdMob interstitials
                InitializeAdMobInterstitial();
            }
        } else {
            Debug.Log("This platform does not require ads initialization.");
        }
    }

    private string GetAppId() {
        if (Utils.IsAndroidPlatformOrTarget()) {
            // Both platforms use the premium app and rewarded ids.
            return ADMOB_ANDROID_PREMIUM_APP_ID;
        }
        if (Utils.IsIOSPlatformOrTarget()) {
            return ADMOB_IOS_PREMIUM_APP_ID;
        }
        string message = "Trying to retrieve Admob appId for invalid platform!";
        Debug.LogError(message);
        throw new UnityException(message);
    }

    private string GetAdId(bool isInterstitial) {
        if (Utils.IsAndroidPlatformOrTarget()) {
            // Throws for interstitial ids on both platforms; InterstitialAdsAreShown returning
            // false keeps interstitial requests from being made.
            if (isInterstitial) {
                string message2 = "Trying to retrieve Admob adId interstitial for Android Premium app";
                Debug.LogError(message2);
                throw new UnityException(message2);
            }
            return ADMOB_ANDROID_PREMIUM_REWARDED_AD_ID;
        }
        if (Utils.IsIOSPlatformOrTarget()) {
            if (isInterstitial) {
                string message2 = "Trying to retrieve Admob adId interstitial for Android Premium app";
                Debug.LogError(message2);
                throw new UnityException(message2);
            }
            return ADMOB_IOS_PREMIUM_REWARDED_AD_ID;
        }
        string message = "Trying to retrieve Admob adId for invalid platform!";
        Debug.LogError(message);
        throw new UnityException(message);
    }

    private AdRequest BuildAdRequest() {
        return new AdRequest.Builder().Build();
    }

    /// <summary>
    /// Instantiaties the adMob interstitial and loads the first video if needed.
    /// </summary>
    private void InitializeAdMobInterstitial() {

        // Check if this platform doesn't need interstitial ads
        if (!InterstitialAdsAreShown()) {
            Debug.Log("This app does not require interstitial ads initialization.");
            return;
        }

        Debug.Log("AdMob Interstitial initialization started...");

        RequestAdMobInterstitialVideo();
    }

    /// <summary>
    /// Builds a new adMob Interstitial and tries to load another video
    /// </summary>
    private void RequestAdMobInterstitialVideo(bool waitBeforeRetry = false) {
        Debug.Log("Requesting AdMob Interstitial...");

        // Readiness is cleared before the old ad is destroyed so no caller shows a destroyed ad.
        adMobInterstitialVideoIsReady = false;

        if (adMobInterstitialVideo != null) {
            // Close handlers are detached so a reused handler cannot fire twice for one ad.
            adMobInterstitialVideo.OnAdClosed -= HandleAdMobInterstitialClosedForRentShop;
            adMobInterstitialVideo.OnAdClosed -= HandleAdMobInterstitialClosedForEndDay;
            adMobInterstitialVideo.Destroy();
        }

        adMobInterstitialVideo = new InterstitialAd(GetAdId(true));
        adMobInterstitialVideo.OnAdLoaded += HandleAdMobInterstitialLoaded;
        adMobInterstitialVideo.OnAdFailedToLoad += HandleAdMobInterstitialFailedToLoad;

        // Try to load an interstitial ad for the next time
        StartCoroutine(LoadAdMobInterstitialVideo(waitBeforeRetry));
    }
    private IEnumerator LoadAdMobInterstitialVideo(bool waitBeforeRetry = false) {
        if (Utils.IsMobilePlatform()) {

            if (waitBeforeRetry) {
                Debug.Log("Waiting for " + ADMOB_LOAD_FAILED_WAIT_SECONDS + " seconds before loading AdMob Interstitial...");
                // Spaces out retries after a failed load to 60 seconds.
                yield return new WaitForSeconds(ADMOB_LOAD_FAILED_WAIT_SECONDS);
            }

            Debug.Log("Loading AdMob Interstitial...");

            adMobInterstitialVideo.LoadAd(BuildAdRequest());
        } else {
            yield return null;
        }
    }
    /// <summary>
    /// Handles interstitial loaded event.
    /// </summary>
    public void HandleAdMobInterstitialLoaded(System.Object sender, EventArgs args) {
        Debug.Log("AdMob Interstitial loaded!");
        adMobInterstitialVideoIsReady = true;
    }

    /// <summary>
    /// Handles interstitial failed to load event. Requests a new interstitial to be loaded.
    /// </summary>
    public void HandleAdMobInterstitialFailedToLoad(System.Object sender, AdFailedToLoadEventArgs args) {
        Debug.Log("AdMob Interstitial failed to load (reason: " + args?.Message + "), requesting again!");
        // Retries forever, each time after the 60 second wait.
        RequestAdMobInterstitialVideo(waitBeforeRetry: true);
    }

    /// <summary>
    /// Instantiaties the adMob rewarded video and loads the first video if needed.
    /// </summary>
    private void InitializeAdMobRewardedVideo() {
        // Instantiate AdMob Free Gift RewardedVideo instance and setup delegates for events
        adMobRewardedVideo = RewardBasedVideoAd.Instance;
        adMobRewardedVideo.OnAdLoaded += HandleRewardedVideoLoaded;
        adMobRewardedVideo.OnAdFailedToLoad += HandleRewardedVideoFailedToLoad;
        Debug.Log("AdMob Free Gift RewardedVideo initialized!");

        RequestAdMobRewardedVideo();
    }

    private void RequestAdMobRewardedVideo(bool waitBeforeRetry = false) {
        Debug.Log("Requesting AdMob Free Gift RewardedVideo...");

        // Detaches all reward and close handlers, including ones never attached, so the next Show
        // starts with only the handlers it adds.
        adMobRewardedVideoIsReady = false;

        // Remove all events (if they exist)
        adMobRewardedVideo.OnAdRewarded -= HandleFreeGiftVideoRewarded;
        adMobRewardedVideo.OnAdClosed -= HandleFreeGiftVideoClosed;
        adMobRewardedVideo.OnAdRewarded -= HandleAuctionBuyVideoRewarded;
        adMobRewardedVideo.OnAdRewarded -= HandleAuctionSellVideoRewarded;
        adMobRewardedVideo.OnAdClosed -= HandleAuctionVideoClosed;
        
        // Try to load a rewarded ad for the next time
        StartCoroutine(LoadAdMobRewardedVideo(waitBeforeRetry));
    }
    private IEnumerator LoadAdMobRewardedVideo(bool waitBeforeRetry = false) {
        if (Utils.IsMobilePlatform()) {

            if (waitBeforeRetry) {
                Debug.Log("Waiting for " + ADMOB_LOAD_FAILED_WAIT_SECONDS + " seconds before loading AdMob Free Gift RewardedVideo...");
                yield return new WaitForSeconds(ADMOB_LOAD_FAILED_WAIT_SECONDS);
            }

            if (adMobRewardedVideo != null) {
                // The ad id goes with each load request because the shared instance has no id of
                // its own.
                adMobRewardedVideo.LoadAd(BuildAdRequest(), GetAdId(false));
            }
        } else {
            yield return null;
        }
    }
    /// <summary>
    /// Handles rewarded video loaded event.
    /// </summary>
    public void HandleRewardedVideoLoaded(System.Object sender, EventArgs args) {
        adMobRewardedVideoIsReady = true;
        Debug.Log("AdMob RewardedVideo loaded!");
    }

    /// <summary>
    /// Handles rewarded video failed to load event. Requests a new video to be loaded.
    /// </summary>
    public void HandleRewardedVideoFailedToLoad(System.Object sender, AdFailedToLoadEventArgs args) {
        adMobRewardedVideoIsReady = false;
        Debug.Log("AdMob RewardedVideo failed to load (reason: " + args?.Message + "), requesting again!");
        // Each failure schedules another delayed reload.
        RequestAdMobRewardedVideo(waitBeforeRetry: true);
    }

    private bool AdMobAdIsReady(bool isInterstitial) {
        if (Utils.IsMobilePlatform()) {
            if (isInterstitial) {
                return adMobInterstitialVideoIsReady && adMobInterstitialVideo != null && adMobInterstitialVideo.IsLoaded();
            }
            return adMobRewardedVideoIsReady && adMobRewardedVideo != null && adMobRewardedVideo.IsLoaded();
        }
        // In the Editor an ad counts as ready so flows can be tested without AdMob.
        if (Application.isEditor) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Call to show an interstitial ad on ShopRent windows. Start shop rent continuation if ad is skipped.
    /// </summary>
    public void ShowInterstitialAdToRentShop() {
        // Check if is needed
        if (!InterstitialAdsAreShown() || Application.isEditor) {
            // Skipped ad still sets the flag, so renting the shop goes on as if the ad had been
            // watched.
            interstitialRentShopShown = true;
            return;
        }

        // Check if video was loaded
        if (AdMobAdIsReady(isInterstitial: true)) {
            adMobInterstitialVideo.OnAdClosed += HandleAdMobInterstitialClosedForRentShop;
            adMobInterstitialVideo.Show();
        } else {
            // Test connection for platform different than desktop Editor
            if (ConnectivityCheckerManager.Instance.InternetIsAvailable) {
                // Online but no ad loaded: the rent goes on anyway and connectivity is checked
                // again.
                interstitialRentShopShown = true;
                ConnectivityCheckerManager.Instance.TestConnection();
            }
            // No internet connection -> show rent failed message
            else {
                // Offline: the window shows the failure and the rent does not go on.
                FindObjectOfType<ShopRentWindowCanvas>().AdNotShown();
            }

            AnalyticsService.AdNotShown(AnalyticsService.AdType.I_BUY_SHOP, isInitialized, false, ConnectivityCheckerManager.Instance.InternetIsAvailable);

            RequestAdMobInterstitialVideo();
        }
    }

    public void HandleAdMobInterstitialClosedForRentShop(System.Object sender, EventArgs args) {
        AnalyticsService.AdShown(AnalyticsService.AdType.I_BUY_SHOP);
        // The flag is set when the ad closes, so the rent goes on even if the user closes it
        // early.
        interstitialRentShopShown = true;
        RequestAdMobInterstitialVideo();
    }

    /// <summary>
    /// Call to show an interstitial ad on End Day. Start end day continuation if ad is skipped.
    /// </summary>
    public void ShowInterstitialAdForEndDay() {
        // Check if is needed
        if (!InterstitialAdsAreShown() || Application.isEditor) {
            // With interstitials off the end day always goes on at once through ContinueAfterAd.
            interstitialEndDayShown = true;
            return;
        }

        // Check if video was loaded
        if (AdMobAdIsReady(isInterstitial: true)) {
            adMobInterstitialVideo.OnAdClosed += HandleAdMobInterstitialClosedForEndDay;
            adMobInterstitialVideo.Show();
        } else {
            // Test connection for platform different than desktop Editor
            if (ConnectivityCheckerManager.Instance.InternetIsAvailable) {
                interstitialEndDayShown = true;
                ConnectivityCheckerManager.Instance.TestConnection();
            }
            // No internet connection -> show end day failed message
            else {
                FindObjectOfType<EndDayManager>().AdNotShown();
            }

            AnalyticsService.AdNotShown(AnalyticsService.AdType.I_END_DAY, isInitialized, false, ConnectivityCheckerManager.Instance.InternetIsAvailable);
        }
    }

    public void HandleAdMobInterstitialClosedForEndDay(System.Object sender, EventArgs args) {
        AnalyticsService.AdShown(AnalyticsService.AdType.I_END_DAY);
        // Setting the flag also resets the 240 second timer in ContinueAfterAd.
        interstitialEndDayShown = true;
        RequestAdMobInterstitialVideo();
    }

    /// <summary>
    /// Call to show an rewarded ad on FreeGift to get reward. Start free gift continuation if ad is skipped.
    /// </summary>
    public void ShowRewardedAdForFreeGift() {
        // Skip if Editor or Windows is active
        if (Application.isEditor || Utils.IsWindows64PlatformOrTarget()) {
            rewardedFreeGiftShown = true;
            return;
        }

        // Check if video was loaded
        if (AdMobAdIsReady(isInterstitial: false) && adMobRewardedVideo != null && adMobRewardedVideo.IsLoaded()) {
            // The reward handler runs only when AdMob reports a full watch; closing early gives no
            // gift.
            adMobRewardedVideo.OnAdRewarded += HandleFreeGiftVideoRewarded;
            adMobRewardedVideo.OnAdClosed += HandleFreeGiftVideoClosed;
            adMobRewardedVideo.Show();
        } else {
            // With no ad ready the gift is refused; there is no online fallback as with
            // interstitials.
            FindObjectOfType<RewardAdWindowCanvas>().RewardEventAdIsNotOK();
            AnalyticsService.AdNotShown(AnalyticsService.AdType.R_ARTICLE, isInitialized, false, ConnectivityCheckerManager.Instance.InternetIsAvailable);
        }
    }
    
    public void HandleFreeGiftVideoRewarded(System.Object sender, Reward args) {
        AnalyticsService.AdShown(AnalyticsService.AdType.R_ARTICLE);
        rewardedFreeGiftShown = true;
    }

    public void HandleFreeGiftVideoClosed(System.Object sender, EventArgs args) {
        Debug.Log("FreeGift - AdMob rewarded closed!");
        // Clean delegates and request another
        RequestAdMobRewardedVideo();
    }

    /// <summary>
    /// Call to show an rewarded ad on Auction to get reward. Start auction continuation if ad is needed, skipped or invalid.
    /// </summary>
    public void ShowRewardedAdForAuction(AuctionType auctionType) {
        // Skip
        if (Application.isEditor || Utils.IsWindows64PlatformOrTarget()) {
            rewardedAuctionShown = true;
            return;
        }

        // Check if video was loaded
        if (AdMobAdIsReady(isInterstitial: false) && adMobRewardedVideo != null && adMobRewardedVideo.IsLoaded()) {
            // Buy or sell decides which analytics type the reward records; both set the same
            // continuation flag.
            switch(auctionType) {
                case AuctionType.TO_BUY:
                    adMobRewardedVideo.OnAdRewarded += HandleAuctionBuyVideoRewarded;
                    break;
                case AuctionType.TO_SELL:
                    adMobRewardedVideo.OnAdRewarded += HandleAuctionSellVideoRewarded;
                    break;
                default:
                    // An unknown type still shows the ad, but no reward handler is attached, so
                    // watching it grants nothing.
                    Debug.LogError("Showing ad for unknown AuctionType " + auctionType.ToString());
                    break;
            }
            adMobRewardedVideo.OnAdClosed += HandleAuctionVideoClosed;
            adMobRewardedVideo.Show();
        } else {
            // Defaults to the buy type so an unknown auction type is still logged.
            AnalyticsService.AdType analyticsAdType = AnalyticsService.AdType.R_AUCTION_BUY;
            switch (auctionType) {
                case AuctionType.TO_BUY:
                    analyticsAdType = AnalyticsService.AdType.R_AUCTION_BUY;
                    break;
                case AuctionType.TO_SELL:
                    analyticsAdType = AnalyticsService.AdType.R_AUCTION_SELL;
                    break;
                default:
                    Debug.LogError("Ad was not ready for unknown AuctionType " + auctionType.ToString());
                    break;
            }
            FindObjectOfType<AuctionAdWindowCanvas>().AuctionEventAdIsNotOK();
            AnalyticsService.AdNotShown(analyticsAdType, isInitialized, false, ConnectivityCheckerManager.Instance.InternetIsAvailable);
        }
    }

    public void HandleAuctionBuyVideoRewarded(System.Object sender, Reward args) {
        AnalyticsService.AdShown(AnalyticsService.AdType.R_AUCTION_BUY);
        rewardedAuctionShown = true;
    }

    public void HandleAuctionSellVideoRewarded(System.Object sender, Reward args) {
        AnalyticsService.AdShown(AnalyticsService.AdType.R_AUCTION_SELL);
        rewardedAuctionShown = true;
    }

    public void HandleAuctionVideoClosed(System.Object sender, EventArgs args) {
        Debug.Log("Auction - AdMob rewarded closed!");
        // Clean delegates and request another
        RequestAdMobRewardedVideo();
    }
}
