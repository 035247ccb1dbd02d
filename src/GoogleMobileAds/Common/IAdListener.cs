/*
 * Event hooks an ad client fires across an ad's lifecycle, from load success or failure through
 * opening and closing to the user leaving the app.
 */
using UnityEngine;

namespace GoogleMobileAds.Common
{
    // This interface provides a mechanism to fire events on the GameObject or Component that
    // contains this client side implementation.
    interface IAdListener
    {
        void FireAdLoaded();

        void FireAdFailedToLoad(string message);

        void FireAdOpened();

        void FireAdClosing();

        void FireAdClosed();

        void FireAdLeftApplication();
    }
}
