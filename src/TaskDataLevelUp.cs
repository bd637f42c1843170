/// <summary>
/// Mission counter: player level-ups.
/// </summary>
public class TaskDataLevelUp
{
    const string KEY = "PUZZLEBOX_TASK_LEVELUP";

    public static void update()
    {
        HPrefs.SetValue(KEY, HPrefs.GetValue(KEY, 0) + 1);
    }
}
