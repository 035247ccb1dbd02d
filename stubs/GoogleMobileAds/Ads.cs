// Stand-in for the AdMob plugin's interstitial (GoogleMobileAds.Api): no ad service is reached.
// LoadAd answers a frame later (failed for an empty unit id); Show prints the unit, and with no
// one to look at it the ad is closed a frame later, as a player would close it after it appeared.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class InterstitialAd
    {
        private readonly string _adUnitId;
        private bool _loaded;

        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<EventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdClosed;

        public InterstitialAd(string adUnitId)
        {
            this._adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("admob interstitial requested: " + this._adUnitId);
            Engine.Later(() =>
            {
                this._loaded = !string.IsNullOrEmpty(this._adUnitId);
                EventHandler<EventArgs> handler = this._loaded ? this.AdLoaded : this.AdFailedToLoad;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            });
        }

        public bool IsLoaded()
        {
            return this._loaded;
        }

        public void Show()
        {
            Console.WriteLine("admob interstitial shown: " + this._adUnitId);
            this._loaded = false;
            Engine.Later(() =>
            {
                if (this.AdClosed != null)
                {
                    this.AdClosed(this, EventArgs.Empty);
                }
            });
        }

        public void Destroy()
        {
            this._loaded = false;
        }
    }
}
