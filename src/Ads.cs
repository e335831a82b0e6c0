using System.Collections.Generic;
using GaltaNo.Ads;
using UnityEngine;

/// <summary>
/// Registry of the ad providers and factory of the impressions; each impression tries the
/// providers in the order they were added.
/// </summary>
public static class Ads
{
    private static readonly List<IInterstitial> interstitials = new List<IInterstitial>();
    private static readonly List<IRewardedVideo> rewardedVideos = new List<IRewardedVideo>();
    private static readonly List<IBanner> banners = new List<IBanner>();

    private static float fullscreenAdTimeLast;

    /// <summary>
    /// Seconds since the last fullscreen ad was shown, or since start before the first one.
    /// </summary>
    public static float fullscreenAdsTimer => Time.realtimeSinceStartup - fullscreenAdTimeLast;

    /// <summary>
    /// A provider destroyed with its scene (the offline interstitial on a scene reload) is
    /// dropped when its replacement is added.
    /// </summary>
    public static void Add(IInterstitial interstitial)
    {
        interstitials.RemoveAll(item => item is Object unityObject && unityObject == null);
        interstitials.Add(interstitial);
    }

    public static void Add(IRewardedVideo rewardedVideo)
    {
        rewardedVideos.Add(rewardedVideo);
    }

    public static void Add(IBanner banner)
    {
        banners.Add(banner);
    }

    /// <summary>
    /// Every provider calls onShow as its ad goes on screen (the offline one never calls
    /// onShown), so the fullscreen timer restarts there.
    /// </summary>
    public static IImpression GetInterstitial()
    {
        return new ImpressionInterstitial(new Queue<IInterstitial>(interstitials), new Dictionary<string, object>())
            .OnShow(ResetFullscreenAdsTimer);
    }

    public static IImpression GetRewardedVideo()
    {
        return new ImpressionRewardedVideo(new Queue<IRewardedVideo>(rewardedVideos), new Dictionary<string, object>())
            .OnShow(ResetFullscreenAdsTimer);
    }

    public static IImpression GetBanner(string place)
    {
        return new ImpressionBanner(place, new List<IBanner>(banners), new Dictionary<string, object>());
    }

    private static void ResetFullscreenAdsTimer()
    {
        fullscreenAdTimeLast = Time.realtimeSinceStartup;
    }
}
