/*
 * Counts the levels completed today in HPrefs, starting again from zero when the stored day is not
 * today.
 */
using System;

/// <summary>
/// Daily mission counter: new levels completed today.
/// </summary>
public class TaskDataDailyLevelComplete
{
    const string KEY_DAY = "PUZZLEBOX_TASK_DAILY_LEVELCOMPLETE_DAY";
    const string KEY = "PUZZLEBOX_TASK_DAILY_LEVELCOMPLETE";

    public static void update()
    {
        // The stored day defaults to DateTime.MinValue, so the very first call starts from zero.
        int count = HPrefs.GetValue(KEY_DAY, DateTime.MinValue) == DateTime.Today ? HPrefs.GetValue(KEY, 0) : 0;
        HPrefs.SetValue(KEY_DAY, DateTime.Today);
        HPrefs.SetValue(KEY, count + 1);
    }
}
