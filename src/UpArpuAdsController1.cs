/*
 * UpArpu-backed ad controller. A static constructor creates one persistent instance, whose Awake
 * initialises the SDK. Interstitial, reward video and banner each follow the same load pattern:
 * skip if a request is in flight, cancel any pending retry timer, retry in 30 seconds when
 * offline, and otherwise mark loading, attach a listener once and send the request. Private
 * listener classes receive the SDK callbacks, clear the loading state, schedule a retry on failure
 * and raise the base class's Action callbacks. Interstitials track loading and retries per
 * placement id; reward video and banner use single flags and timers.
 */
using System.Collections.Generic;
using UnityEngine;
using UpArpuAds.Api;
using UnityEngine.SocialPlatforms;

public class UpArpuAdsController1 : AdsControllerBase
{
    public static UpArpuAdsController1 instance;

    /// <summary>
    /// Default interstitial id, used wherever unitID is empty.
    /// </summary>
    public string interstitialID =  "YOUR_INTERSTITIAL_PLACEMENT_ID";

    public string interstitialID_wakeup = "YOUR_WAKEUP_INTERSTITIAL_PLACEMENT_ID";

    public string videoID = "YOUR_REWARDED_VIDEO_PLACEMENT_ID";
    
    public string bannerID = "YOUR_BANNER_PLACEMENT_ID";
    
    /// <summary>
    /// Seconds to wait before retrying an offline or failed load.
    /// </summary>
    private const float retryTimeInterval = 30f;

    /// <summary>
    /// Ids with an interstitial request in flight. A repeat load for one of them is skipped until
    /// its load or fail callback removes it.
    /// </summary>
    List<string> loadingInterstitialIds = new List<string>();

    /// <summary>
    /// Pending retry timer per interstitial id, at most one each, so a timer can be cancelled when
    /// a new load starts.
    /// </summary>
    Dictionary<string,Timer> interstitialTimers = new Dictionary<string, Timer>();
    
    /// <summary>
    /// True from the request until the load or fail callback; it blocks duplicate reward video
    /// requests.
    /// </summary>
    private bool isLoadingRewardVideo;

    /// <summary>
    /// True from the banner request until onAdLoad or onAdLoadFail.
    /// </summary>
    private bool isLoadingBanner;

    private Timer rewardVideoTimer;

    private Timer bannerTimer;


    private bool isVideoPlaying;
    
    private bool isInterstitialPlaying;

    /// <summary>
    /// Runs on first access to instance, as in AdsControllerBase.getAdsController. AddComponent
    /// runs Awake and so starts SDK init.
    /// </summary>
    static UpArpuAdsController1()
    {
        var go = new GameObject("UpArpuAdsController");
        DontDestroyOnLoad(go);
        instance = go.AddComponent<UpArpuAdsController1>();
    }
    
    /// <summary>
    /// The listener must exist before initSDK, which is handed it.
    /// </summary>
    private void Awake()
    {
        initListener = new SDKInitListener();
        initSDK();
    }

    private void initSDK()
    {
        UpArpuSDKAPI.initSDK("YOUR_UPARPU_APP_ID", "YOUR_UPARPU_APP_KEY", initListener);
    }

    /// <summary>
    /// An empty unitID falls back to interstitialID. Returns false without showing when that id has
    /// no ad ready.
    /// </summary>
    public override bool showInterstitial(string unitID = "")
    {
        string ID = unitID == string.Empty? interstitialID:unitID;
        if (isInterstitialReady(ID))
        {
            UpArpuInterstitialAd.Instance.showInterstitialAd(ID);
            isInterstitialPlaying = true;
            Debug.LogWarning("dev uparpu show interstitial  ");
            return true;
        }
        return false;
    }

    public override bool isInterstitialReady(string unitID = "")
    {
        return UpArpuInterstitialAd.Instance.hasInterstitialAdReady(unitID == string.Empty? interstitialID:unitID);
    }

