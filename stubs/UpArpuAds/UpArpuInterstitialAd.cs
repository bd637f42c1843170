// Stand-in for the ad SDK (UpArpuAds.Api): UpArpuInterstitialAd, a load succeeds a frame later; showing reports shown, then closed a frame later
using System.Collections.Generic;
using UnityEngine;

namespace UpArpuAds.Api
{
    public class UpArpuInterstitialAd
    {
        public static readonly UpArpuInterstitialAd Instance = new UpArpuInterstitialAd();

        readonly HashSet<string> ready = new HashSet<string>();
        UpArpuInterstitialAdListener listener;

        public void setListener(UpArpuInterstitialAdListener listener)
        {
            this.listener = listener;
        }

        public void loadInterstitialAd(string placementId)
        {
            EngineHost.NextFrame(() =>
            {
                ready.Add(placementId);
                listener?.onInterstitialAdLoad(placementId);
            });
        }

        public bool hasInterstitialAdReady(string placementId)
        {
            return ready.Contains(placementId);
        }

        public void showInterstitialAd(string placementId)
        {
            ready.Remove(placementId);
            Debug.Log("[ads] interstitial shown: " + placementId);
            listener?.onInterstitialAdShow(placementId);
            EngineHost.NextFrame(() => listener?.onInterstitialAdClose(placementId));
        }
    }
}
