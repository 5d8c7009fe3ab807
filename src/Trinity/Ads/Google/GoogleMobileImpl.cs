using UnityEngine;

using GoogleMobileAds.Api;
using GoogleMobileAds.Common;


#if UNITY_EDITOR
#endif

namespace Trinity.Ads.Google
{
    public struct GoogleBannerData
    {
        public string tag;
        public string adUnitId;
        public string location;
    }

    public struct GoogleInterstitialData
    {
        public string tag;
        public string adUnitId;
    }
}
