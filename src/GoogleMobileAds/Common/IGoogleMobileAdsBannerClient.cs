using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    using UnityEngine;

    // Defines a client for the underlying Google Mobile Ads banner implementation.
    interface IGoogleMobileAdsBannerClient
    {
        // Creates a themed banner view with the specified ad unit ID and size at the specified
        // position on the screen.
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        // Starts the request action of a banner ad.
        void LoadAd(AdRequest request);

        // Shows the banner view.
        void ShowBannerView();

        // Hides the banner view.
        void HideBannerView();

        // Destroys the banner view.
        void DestroyBannerView();
    }
}
