// Stand-in for the ad SDK (UpArpuAds.Api): UpArpuSDKInitListener
namespace UpArpuAds.Api
{
    public interface UpArpuSDKInitListener
    {
        void initSuccess();
        void initFail(string message);
    }
}
