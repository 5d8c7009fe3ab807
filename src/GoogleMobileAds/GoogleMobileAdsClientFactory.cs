using GoogleMobileAds.Common;

#if UNITY_ANDROID || UNITY_IOS

using GoogleMobileAds.Android;
using GoogleMobileAds.iOS;

#endif

namespace GoogleMobileAds
{
    internal class GoogleMobileAdsClientFactory
    {
        #region GoogleMobileAdsClient factory methods.

        internal static IGoogleMobileAdsBannerClient GetGoogleMobileAdsBannerClient(IAdListener listener)
        {
#if UNITY_EDITOR

            return new DummyClient(listener);

#elif UNITY_ANDROID

            return new AndroidBannerClient(listener);

#elif UNITY_IOS

            return new IOSBannerClient(listener);

#else

            return new DummyClient(listener);

#endif
        }

        internal static IGoogleMobileAdsInterstitialClient GetGoogleMobileAdsInterstitialClient(IAdListener listener)

        {
#if UNITY_EDITOR

            return new DummyClient(listener);

#elif UNITY_ANDROID

            return new AndroidInterstitialClient(listener);

#elif UNITY_IOS

            return new IOSInterstitialClient(listener);

#else

            return new DummyClient(listener);

#endif
        }

        #endregion
    }
}
