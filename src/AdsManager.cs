/*
 * Shows and hides a single banner ad in response to dispatcher signals. The static constructor
 * subscribes the two handlers, and ShowBanner reads the placement from a query of the form
 * "?place=name". The one stored banner impression is stopped before a new one starts, or when a
 * hide signal arrives.
 */
using System;
using GaltaNo.Ads;
using UnityEngine;

public static class AdsManager
{
    private static IImpression bannerImpression;

    static AdsManager()
    {
        Dispatcher.Subscribe("BANNER_SHOW", ShowBanner);
        Dispatcher.Subscribe("BANNER_HIDE", HideBanner);
    }
    
    /// <summary>
    /// Calling it runs the static constructor if it has not run yet, which registers the banner
    /// signal handlers.
    /// </summary>
    public static void Init()
    {
    }
    
    private static void ShowRewardedVideo(string signal)
    {
        Ads.GetRewardedVideo().Start();
    }

    private static void ShowInterstitial(string signal)
    { 
        Ads.GetInterstitial().Start();
    }
    
    private static void ShowBanner(string signal)
    {
        // Example: "BANNER_SHOW?place=top" splits into "BANNER_SHOW" and "place=top", then into
        // "place" and "top", which starts the banner for placement "top". A signal with no query
        // part returns here.
        string[] rawParams = signal.SafeSplit(new[] {'?'}, StringSplitOptions.RemoveEmptyEntries);
        if (rawParams.Length != 2)
        {
            return;
        }
        
        string[] placeParam = rawParams[1].SafeSplit(new[] {'='}, StringSplitOptions.RemoveEmptyEntries);
        if (placeParam.Length != 2)
        {
            return;
        }

        // Stopping happens before the key check, so any query with one key=value pair stops the
        // current banner. Only the key "place" starts a new one.
        if (bannerImpression != null)
        {
            bannerImpression.Stop();
        }
        
        if (placeParam[0] == "place")
        {
            bannerImpression = Ads.GetBanner(placeParam[1])
                                  .Start();
        }
    }
    
    private static void HideBanner(string signal)
    {
        if (bannerImpression == null)
        {
            return;
        }
        
        bannerImpression.Stop();
        // Cleared so that a second hide signal returns early.
        bannerImpression = null;
    }
}
