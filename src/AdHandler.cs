using System;
using System.Collections.Generic;

/// <summary>
/// The partner-app list the ad requests carry, and the results screen's interstitial.
/// </summary>
public class AdHandler
{
    /// <summary>
    /// Partner apps as IDictionary&lt;string, object&gt; with the keys code, name, package and
    /// urlscheme. Never null; empty until a list is fetched.
    /// </summary>
    public static List<object> listApps = new List<object>();

    /// <summary>
    /// No partner-app service is reachable here, so the list stays as it is.
    /// </summary>
    public static void GetAdSniffer()
    {
        Util.Log("[AdHandler] GetAdSniffer - no partner app list available, " + listApps.Count + " apps known");
    }

    /// <summary>
    /// Shows the interstitial through the scene's DFPAdHandler; without one the callback runs at once.
    /// </summary>
    public static void ShowDFPAd(Action callback)
    {
        if (DFPAdHandler.Instance != null)
        {
            DFPAdHandler.Instance.ShowInterstitial(callback);
        }
        else
        {
            Util.Log("[AdHandler] ShowDFPAd - no DFPAdHandler");
            if (callback != null)
            {
                callback();
            }
        }
    }
}
