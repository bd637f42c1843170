/*
 * Game-facing ad facade over the controller from AdsControllerBase.getAdsController. Its static
 * constructor creates a persistent GameObject that carries the single instance. Awake subscribes
 * to the controller's callbacks, which are re-raised as this class's own events on the main thread
 * through UnityMainThreadDispatcher. Show and load calls are gated by RemoteConfig switches, the
 * ads_removed PlayerPrefs flag and completed-level thresholds. The unPauseFromAds flag tells
 * OnApplicationPause that a pause came from an ad, so coming back from an ad does not trigger a
 * wake-up interstitial.
 */
using System;
using UnityEngine;

public class AdsManager : MonoBehaviour {
    /// <summary>
    /// Initial value of both load-fail-reason fields below.
    /// </summary>
    public const string UNLOAD = "-666001";
    public string rewardVideoLoadFailReason = UNLOAD;

    public string interstitialLoadFailReasion = UNLOAD;

    public static AdsManager Instance;

    /// <summary>
    /// Runs on the first use of any static member, such as Instance or isAdsRemoved, so the object
    /// exists before it is reached. AddComponent runs Awake, which subscribes to the controller.
    /// </summary>
    static AdsManager()
    {
        var go = new GameObject("AdsManager");
        DontDestroyOnLoad(go);
        Instance = go.AddComponent<AdsManager>();
    }
    
    /// <summary>
    /// Subscribing with += keeps any handlers already on the controller. Four of the controller's
    /// six callbacks are wired here; the click callbacks are not.
    /// </summary>
    private void Awake()
    {
        adsController = AdsControllerBase.getAdsController();
        adsController.onInterstitialClosed += onControllerInterstitialClosed;
        adsController.onRewardVideoClose += onControllerRewardVideoClose;
        adsController.onRewardVideoComplete += onControllerRewardVideoComplete;
        adsController.onRewardVideoLoaded += onControllerRewardVideoLoaded;
    }

    private void onDestory()
    {
        adsController.onInterstitialClosed -= onControllerInterstitialClosed;
        adsController.onRewardVideoClose -= onControllerRewardVideoClose;
        adsController.onRewardVideoComplete -= onControllerRewardVideoComplete;
        adsController.onRewardVideoLoaded -= onControllerRewardVideoLoaded;
    }

    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {
	
    }
    
    /// <summary>
    /// Stores the flag as 1 and hides the banner at once. Interstitial and banner paths check
    /// isAdsRemoved; the reward video paths do not.
    /// </summary>
    public static void setAdsRemoved()
    {
        PlayerPrefs.SetInt("ads_removed", 1);
        Instance.removeBanner();
        
    }
    /// <summary>
    /// A missing key or any stored value other than 1 counts as not removed.
    /// </summary>
    public static bool isAdsRemoved()
    {
        return PlayerPrefs.GetInt("ads_removed", 0) == 1;
    }


    public bool isInterstitialReady()
    {
        return adsController.isInterstitialReady(string.Empty);
    }

    public bool isRewardVideoReady()
    {
        return  adsController.isRewardVideoReady();
    }

    /// <summary>
    /// Requests the default interstitial only when the remote switch equals 1, ads are not removed
    /// and none is already ready.
    /// </summary>
    public void loadInterstitial()
    {
        if (RemoteConfig.Instance.is_interstitial_open != 1)
        {
            return;
        }
        if (isAdsRemoved())
        {
            Debug.LogError("购买了去广告，不加载插页");
            return;
        }
        if (isInterstitialReady())
        {
            return;
        }
        
        adsController.loadInterstitial(string.Empty);
    }

    /// <summary>
    /// Unlike loadInterstitial, this ignores the ads-removed flag.
    /// </summary>
    public void loadRewardVideo()
    {
        if (RemoteConfig.Instance.is_rewardvideo_open != 1)
        {
            return;
        }
        if (isRewardVideoReady())
        {
            return;
        }
        
        adsController.loadRewardedVideo();
    }

    /// <summary>
    /// Both reward events receive the from string that was passed to showRewardVideo.
    /// </summary>
    public Action<string> onRewardVideoClose;

    public Action<string> onRewardVideoComplete;

    public Action onRewardVideoLoaded;

    public Action onInterstitialClose;
    
    /// <summary>
    /// realtimeSinceStartup at the last pause, read on resume.
    /// </summary>
    private float pauseStartTime;

    /// <summary>
    /// True while an ad is up and for 3 seconds after it closes, so the resume that follows an ad
    /// is ignored by OnApplicationPause.
    /// </summary>
    private bool unPauseFromAds;
    
    private string videoFrom;

