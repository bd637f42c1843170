using System;

/// <summary>
/// The daily reminder to come back and play, as the settings' switch asks.
/// </summary>
public class LocalNotificationManager : MonoSingleton<LocalNotificationManager>
{
    const int REMINDER_ID = 1;

    /// <summary>
    /// On: the reminder is set for this time tomorrow; off: it is cancelled.
    /// </summary>
    public void UpdateNotification(bool enable)
    {
        if (enable)
        {
            LocalNotifications.Schedule(REMINDER_ID, MultiUtils.GetString("str_Dailypuzzle"), MultiUtils.GetString("str_Newpuzzlesa"), DateTime.Now.AddDays(1));
        }
        else
        {
            LocalNotifications.Cancel(REMINDER_ID);
        }
    }
}
