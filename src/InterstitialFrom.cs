/// <summary>
/// The two occasions, level finish and wakeup, that an interstitial comes from.
/// </summary>
public enum InterstitialFrom
{
    levelFinish,
    wakeup
}
