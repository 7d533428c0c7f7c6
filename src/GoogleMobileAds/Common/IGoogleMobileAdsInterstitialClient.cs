/*
 * Interstitial ad operations: create one for an ad unit, load it, check that it has loaded, show
 * it, then destroy it.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common {
    interface IGoogleMobileAdsInterstitialClient {
        void CreateInterstitialAd(string adUnitId);
        void LoadAd(AdRequest request);
        bool IsLoaded();
        void ShowInterstitial();
        void DestroyInterstitial();
    }
}
