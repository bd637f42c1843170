// Stand-in for the ad SDK (UpArpuAds.Api): UpArpuBannerAdListener
namespace UpArpuAds.Api
{
    public interface UpArpuBannerAdListener
    {
        void onAdLoad(string unitId);
        void onAdLoadFail(string unitId, string code, string message);
        void onAdImpress(string unitId);
        void onAdClick(string unitId);
        void onAdAutoRefresh(string unitId);
        void onAdAutoRefreshFail(string unitId, string code, string message);
        void onAdClose(string unitId);
    }
}
