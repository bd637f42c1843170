/// <summary>
/// The ad switches and thresholds (1 = on; levels; seconds): the defaults used without a
/// remote-config service (none is here).
/// </summary>
public class RemoteConfig
{
    public static readonly RemoteConfig Instance = new RemoteConfig();

    public int is_interstitial_open = 1;
    public int is_rewardvideo_open = 1;
    public int is_banner_open = 1;
    /// <summary>Completed levels before interstitials show.</summary>
    public int interstitial_level_show = 3;
    /// <summary>Levels between two interstitials...</summary>
    public int interstitial_level_interval = 3;
    /// <summary>...or seconds since the last one.</summary>
    public int interstitial_time_interval = 120;
    /// <summary>Completed levels before the banner shows.</summary>
    public int banner_level_show = 3;
    /// <summary>Seconds in the background after which coming back shows an interstitial.</summary>
    public int interstitial_pause_interval = 60;
}
