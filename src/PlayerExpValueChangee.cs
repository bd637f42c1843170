/// <summary>
/// One exp gain, for the results screen's bar: exp before and after the gain (before any
/// level-up), the level and the coins before it.
/// </summary>
public struct PlayerExpValueChangee
{
    public long BeforeValue;
    public long AfterValue;
    public int CurrentLevel;
    public int OldCoin;
}
