/*
 * Sets up Google Mobile Ads and keeps an interstitial ready to show. Awake publishes the component
 * as the static instance, initializes the SDK, attaches logging handlers to the shared
 * rewarded-video object, requests the first interstitial and then polls every five seconds,
 * re-requesting whenever the current one is not loaded. ShowInterstitial, called directly or after
 * a delay through ShowInterstitialCoroutine, shows the ad only when the static removeAds flag is
 * off and one is loaded, and reports each show to FBAnalyticsManager. The handler methods only
 * print what happened.
 */
using GoogleMobileAds.Api;
using System;
using System.Collections;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    public static AdsManager instance;
    private BannerView bannerView;
    public InterstitialAd interstitial;
    public RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// Static, so it applies to every AdsManager; within this class it is read only by
    /// ShowInterstitial.
    /// </summary>
    public static bool removeAds;

    public void Awake()
    {
        // Set first so callers can reach ShowInterstitial through instance; a later Awake on
        // another AdsManager replaces it.
        instance = this;

        string appId = "YOUR_ADMOB_APP_ID";

        MobileAds.SetiOSAppPauseOnBackground(true);

        MobileAds.Initialize(appId);
        // The rewarded-video object is a single shared instance, and the handlers attached below
        // only log its events.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;
        this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
        // The first request is made here so interstitial is non-null before CheckAds first runs
        // five seconds later.
        RequestInterstitial();
        // First call after 5 seconds, then every 5 seconds for the life of this component.
        InvokeRepeating("CheckAds", 5, 5);
    }


    private void CheckAds()
    {
        // Any interstitial not currently loaded, including one already shown and closed, is
        // replaced by a fresh request.
        if (!interstitial.IsLoaded())
        {
            RequestInterstitial();
        }
    }

    private AdRequest CreateAdRequest()
    {
        // Builds the request used by every interstitial load; the registered test device receives
        // test ads.
        return new AdRequest.Builder()
            .AddTestDevice("YOUR_TEST_DEVICE_ID")
            .Build();
    }

    // Instantiate Interstitial Ad
    public void RequestInterstitial()
    {
        // Main String
        string adUnitId1 = "YOUR_INTERSTITIAL_AD_UNIT_ID";

        // Clean up interstitial ad before creating a new one
        if (this.interstitial != null)
        {
            // The previous ad object is destroyed before the field is reassigned so its resources
            // are released.
            this.interstitial.Destroy();
        }

        // A new InterstitialAd starts with no handlers, so all five are attached again before
        // LoadAd.
        this.interstitial = new InterstitialAd(adUnitId1);

        // Called when an ad request has successfully loaded.
        this.interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
        // Called when an ad request failed to load.
        this.interstitial.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
        // Called when an ad is shown.
        this.interstitial.OnAdOpening += this.HandleInterstitialOpened;
        // Called when the ad is closed.
        this.interstitial.OnAdClosed += this.HandleInterstitialClosed;
        // Called when the ad click caused the user to leave the application.
        this.interstitial.OnAdLeavingApplication += this.HandleInterstitialLeftApplication;


        // Load Ad Request for Admob
        this.interstitial.LoadAd(this.CreateAdRequest());
    }

    public IEnumerator ShowInterstitialCoroutine(float time)
    {
        // Lets callers delay the show; StartCoroutine(ShowInterstitialCoroutine(2f)) shows about
        // two seconds later, if an ad is loaded by then.
        yield return new WaitForSeconds(time);
        ShowInterstitial();
    }

    // Button to show Interstitial if loaded into app
    public void ShowInterstitial()
    {
        if (removeAds)
        {
            return;
        }
        if (this.interstitial.IsLoaded())
        {
            this.interstitial.Show();
            // Logged only when Show is actually called, so analytics counts displayed ads, not
            // requests.
            FBAnalyticsManager.ShowInterstitial();
        }
    }

    #region BannerAdmob
    // Returns an event when Banner is loaded
    public void HandleAdLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLoaded event received");
    }
    // Returns an event when app fails to load Banner
    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " + args.Message);
    }
    // Example Event when Banner is clicked
    public void HandleAdOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");

    }
    // Example Event when closed
    public void HandleAdClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeftApplication event received");
    }
    #endregion

    #region InterstitialAdmob
    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLoaded event received");
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialOpened event received");
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialClosed event received");
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLeftApplication event received");
    }
    #endregion

    #region RewardAdmob
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleRewardBasedVideoFailedToLoad event received with message: "
                            + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
    }

    /// <summary>
    /// Only logs; no reward is granted in this class.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoRewarded event received.");
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }
    #endregion

}
