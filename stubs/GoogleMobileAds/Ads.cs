// Stand-in for the ad service's plug-in: banners and interstitials that work through stand-in
// clients. A loaded ad is loaded, each show and hide is printed, and an interstitial closes as
// soon as it is shown.
using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public AdSize(int width, int height) { Width = width; Height = height; }
        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public class AdRequest
    {
        public class Builder
        {
            /// <summary>
            /// The builder here takes no options, so every request is empty.
            /// </summary>
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        readonly IGoogleMobileAdsBannerClient client = new BannerClient();

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { client.CreateBannerView(adUnitId, adSize, position); }
        public void LoadAd(AdRequest request) { client.LoadAd(request); }
        public void Show() { client.ShowBannerView(); }
        public void Hide() { client.HideBannerView(); }
        public void Destroy() { client.DestroyBannerView(); }
    }

    public class InterstitialAd
    {
        readonly InterstitialClient client = new InterstitialClient();
        public event EventHandler<EventArgs> AdClosed;

        public InterstitialAd(string adUnitId)
        {
            client.Closed += delegate { if (AdClosed != null) AdClosed(this, EventArgs.Empty); };
            client.CreateInterstitialAd(adUnitId);
        }

        public void LoadAd(AdRequest request) { client.LoadAd(request); }
        public bool IsLoaded() { return client.IsLoaded(); }
        public void Show() { client.ShowInterstitial(); }
        public void Destroy() { client.DestroyInterstitial(); }
    }
}

namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;
    using UnityEngine;

    class BannerClient : IGoogleMobileAdsBannerClient
    {
        bool loaded;
        public void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position) { Debug.Log("[Ads] banner created at the " + position); }
        public void LoadAd(AdRequest request) { loaded = true; Debug.Log("[Ads] banner loaded"); }
        public void ShowBannerView() { Debug.Log(loaded ? "[Ads] banner shown" : "[Ads] banner not loaded"); }
        public void HideBannerView() { Debug.Log("[Ads] banner hidden"); }
        public void DestroyBannerView() { loaded = false; }
    }

    class InterstitialClient : IGoogleMobileAdsInterstitialClient
    {
        bool loaded;
        public event Action Closed;
        public void CreateInterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) { loaded = true; Debug.Log("[Ads] interstitial loaded"); }
        public bool IsLoaded() { return loaded; }

        /// <summary>
        /// Unlike the real plug-in, where an interstitial stays on screen until the user dismisses
        /// it, this stub prints the show and the close together and raises Closed at once, inside
        /// Show.
        /// </summary>
        public void ShowInterstitial()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("[Ads] interstitial shown");
            Debug.Log("[Ads] interstitial closed");
            if (Closed != null) Closed();
        }

        public void DestroyInterstitial() { loaded = false; }
    }
}
