// Stand-in for the Google Mobile Ads plug-in: requests, sizes and interstitials over src's client interfaces; the only
// client is DummyClient, which never has an ad: a load fails at once and raises the ad's failure event.
using System;
using System.Collections.Generic;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
    }

    public class AdRequest
    {
        private AdRequest()
        {
        }

        /// <summary>
        /// Collects test devices and extras (printed by its ToString); no ad server ever reads them here.
        /// </summary>
        public class Builder
        {
            private readonly List<string> m_TestDevices = new List<string>();
            private readonly Dictionary<string, string> m_Extras = new Dictionary<string, string>();

            public Builder AddTestDevice(string deviceId)
            {
                m_TestDevices.Add(deviceId);
                return this;
            }

            public Builder AddExtra(string key, string value)
            {
                m_Extras[key] = value;
                return this;
            }

            /// <summary>
            /// Drops the test devices and extras collected above: the request returned carries
            /// neither, unlike the plug-in's, which sends them with the ad request.
            /// </summary>
            public AdRequest Build()
            {
                return new AdRequest();
            }

            public override string ToString()
            {
                List<string> pairs = new List<string>();
                foreach (KeyValuePair<string, string> pair in m_Extras)
                {
                    pairs.Add(pair.Key + "=" + pair.Value);
                }
                return "AdRequest test devices [" + string.Join(",", m_TestDevices) + "] extras {" + string.Join(",", pairs) + "}";
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class InterstitialAd : IAdListener
    {
        private readonly IGoogleMobileAdsInterstitialClient m_Client;

        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdOpened;
        public event EventHandler<EventArgs> AdClosing;
        public event EventHandler<EventArgs> AdClosed;
        public event EventHandler<EventArgs> AdLeftApplication;

        public InterstitialAd(string adUnitId)
        {
            m_Client = GoogleMobileAdsClientFactory.GetGoogleMobileAdsInterstitialClient(this);
            m_Client.CreateInterstitialAd(adUnitId);
        }

        public void LoadAd(AdRequest request)
        {
            m_Client.LoadAd(request);
        }

        public bool IsLoaded()
        {
            return m_Client.IsLoaded();
        }

        public void Show()
        {
            m_Client.ShowInterstitial();
        }

        public void Destroy()
        {
            m_Client.DestroyInterstitial();
        }

        void IAdListener.FireAdFailedToLoad(string message)
        {
            if (AdFailedToLoad != null)
            {
                AdFailedToLoad(this, new AdFailedToLoadEventArgs() { Message = message });
            }
        }
    }
}

namespace GoogleMobileAds.Common
{
    public interface IAdListener
    {
        void FireAdFailedToLoad(string message);
    }

    internal class DummyClient : IGoogleMobileAdsBannerClient, IGoogleMobileAdsInterstitialClient
    {
        private readonly IAdListener m_Listener;
        private string m_AdUnitId;

        public DummyClient(IAdListener listener)
        {
            m_Listener = listener;
        }

        public void CreateBannerView(string adUnitId, GoogleMobileAds.Api.AdSize adSize, GoogleMobileAds.Api.AdPosition position)
        {
            m_AdUnitId = adUnitId;
        }

        public void CreateInterstitialAd(string adUnitId)
        {
            m_AdUnitId = adUnitId;
        }

        /// <summary>
        /// Fails within the call, raising the listener's failure event before LoadAd returns; the
        /// plug-in loads asynchronously and raises AdLoaded or AdFailedToLoad later.
        /// </summary>
        public void LoadAd(GoogleMobileAds.Api.AdRequest request)
        {
            Console.WriteLine("[GoogleMobileAds] No ad for " + m_AdUnitId);
            if (m_Listener != null)
            {
                m_Listener.FireAdFailedToLoad("No ad available");
            }
        }

        /// <summary>
        /// Always false here; the plug-in reports true once an ad has loaded.
        /// </summary>
        public bool IsLoaded()
        {
            return false;
        }

        public void ShowBannerView()
        {
        }

        public void HideBannerView()
        {
        }

        public void DestroyBannerView()
        {
        }

        public void ShowInterstitial()
        {
        }

        public void DestroyInterstitial()
        {
        }
    }
}
