using UnityEngine;

namespace GoogleMobileAds.Api {
    // Ad position where you want to display the BannerView.
    public enum AdPosition {
        // The BannerView will be rendered on top of the screen.
        Top,

        // The BannerView will be rendered on bottom of the screen.
        Bottom
    }
}
