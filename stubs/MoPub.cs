// Stand-in for the MoPub plugin (MoPub, MoPubManager): no ad network is reached. A request answers
// a frame later (failed for an empty id); showing prints the unit, raises shown, then dismissed a
// frame later, as no one looks at it.
using System;
using UnityEngine;

public static class MoPub
{
    public static void requestInterstitialAd(string adUnitId)
    {
        Console.WriteLine("mopub interstitial requested: " + adUnitId);
        Engine.Later(() => MoPubManager.Raise(string.IsNullOrEmpty(adUnitId)
            ? MoPubManager.onInterstitialFailedEvent
            : MoPubManager.onInterstitialLoadedEvent));
    }

    public static void showInterstitialAd(string adUnitId)
    {
        Console.WriteLine("mopub interstitial shown: " + adUnitId);
        MoPubManager.Raise(MoPubManager.onInterstitialShownEvent);
        Engine.Later(() => MoPubManager.Raise(MoPubManager.onInterstitialDismissedEvent));
    }
}

public static class MoPubManager
{
    public static Action onInterstitialLoadedEvent;
    public static Action onInterstitialFailedEvent;
    public static Action onInterstitialShownEvent;
    public static Action onInterstitialDismissedEvent;
    public static Action onInterstitialExpiredEvent;

    internal static void Raise(Action handler)
    {
        if (handler != null)
        {
            handler();
        }
    }
}
