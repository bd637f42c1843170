// Stand-in for the ad SDK (UpArpuAds.Api): UpArpuInterstitialAdListener
namespace UpArpuAds.Api
{
    public interface UpArpuInterstitialAdListener
    {
        void onInterstitialAdLoad(string unitId);
        void onInterstitialAdLoadFail(string unitId, string code, string message);
        void onInterstitialAdClose(string unitId);
        void onInterstitialAdShow(string unitId);
        void onInterstitialAdFailedToShow(string unitId);
        void onInterstitialAdClick(string unitId);
        void onInterstitialAdStartPlayingVideo(string unitId);
        void onInterstitialAdEndPlayingVideo(string unitId);
        void onInterstitialAdFailedToPlayVideo(string unitId, string code, string message);
    }
}
