/*
 * Loads and shows AdMob banner, interstitial and rewarded video ads from one scene-wide instance.
 * Each ad kind has its own loading and loaded flags, and a new request goes out only when neither
 * flag is set. Rewarded video is the main path: ActivateIncrementalAdType subscribes the SDK
 * callbacks and issues the first request, and ShowVideoAdvert plays a loaded video. The started,
 * rewarded and closed callbacks then either raise GrantRewardEvent or report failure to UI, and
 * request the next video. DisableAds sets _bNoAds, which blocks new banner and interstitial
 * requests and banner showing, but not rewarded video.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;

public class AdManager : MonoBehaviour {
    public static AdManager instance = null;

    private static string ID_VIDEO_AD = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";
    private static string ID_BANNER_AD = "YOUR_BANNER_AD_UNIT_ID";
    private static string ID_INTERSTITIAL_AD = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    /// <summary>
    /// RequestVideoAd compares with &lt;=, so a counter of 0 through 3 still allows a load, and the
    /// request is refused once the counter reaches 4.
    /// </summary>
    private const short MAX_RETRIES = 3;

    //AD SECTION
    //AD VARIABLES
    BannerView _bannerView;
    InterstitialAd _interstitial;
    RewardBasedVideoAd _rewardBasedVideo;
    /// <summary>
    /// These flags are written both by public calls and by SDK callbacks. Loading and loaded are
    /// cleared by the load and fail callbacks, while beingWatched runs from ShowVideoAdvert until
    /// the closed callback.
    /// </summary>
    bool _adRewardedLoading = false;
    bool _adRewardedLoaded = false;
    bool _adRewardedBeingWatched = false;
    bool _adRewardedFailed = false;
    bool _adRewardedComplete = false;
    bool _adBannerLoaded = false;
    bool _adBannerLoading = false;
    bool _adInterstitialLoading = false;
    bool _adInterstitialLoaded = false;
    bool _adBannerHidden = true;
    /// <summary>
    /// Counts only refused video requests (inactive, offline or over the limit). Successful loads
    /// never raise it, and only ResetVideoAdRetries sets it back to zero.
    /// </summary>
    short _retriesVideoAd = 0;
    /// <summary>
    /// Set by ShowVideoAdvert so the analytics calls in the completed and rewarded paths can tag
    /// their event; cleared to NULL after each reward callback.
    /// </summary>
    AdRewardType _rewardType = AdRewardType.NULL;
    bool _bNoAds = false;
    bool _bannerAdsActivated = false;
    bool _videoAdsActivated = false;
    bool _interstitialAdsActivated = false;
    //GRANTREWARD EVENT SECTION
    //EVENT VARIABLES
    public delegate void _GrantReward();
    public static event _GrantReward GrantRewardEvent;
    //EVENT FUNCTIONS
    public void GetReward()
    {
        GrantRewardEvent();
    }

    public delegate void _FailedReward(string message);
    public static event _FailedReward FailedRewardEvent;
    public void FailedReward(string message)
    {
        FailedRewardEvent(message);
    }
    //AD UPDATER
    public short RetriesVideoAd {
        get {
            return _retriesVideoAd;
        }
    }

    //GENERAL SECTION
    //GENERAL FUNCTIONS
    // Use this for initialization
    void Awake () {
        //we can access this script from other codes
        if (instance == null)
        {
            instance = this;
        }
        else {
            Destroy(gameObject);
        }
    }

    //VIDEO REWARD FUNCTION
    //INITIALIZE AD
    void InitializeVideoAd() {
        // The SDK hands out one shared rewarded video object, so these handlers are added only
        // once, behind the activation check in ActivateIncrementalAdType.
        _rewardBasedVideo = RewardBasedVideoAd.Instance;
        _rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        _rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        _rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        _rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        _rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
    }

    //CREATE AD REQUEST
    AdRequest createAdRequest()
    {
        return new AdRequest.Builder()
                .Build();
    }
    //REQUEST VIDEO
    public void ResetVideoAdRetries() {
        _retriesVideoAd = 0;
        // Reloads at once only when no video is loading, playing or already waiting, so resetting
        // the counter never starts a second load.
        if (_adRewardedLoading == false && _adRewardedBeingWatched == false && _adRewardedLoaded == false)
        {
            RequestVideoAd();
        }
    }
    //REQUEST AD BANNER BANNER
    public bool IsBannerLoaded() {
        return _adBannerLoaded;
    }

    public void RequestBannerAd()
    {
        // A new banner is built only while ads are allowed, banners are activated, and the current
        // banner is hidden and neither loading nor loaded. After one loads, calls do nothing until
        // HandleBannerFailedToLoad clears the loaded flag.
        if (_bNoAds == false && _bannerAdsActivated == true && _adBannerHidden == true && _adBannerLoading == false && _adBannerLoaded == false)
        {
            if (_bannerView != null)
            {
                // Handlers are removed before Destroy so callbacks from the discarded view cannot
                // change the flags for the new one.
                _bannerView.OnAdLoaded -= HandleBannerLoaded;
                _bannerView.OnAdFailedToLoad -= HandleBannerFailedToLoad;
                _bannerView.Destroy();
                _bannerView = null;
            }
            _bannerView = new BannerView(ID_BANNER_AD, AdSize.Banner, AdPosition.Bottom);
            _bannerView.OnAdLoaded += HandleBannerLoaded;
            _bannerView.OnAdFailedToLoad += HandleBannerFailedToLoad;
            // Load a banner ad.
            _bannerView.LoadAd(createAdRequest());
            // Hidden straight after the request so the ad stays invisible until ShowBannerAdvert,
            // which also requires the loaded flag set by HandleBannerLoaded.
            _bannerView.Hide();
            _adBannerHidden = true;
            _adBannerLoading = true;
        }
    }
    //REQUEST AD INTERSTITIAL
    public void RequestInterstitialAd()
    {
        if (_bNoAds == false && _interstitialAdsActivated == true)
        {
            if (_adInterstitialLoaded == false && _adInterstitialLoading == false)
            {
                // A fresh InterstitialAd is built for each request; the flags block a second build
                // while one is loading or loaded.
                _interstitial = new InterstitialAd(ID_INTERSTITIAL_AD);
                _interstitial.OnAdLoaded += HandleInterstitialAdLoaded;
                _interstitial.OnAdFailedToLoad += HandleInterstitialAdFailedToLoad;
                _interstitial.LoadAd(createAdRequest());
                _adInterstitialLoading = true;
            }
        }
    }
    public bool RequestVideoAd()
    {
        if (_videoAdsActivated == true)
        {
            // Example: with the network up and the counter at 3 the load proceeds. At 4 it is
            // refused and the counter rises to 5, so ResetVideoAdRetries is needed before another
            // try.
            if (UI.instance.CheckNetworkConnection() == true && _retriesVideoAd <= MAX_RETRIES)
            {
                _rewardBasedVideo.LoadAd(createAdRequest(), ID_VIDEO_AD);
                _adRewardedLoading = true;
                return true;
            }
            else {
                _retriesVideoAd++;
                return false;
            }
        }
        else {
            _retriesVideoAd++;
            return false;
        }
    }

    //SHOW BANNER
    public void ShowBannerAdvert()
    {
        if (_bannerView != null && _bNoAds == false && _adBannerLoaded == true)
        {
                _bannerView.Show();
                _adBannerHidden = false;
        }
    }
    public bool ShowVideoAdvert(AdRewardType typeOfReward)
    {
        UI.instance.ToggleAdLoadingPanel();
        _rewardType = typeOfReward;
        if (_adRewardedLoaded == true)
        {
            // Marked as watched before Show so ResetVideoAdRetries and the closed callback see a
            // view in progress.
            _adRewardedBeingWatched = true;
            _adRewardedFailed = false;
            _rewardBasedVideo.Show();
            return true;
        }
        else {
            if (_adRewardedLoading == false) {
                RequestVideoAd();
            }
            return false;
        }
    }

    //REWARD VIDEO UTILITIES
    public bool IsRewardVideoLoaded() {
        return _adRewardedLoaded;
    }

    public bool IsRewardVideoLoading()
    {
        return _adRewardedLoading;
    }

    //FAILED AD FUNCTIONS
    public void SetAdFailed(bool bValue) {
        _adRewardedFailed = bValue;
    }

    public bool GetAdFailed() {
        return _adRewardedFailed;
    }

    //TOGGLE ADS
    public void DisableAds() {
        _bNoAds = true;
    }
    //VIDEO EVENTS
    //LOAD
    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        if (_rewardBasedVideo.IsLoaded() == true)
        {
            _adRewardedLoaded = true;
        }
        else {
            _adRewardedLoaded = false;
        }
        _adRewardedLoading = false;
    }
    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        _adRewardedLoading = false;
        _adRewardedLoaded = false;
    }
    public void HandleRewardBasedVideoStarted(object sender, System.EventArgs args){
        // Clearing failed and complete starts each view from a clean state; loaded is dropped
        // because a shown video cannot be shown again.
        _adRewardedFailed = false;
        _adRewardedComplete = false;
        _adRewardedLoaded = false;
    }
    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args) {
        _adRewardedLoaded = false;
        _adRewardedBeingWatched = false;
        // If the viewer closes before the rewarded callback set complete, the view counts as
        // failed and UI is told. Either way, the next video is requested straight away.
        if (_adRewardedComplete == false) {
            _adRewardedFailed = true;
            UI.instance.AdWatchedFailed();
        }
        RequestVideoAd();
    }

    public bool IsRewardVideoCompleted() {
        // Logs an analytics event on every call, but the wrapper records it only while the reward
        // type is still GETREWARD, which the rewarded callback clears.
        AnalyticsWrapper.Event_AdFinished(_rewardType);
        return _adRewardedComplete;
    }

    public bool IsRewardVideoBeingWatched()
    {
        return _adRewardedBeingWatched;
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // The reward is granted only when no failure was recorded for this view; the reward type
        // is then cleared whether or not it was granted.
        if (_adRewardedFailed == false)
        {
            _adRewardedComplete = true;
            AnalyticsWrapper.Event_AdRewarded(_rewardType);
            GrantRewardEvent();
        }
        _rewardType = AdRewardType.NULL;
    }
    
    public void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }

    //BANNER EVENTS
    public void HandleBannerLoaded(object sender, System.EventArgs args)
    {
        _adBannerLoaded = true;
        _adBannerLoading = false;
    }

    public void HandleBannerFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        _adBannerLoading = false;
        _adBannerLoaded = false;
    }

    //INTERSTITIAL EVENTS
    public void HandleInterstitialAdLoaded(object sender, System.EventArgs args)
    {
        _adInterstitialLoaded = true;
        _adInterstitialLoading = false;
    }

    public void HandleInterstitialAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        _adInterstitialLoaded = false;
        _adInterstitialLoading = false;
    }

    public void HandleInterstitialAdClosed(object sender, System.EventArgs args)
    {
        _adInterstitialLoaded = false;
        _adInterstitialLoading = false;
    }

    //GENERAL SECTION
    //GENERAL FUNCTIONS
    IEnumerator AdvertEnterLoop()
    {
        bool finished = false;
        while (!finished)
        {
            // The loop body runs once, so the coroutine just waits half a second and then requests
            // a video.
            yield return new WaitForSeconds(0.5f);
            finished = true;
        }
        RequestVideoAd();
    }

    public void ActivateIncrementalAdType() {
        // Guarded so the SDK handlers are subscribed and the first request is issued only on the
        // first activation.
        if (_videoAdsActivated == false) {
            _videoAdsActivated = true;
            InitializeVideoAd();
            RequestVideoAd();
        }
    }
}
