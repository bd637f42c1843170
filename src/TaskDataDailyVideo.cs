/*
 * Counts rewarded videos watched today, stored in HPrefs with the day of the count.
 */
using System;

/// <summary>
/// Daily mission counter: rewarded videos watched today.
/// </summary>
public class TaskDataDailyVideo
{
    const string KEY_DAY = "PUZZLEBOX_TASK_DAILY_VIDEO_DAY";
    const string KEY = "PUZZLEBOX_TASK_DAILY_VIDEO";

    public static void update()
    {
        // A stored day other than today, or none, restarts the count, so a day's first video
        // stores 1.
        int count = HPrefs.GetValue(KEY_DAY, DateTime.MinValue) == DateTime.Today ? HPrefs.GetValue(KEY, 0) : 0;
        HPrefs.SetValue(KEY_DAY, DateTime.Today);
        HPrefs.SetValue(KEY, count + 1);
    }
}
