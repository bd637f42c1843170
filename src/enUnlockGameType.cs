/// <summary>
/// How a game was unlocked: as a trial, or bought.
/// </summary>
public enum enUnlockGameType
{
    trial,
    buy
}
