// Stand-in for the AdColony plug-in: rewarded-video zones are never ready; a video asked for anyway ends at once unshown.
using System;

public static class AdColony
{
    public static Action<bool> OnVideoFinished;
    public static Action<bool, string, int> OnV4VCResult;

    /// <summary>
    /// Configure only logs here, while the real AdColony plug-in initializes its SDK for the given
    /// app and zones.
    /// </summary>
    public static void Configure(string appVersion, string appId, params string[] zoneIds)
    {
        Console.WriteLine("[AdColony] Configured app " + appId + " zones " + string.Join(",", zoneIds));
    }

    public static bool IsV4VCAvailable(string zoneId)
    {
        return false;
    }

    public static string StatusForZone(string zoneId)
    {
        return "unavailable";
    }

    public static void OfferV4VC(bool postPopup, string zoneId)
    {
        NoVideo(zoneId);
    }

    public static void ShowV4VC(bool postPopup, string zoneId)
    {
        NoVideo(zoneId);
    }

    private static void NoVideo(string zoneId)
    {
        Console.WriteLine("[AdColony] No video for zone " + zoneId);
        if (OnVideoFinished != null)
        {
            OnVideoFinished(false);
        }
        if (OnV4VCResult != null)
        {
            OnV4VCResult(false, string.Empty, 0);
        }
    }
}