    /// <summary>
    /// Order matters here. The in-flight check stops duplicate requests, then any pending retry for
    /// this id is cancelled so only one timer per id remains. When offline, a 30-second retry is
    /// stored instead of sending a request.
    /// </summary>
    public override void loadInterstitial(string unitID = "")
    {
        string id = unitID == string.Empty? interstitialID:unitID;
        if (loadingInterstitialIds.Contains(id))
        {
            Debug.LogError("dev uparpu 插页请求id-"+id+ "正在请求，该请求跳过");
            return;
        }

        if (interstitialTimers.ContainsKey(id))
        {
            interstitialTimers[id].Cancel();
            interstitialTimers.Remove(id);
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Timer t = Timer.Register(retryTimeInterval, () => { loadInterstitial(id); });
            interstitialTimers.Add(id,t);
            return;
        }

        // Marked before the request so a second call arriving before the callback is skipped.
        loadingInterstitialIds.Add(id);
        // The listener is created and attached only once, on the first online request.
        if (interstitialListener == null)
        {
            interstitialListener = new InterstitialListener();
            UpArpuInterstitialAd.Instance.setListener(interstitialListener);
        }
        
        UpArpuInterstitialAd.Instance.loadInterstitialAd(id);
    }

   

    public override bool isRewardVideoReady()
    {
        return UpArpuRewardedVideo.Instance.hasAdReady(videoID);
    }

    /// <summary>
    /// Schedules loadRewardedVideo 2 seconds after showing so the next video starts loading; the
    /// loading flag keeps it to one request.
    /// </summary>
    public override bool showRewardVideo()
    {
        if (isRewardVideoReady())
        {
            UpArpuRewardedVideo.Instance.showAd(videoID);
            isVideoPlaying = true;
            Timer.Register(2f, () => { loadRewardedVideo();});
            return true;
        }
        return false;
    }

    public override void loadRewardedVideo()
    {
        if (isLoadingRewardVideo)
        {
            return;
        }

        // Cancelling first keeps at most one retry alive. A retry that fires calls this method
        // again and re-checks connectivity.
        if (rewardVideoTimer !=null)
        {
            rewardVideoTimer.Cancel();
            rewardVideoTimer = null;
        }
        
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            rewardVideoTimer = Timer.Register(retryTimeInterval, () => { loadRewardedVideo(); });
            return;
        }
        
        isLoadingRewardVideo = true;
        
        if (rewardVideoListener == null)
        {
            rewardVideoListener = new RewardVideoListener();
            UpArpuRewardedVideo.Instance.setListener(rewardVideoListener);
        }
        
