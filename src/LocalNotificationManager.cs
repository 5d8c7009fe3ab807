using UnityEngine;
using System;

/// <summary>
/// Device notifications scheduled for later (energy full, zone unlocked). There is no device here,
/// so a notification is recorded by type (its id in Settings, for the cancel) and printed.
/// One notification per type: cancelling goes by type, not by text.
/// </summary>
public class LocalNotificationManager
{
    public enum NotificationType
    {
        EnergyNotification,
        UnlockNotification
    }

    public static void ScheduleNotification(string message, DateTime fireTime, NotificationType type)
    {
        int id = Util.CurrentUTCTimestamp;
        SetNotificationId(type, id);
        Util.Log("[LocalNotificationManager] Scheduled " + type + " #" + id + " at " + fireTime.ToString("yyyy-MM-dd HH:mm:ss") + ": " + message);
    }

    public static void CancelNotification(string message, NotificationType type)
    {
        int id = GetNotificationId(type);
        if (id != 0)
        {
            Util.Log("[LocalNotificationManager] Cancelled " + type + " #" + id);
            SetNotificationId(type, 0);
        }
    }

    private static int GetNotificationId(NotificationType type)
    {
        return type == NotificationType.EnergyNotification ? Settings.EnergyNotificationId : Settings.UnlockNotificationId;
    }

    private static void SetNotificationId(NotificationType type, int id)
    {
        if (type == NotificationType.EnergyNotification)
        {
            Settings.EnergyNotificationId = id;
        }
        else
        {
            Settings.UnlockNotificationId = id;
        }
    }
}
