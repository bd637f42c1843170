// Stand-in for the ad SDK (UpArpuAds.Api): UpArpuRewardedVideo, a load succeeds a frame later; a shown video ends and closes with its reward a frame later
using System.Collections.Generic;
using UnityEngine;

namespace UpArpuAds.Api
{
    public class UpArpuRewardedVideo
    {
        public static readonly UpArpuRewardedVideo Instance = new UpArpuRewardedVideo();

        readonly HashSet<string> ready = new HashSet<string>();
        UpArpuRewardedVideoListener listener;

        public void setListener(UpArpuRewardedVideoListener listener)
        {
            this.listener = listener;
        }

        public void loadVideoAd(string placementId)
        {
            EngineHost.NextFrame(() =>
            {
                ready.Add(placementId);
                listener?.onRewardedVideoAdLoaded(placementId);
            });
        }

        public bool hasAdReady(string placementId)
        {
            return ready.Contains(placementId);
        }

        public void showAd(string placementId)
        {
            ready.Remove(placementId);
            Debug.Log("[ads] rewarded video shown: " + placementId);
            listener?.onRewardedVideoAdPlayStart(placementId);
            EngineHost.NextFrame(() =>
            {
                listener?.onRewardedVideoAdPlayEnd(placementId);
                listener?.onRewardedVideoAdPlayClosed(placementId, true);
            });
        }
    }
}
