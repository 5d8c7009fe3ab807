/*
 * Declares an ad service addressed by tag, where an interstitial takes a timeout and a completion
 * callback, plus an interop struct that describes an installed app.
 */
using UnityEngine;
using System;

namespace Trinity.Ads
{
    public interface AdsService
    {
        void ShowInterstitial(string tag, float timeoutSeconds, Action callback);
        void ShowBanner(string tag);
        void RefreshBanner(string tag);
        void HideBanners();
        void DisableAds();
    }

    /// <summary>
    /// Sequential layout, 8-byte packing and LPStr fields (null-terminated ANSI string pointers)
    /// keep the field order and alignment fixed for native code, so reordering the fields changes
    /// the layout.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
    public struct InstalledApp
    {
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
        public string urlScheme;

        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
        public string appCode;

        public bool isInstalled;
    }
}
