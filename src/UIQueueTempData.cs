using System.Collections.Generic;

/// <summary>
/// What screens still have to show: exp gains (GameData fills it from Data_PlayerExp_ChangeLog),
/// and the names of games a level-up unlocked, for their "new game" screen.
/// </summary>
public static class UIQueueTempData
{
    public static readonly Queue<PlayerExpValueChangee> PlayerExpQueue = new Queue<PlayerExpValueChangee>();
    public static readonly Queue<string> UnlockGameQueue = new Queue<string>();

    public static bool HasWaitShowUnlockGame()
    {
        return UnlockGameQueue.Count > 0;
    }
}