        UpArpuRewardedVideo.Instance.loadVideoAd(videoID);
    }

    

    /// <summary>
    /// This only requests the banner; it is displayed in the listener's onAdLoad.
    /// </summary>
    public override void showBanner()
    {
        if (isLoadingBanner)
        {
            return;
        }

        if (bannerTimer != null)
        {
            bannerTimer.Cancel();
            bannerTimer = null;
        }
        
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            bannerTimer = Timer.Register(retryTimeInterval, () => { showBanner(); });
            return;
        }
        
        isLoadingBanner = true;
        if (bannerListener == null)
        {
            bannerListener = new BannerListener();
            UpArpuBannerAd.Instance.setListener(bannerListener);
        }
        UpArpuBannerAd.Instance.loadBannerAd(bannerID);
    }

    /// <summary>
    /// true goes through showBanner, so the banner appears only after a fresh load. false hides and
    /// cleans the banner for bannerID.
    /// </summary>
    public override void setBannerVisibility(bool visible)
    {
        if (visible)
        {
            showBanner();
            Debug.LogError("dev uparpu banner setBannerVisibility:true");
        }
        else
        {
            UpArpuBannerAd.Instance.hideBannerAd(bannerID);
            UpArpuBannerAd.Instance.cleanBannerAd(bannerID);
            Debug.LogError("dev uparpu banner setBannerVisibility:false");
        }
    }

    public override void removeBanner()
    {
        UpArpuBannerAd.Instance.hideBannerAd(bannerID);
        UpArpuBannerAd.Instance.cleanBannerAd(bannerID);
    }

    /// <summary>
    /// Scales a rect from design resolution to screen pixels, truncating to int. Example: design
    /// 1080x1920 on a 720x1280 screen gives ratio 0.667, so x 540 becomes 360.
    /// </summary>
    public UpArpuRect TransformRect(Rect rect, int designWidth, int designHeight)
    {
        var wRatio = (float)Screen.width / designWidth;
        var hRatio = (float)Screen.height / designHeight;
       return new UpArpuRect((int)(rect.x * wRatio), (int)(rect.y * hRatio), (int)(rect.width * wRatio), (int)(rect.height * hRatio));
    }

    
    private UpArpuAds.Api.UpArpuRect bannerRect;
    
    /// <summary>
    /// Only logs the init result; nothing here waits for it before loading.
    /// </summary>
    private class SDKInitListener : UpArpuSDKInitListener
    {
        public void initSuccess()
        {
            Debug.LogError("uparpu sdk inited");
        }

        public void initFail(string message)
        {
            Debug.LogError ("uparpu sdk init failed:" + message);
        }
    }

    private SDKInitListener initListener;

    private InterstitialListener interstitialListener;

    private RewardVideoListener rewardVideoListener;

    private UpArpuBannerAdListener bannerListener;
    
    private class InterstitialListener : UpArpuInterstitialAdListener
    {
        /// <summary>
        /// Clears the in-flight mark so later loadInterstitial calls for this id can request again.
        /// </summary>
        public void onInterstitialAdLoad(string unitId)
        {
            instance.loadingInterstitialIds.Remove(unitId);
            Debug.LogError("dev uparpu Interstitial loaded:" + unitId);
        }

        /// <summary>
        /// Frees the id and registers a 30-second retry. Any older entry for the id is removed
        /// first so that Add does not throw on a duplicate key.
        /// </summary>
        public void onInterstitialAdLoadFail(string unitId, string code, string message)
        {
            Debug.LogError("dev uparpu Interstitial failed to load: " + message+"   ads id="+unitId);
            instance.loadingInterstitialIds.Remove(unitId);

            Timer t = Timer.Register(retryTimeInterval, () => { instance.loadInterstitial(unitId); });
            if (instance.interstitialTimers.ContainsKey(unitId))
            {
                instance.interstitialTimers.Remove(unitId);
            }
            instance.interstitialTimers.Add(unitId,t);
        }

        /// <summary>
        /// Raises the base close callback first, which AdsManager handles, then immediately
        /// requests the next interstitial for the same id.
        /// </summary>
        public void onInterstitialAdClose(string unitId)
        {
            if (instance.onInterstitialClosed != null)
            {
                instance.onInterstitialClosed();
            }

            instance.isInterstitialPlaying = false;
            instance.loadInterstitial(unitId);
        }

        public void onInterstitialAdShow(string unitId)
        {
           Debug.LogError("dev uparpu onInterstitialAdShow");
        }

        public void onInterstitialAdFailedToShow(string unitId)
        {
            Debug.LogError("dev uparpu onInterstitialAdFailedToShow");
        }

        /// <summary>
        /// Forwarded to the base click callback if it has a subscriber.
        /// </summary>
        public void onInterstitialAdClick(string unitId)
        {
            Debug.LogError("dev uparpu onInterstitialAdClick");
            if (instance.onInterstitialClick != null)
            {
                instance.onInterstitialClick();
            }
        }

        public void onInterstitialAdStartPlayingVideo(string unitId)
        {
            Debug.LogError("dev uparpu onInterstitialAdStartPlayingVideo");
        }

        public void onInterstitialAdEndPlayingVideo(string unitId)
        {
            Debug.LogError("dev uparpu onInterstitialAdEndPlayingVideo");
        }

        public void onInterstitialAdFailedToPlayVideo(string unitId, string code, string message)
        {
            Debug.LogError("dev uparpu onInterstitialAdFailedToPlayVideo");
        }
    }

    private class RewardVideoListener : UpArpuRewardedVideoListener
    {
        /// <summary>
        /// Clears the loading flag, then forwards to the base callback, which AdsManager re-raises
        /// on the main thread.
        /// </summary>
        public void onRewardedVideoAdLoaded(string unitId)
        {
            instance.isLoadingRewardVideo = false;
            
            Debug.LogError("dev uparpu rewardVideo loaded");
            if (instance.onRewardVideoLoaded != null)
            {
                instance.onRewardVideoLoaded();
            }
        }

        /// <summary>
        /// Frees the flag and stores a 30-second retry in rewardVideoTimer, which the next
        /// loadRewardedVideo call cancels.
        /// </summary>
        public void onRewardedVideoAdLoadFail(string unitId, string code, string message)
        {
            Debug.LogError("dev uparpu rewardVideo.VideoAdError + " + message);
            instance.isLoadingRewardVideo = false;
            instance.rewardVideoTimer = Timer.Register(retryTimeInterval, () => { instance.loadRewardedVideo(); });
        }

        /// <summary>
        /// When isReward is true, complete is raised before close. AdsManager relies on this order:
        /// it sets rewarded on complete and reads it on close.
        /// </summary>
        public void onRewardedVideoAdPlayClosed(string unitId, bool isReward)
        {
            if (isReward)
            {
                if (instance.onRewardVideoComplete != null)
                {
                    instance.onRewardVideoComplete();
                }
                Debug.LogError("dev uparpu rewardvideo reward");
            }
            if (instance.onRewardVideoClose != null)
            {
                instance.onRewardVideoClose();
            }
            instance.isVideoPlaying = false;
            Debug.LogError("dev uparpu rewardvideo close");
        }

        public void onRewardedVideoAdPlayStart(string unitId)
        {
            Debug.LogError("dev uparpu onRewardedVideoAdPlayStart");
        }

        public void onRewardedVideoAdPlayEnd(string unitId)
        {
            Debug.LogError("dev uparpu onRewardedVideoAdPlayEnd");
        }

        public void onRewardedVideoAdPlayFail(string unitId, string code, string message)
        {
            Debug.LogError("dev uparpu onRewardedVideoAdPlayFail");
        }

        public void onRewardedVideoAdPlayClicked(string unitId)
        {
            Debug.LogError("dev uparpu onRewardedVideoAdPlayClicked");
            if (instance.onRewardVideoClick != null)
            {
                instance.onRewardVideoClick();
            }
        }
    }

    private class BannerListener : UpArpuBannerAdListener
    {
        /// <summary>
        /// Shows an 800x150 banner centred horizontally. For example, a 1080-wide screen gives x =
        /// (1080-800)/2 = 140 and y = Screen.height - 150; a screen narrower than 800 gives a
        /// negative x.
        /// </summary>
        public void onAdLoad(string unitId)
        {
            Debug.LogError("dev uparpu banner广告加载成功");
            instance.bannerRect = new UpArpuRect((Screen.width - 800)/2, Screen.height - 150, 800, 150);
            UpArpuBannerAd.Instance.showBannerAd(instance.bannerID,instance.bannerRect);
            instance.isLoadingBanner = false;
        }

        /// <summary>
        /// Frees the flag and retries showBanner after 30 seconds through bannerTimer.
        /// </summary>
        public void onAdLoadFail(string unitId, string code, string message)
        {
            Debug.LogError("dev uparpu banner广告加载失败:" + message);
            instance.isLoadingBanner = false;
            instance.bannerTimer = Timer.Register(retryTimeInterval, () => { instance.showBanner(); });
        }

        public void onAdImpress(string unitId)
        {
            Debug.LogError("dev uparpu banner onAdImpress");
        }

        public void onAdClick(string unitId)
        {
            Debug.LogError("dev uparpu banner onAdClick");
        }

        public void onAdAutoRefresh(string unitId)
        {
            Debug.LogError("dev uparpu banner onAdAutoRefresh");
        }

        public void onAdAutoRefreshFail(string unitId, string code, string message)
        {
            Debug.LogError("dev uparpu banner onAdAutoRefreshFail");
        }

        public void onAdClose(string unitId)
        {
            Debug.LogError("dev uparpu banner onAdClose");
        }
    }
}
