/*
 * Base for ad-network controllers. Every virtual method here does nothing and reports "not ready"
 * or "not shown", so callers still work with no network behind it, and subclasses override them.
 * The Action fields are callbacks that a subclass raises and that AdsManager subscribes to.
 */
using System;
using UnityEngine;
using UpArpuAds.Api;

public class AdsControllerBase : MonoBehaviour 
{
    /// <summary>
    /// Always returns the UpArpuAdsController1 singleton. Reading that static field runs its static
    /// constructor, which creates the host GameObject.
    /// </summary>
    public static AdsControllerBase getAdsController()
    {
        return UpArpuAdsController1.instance;
    }

    public virtual bool showInterstitial(string unitID = "")
    {
        return false;
    }
     
    public virtual bool isInterstitialReady(string unitID = "")
    {
        return false;
    }

    public virtual void loadInterstitial(string unitID = "")
    {
        
    }
    
    public virtual bool isRewardVideoReady()
    {
        return false;
    }

    public virtual bool showRewardVideo()
    {
        return false;
    }

    public virtual void loadRewardedVideo()
    {
        
    }


    public virtual void showBanner()
    {

    }

    public virtual void setBannerVisibility(bool visible)
    {
      
    }

    public virtual void removeBanner()
    {
        
    }

    public Action onInterstitialClosed;

    public Action onInterstitialClick;

    public Action onRewardVideoLoaded;

    public Action onRewardVideoClose;

    public Action onRewardVideoComplete;

    public Action onRewardVideoClick;

}
