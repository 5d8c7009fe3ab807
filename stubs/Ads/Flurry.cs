// Stand-in for the Prime31 Flurry plug-in (FlurryAndroid, FlurryAndroidManager, FlurryAdPlacement): analytics print the
// event; no ad is ever available, an ad check or fetch answers "not available" at once.
using System;
using System.Collections.Generic;

public enum FlurryAdPlacement
{
    FullScreen
}

public static class FlurryAndroidManager
{
    public static event Action<string> adAvailableForSpaceEvent;
    public static event Action<string> adNotAvailableForSpaceEvent;

    internal static void RaiseNotAvailable(string adSpace)
    {
        if (adNotAvailableForSpaceEvent != null)
        {
            adNotAvailableForSpaceEvent(adSpace);
        }
    }
}

public static class FlurryAndroid
{
    public static void onStartSession(string apiKey, bool enableAds, bool enableTestAds, bool enableLogging)
    {
        Console.WriteLine("[Flurry] Session started");
    }

    public static void onEndSession()
    {
        Console.WriteLine("[Flurry] Session ended");
    }

    public static void logEvent(string eventName)
    {
        Console.WriteLine("[Flurry] Event " + eventName);
    }

    public static void logEvent(string eventName, Dictionary<string, string> parameters)
    {
        List<string> pairs = new List<string>();
        if (parameters != null)
        {
            foreach (KeyValuePair<string, string> pair in parameters)
            {
                pairs.Add(pair.Key + "=" + pair.Value);
            }
        }
        Console.WriteLine("[Flurry] Event " + eventName + " {" + string.Join(", ", pairs) + "}");
    }

    /// <summary>
    /// Ignores placement and timeoutMillis and raises adNotAvailableForSpaceEvent inside this call,
    /// so handlers run before it returns; the plug-in's answer comes back from the device later.
    /// </summary>
    public static void checkIfAdIsAvailable(string adSpace, FlurryAdPlacement placement, long timeoutMillis)
    {
        FlurryAndroidManager.RaiseNotAvailable(adSpace);
    }

    public static void fetchAdsForSpace(string adSpace, FlurryAdPlacement placement)
    {
        FlurryAndroidManager.RaiseNotAvailable(adSpace);
    }

    public static void displayAd(string adSpace, FlurryAdPlacement placement, long timeoutMillis)
    {
        Console.WriteLine("[Flurry] No ad to display for " + adSpace);
    }

    public static void removeAd(string adSpace)
    {
    }
}
