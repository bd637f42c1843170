// Stand-in for the ad SDK (UpArpuAds.Api): UpArpuBannerAd, a load succeeds a frame later; show and hide are logged
using UnityEngine;

namespace UpArpuAds.Api
{
    public class UpArpuBannerAd
    {
        public static readonly UpArpuBannerAd Instance = new UpArpuBannerAd();

        UpArpuBannerAdListener listener;

        public void setListener(UpArpuBannerAdListener listener)
        {
            this.listener = listener;
        }

        public void loadBannerAd(string placementId)
        {
            EngineHost.NextFrame(() => listener?.onAdLoad(placementId));
        }

        public void showBannerAd(string placementId, UpArpuRect rect)
        {
            Debug.Log("[ads] banner shown: " + placementId + " at " + rect.x + "," + rect.y + " " + rect.width + "x" + rect.height);
            listener?.onAdImpress(placementId);
        }

        public void hideBannerAd(string placementId)
        {
            Debug.Log("[ads] banner hidden: " + placementId);
        }

        public void cleanBannerAd(string placementId)
        {
            Debug.Log("[ads] banner removed: " + placementId);
        }
    }
}
