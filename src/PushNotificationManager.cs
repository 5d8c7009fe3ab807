using UnityEngine;

/// <summary>
/// Registration for remote (push) notifications. No push service is reachable from this build, so
/// Register only logs and the device tokens stay empty; the server sync sends them as they are.
/// </summary>
public class PushNotificationManager
{
    public static string APNSToken = string.Empty;
    public static string GCMToken = string.Empty;
    public static string ADPToken = string.Empty;

    public static void Register()
    {
        Util.Log("[PushNotificationManager] Register - no push service, tokens stay empty");
    }
}