    /// <summary>
    /// Returns true only when an interstitial was actually handed to the controller.
    /// </summary>
    public bool showInterstitial(InterstitialFrom from = InterstitialFrom.levelFinish,string condition = "")
    {
        if (isAdsRemoved())
        {
            return false;
        }

        // Example: with 4 completed levels and interstitial_level_show 6, 4+1 < 6 blocks the ad;
        // at 5 completed, 6 < 6 is false, so it may show. Banners compare without the +1.
        if (GameData.GetAllCompletedLevels() + 1 < RemoteConfig.Instance.interstitial_level_show)
        {
            LogUtil.LogError("[TestInfo] 插页广告不显示:未达到云端数据关卡要求");
            return false;
        }
        
        // The flag is set before showing so the pause the ad causes is ignored.
        // currentlevelCompleteCount is reset only after a show.
        if (adsController.isInterstitialReady(string.Empty))
        {
            unPauseFromAds = true;
            lastInterstitialShowTime = Util.GetCurrentTime();
            adsController.showInterstitial(string.Empty);
            LevelManager.currentlevelCompleteCount = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Set by the controller's complete callback and consumed on close, so the complete event fires
    /// at most once per close.
    /// </summary>
    private bool rewarded;

    /// <summary>
    /// Stores from before showing so the close and complete events can report it.
    /// </summary>
    public bool showRewardVideo(string from)
    {
        if (adsController.isRewardVideoReady())
        {
            videoFrom = from;
            adsController.showRewardVideo();
            unPauseFromAds = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Value of Util.GetCurrentTime() at the last interstitial show.
    /// </summary>
    public int lastInterstitialShowTime = 0;

    /// <summary>
    /// Banner gates are the remote switch, the ads-removed flag and completed levels &gt;=
    /// banner_level_show, with no +1 as in showInterstitial.
    /// </summary>
    public void showBanner()
    {
        if (RemoteConfig.Instance.is_banner_open != 1)
        {
            return;
        }
        
        if (isAdsRemoved())
        {
            return;
        }

        if (GameData.GetAllCompletedLevels() < RemoteConfig.Instance.banner_level_show)
        {
            LogUtil.LogError("[TestInfo] banner广告不显示:未满足云端数据关卡要求");
            return;
        }
        
        adsController.showBanner();
    }

    /// <summary>
    /// Uses the same gates as showBanner, so a hide request is also dropped when any gate fails.
    /// </summary>
    public void setBannerVisibility(bool visible)
    {
        
        if (RemoteConfig.Instance.is_banner_open != 1)
        {
            return;
        }
        
        if (isAdsRemoved())
        {
            return;
        }

        if (GameData.GetAllCompletedLevels() < RemoteConfig.Instance.banner_level_show)
        {
            LogUtil.LogError("[TestInfo] banner广告不显示:未满足云端数据关卡要求");
            return;
        }
        
        adsController.setBannerVisibility(visible);
    }
    
    /// <summary>
    /// Has no gates, so setAdsRemoved can always hide the banner.
    /// </summary>
    public void removeBanner()
    {
        adsController.removeBanner();
    }
    public void loadExitAds()
    {
       
    }

    public void showExitAds()
    {
        
    }
    
    /// <summary>
    /// Keeps the flag set and registers a 3-second timer that clears it, which covers a resume
    /// arriving shortly after the close.
    /// </summary>
    private void onControllerInterstitialClosed()
    {
        unPauseFromAds = true;
       
        Timer.Register(3, () => { unPauseFromAds = false; },null,false,true,this);

        // Controller callbacks are forwarded through the dispatcher so subscribers run on Unity's
        // main thread.
        UnityMainThreadDispatcher.EnqueueAction(() =>
        {
            if (onInterstitialClose != null)
            {
                onInterstitialClose();
            }
        });
    }

    /// <summary>
    /// When a reward was earned, the complete event is queued before the close event, so
    /// subscribers see complete first and then close.
    /// </summary>
    private void onControllerRewardVideoClose()
    {
        Timer.Register(3, () => { unPauseFromAds = false; },null,false,true,this);
        if (rewarded)
        {
            rewarded = false;
            if (onRewardVideoComplete != null)
            {
                UnityMainThreadDispatcher.EnqueueAction(() =>
                {
                    onRewardVideoComplete(videoFrom);
                });
            }
        }

        UnityMainThreadDispatcher.EnqueueAction(() =>
        {
            if (onRewardVideoClose != null)
            {
                onRewardVideoClose(videoFrom);
            }
        });
    }

    /// <summary>
    /// Only records the reward. The event itself is raised from the close handler, paired with
    /// videoFrom.
    /// </summary>
    private void onControllerRewardVideoComplete()
    {
        unPauseFromAds = true;
        rewarded = true;
    }

    /// <summary>
    /// Forwarded only if someone is subscribed at the moment the controller reports the load.
    /// </summary>
    private void onControllerRewardVideoLoaded()
    {

        if (onRewardVideoLoaded != null)
        {
            UnityMainThreadDispatcher.EnqueueAction(() =>
            {
                onRewardVideoLoaded();
            });
        }
    }

    /// <summary>
    /// Unity calls this with true when the app goes to the background and with false when it
    /// returns.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            pauseStartTime = Time.realtimeSinceStartup;
        }
        else
        {
            // A resume caused by an ad is ignored entirely, including the reload steps below.
            if (unPauseFromAds)
            {
                return;
            }
            // Example: paused at 100 s and resumed at 145 s gives t = 45. With
            // interstitial_pause_interval 30, a wake-up interstitial is shown 0.3 s later, still
            // subject to showInterstitial's gates.
            var t = Time.realtimeSinceStartup - pauseStartTime;
            if (t >= RemoteConfig.Instance.interstitial_pause_interval)
            {
                if (isInterstitialReady())
                {
                    Timer.Register(0.3f, () => { showInterstitial(InterstitialFrom.wakeup, String.Empty); },null,false,true,this);
                }
            }
            // On every resume not caused by an ad, reloads whatever isn't ready; both loaders
            // still apply their own gates.
            if (!Instance.isRewardVideoReady())
            {
                Instance.loadRewardVideo();
            }
            if (!Instance.isInterstitialReady())
            {
                Instance.loadInterstitial();
            }
        }
    }

    private AdsControllerBase adsController;
}
