using System.Collections.Generic;

/// <summary>
/// Mission record: the games the player unlocked.
/// </summary>
public class TaskDataUnlock
{
    const string KEY = "PUZZLEBOX_TASK_UNLOCK";

    public static void unlockGame(GameType gameType)
    {
        var games = HPrefs.GetValue<List<string>>(KEY) ?? new List<string>();
        if (!games.Contains(gameType.ToString()))
        {
            games.Add(gameType.ToString());
            HPrefs.SetValue(KEY, games);
        }
    }
}
