namespace Pelvavik
{
    /// <summary>
    /// Why coins changed; the name is sent with the coin analytics.
    /// </summary>
    public enum enCoinChangeType
    {
        mission,
        hint,
        hint_half,
        unlock,
        unlock_section,
        video,
        levelup,
        levelup_double,
        shop
    }
}
