// Stand-in for the device's local notifications: writes what would be scheduled or cancelled to the log
using System;
using UnityEngine;

public static class LocalNotifications
{
    public static void Schedule(int id, string title, string message, DateTime fireTime)
    {
        Debug.Log("[notification] #" + id + " at " + fireTime.ToString("yyyy-MM-dd HH:mm") + ": " + title + " - " + message);
    }

    public static void Cancel(int id)
    {
        Debug.Log("[notification] #" + id + " cancelled");
    }
}
