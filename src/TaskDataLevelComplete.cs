/// <summary>
/// Mission counter: new levels completed.
/// </summary>
public class TaskDataLevelComplete
{
    const string KEY = "PUZZLEBOX_TASK_LEVELCOMPLETE";

    public static void update()
    {
        HPrefs.SetValue(KEY, HPrefs.GetValue(KEY, 0) + 1);
    }
}
