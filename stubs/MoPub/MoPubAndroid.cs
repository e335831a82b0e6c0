// Stand-in for the MoPub ads SDK (MoPubAndroid): every call is printed as `[mopub] ...`; ads always load and show.
using System;

public class MoPubAndroid : MoPubBase
{
    public static void InitializeSdk(string anyAdUnitId)
    {
        Print($"InitializeSdk({anyAdUnitId})");
        MoPubManager.Initialize(anyAdUnitId);
    }

    /// <summary>
    /// Only prints here, as do the two plugin loaders below, while the SDK loads its plugin for
    /// each listed ad unit.
    /// </summary>
    public static void LoadBannerPluginsForAdUnits(string[] bannerAdUnitIds)
    {
        Print($"LoadBannerPluginsForAdUnits({string.Join(", ", bannerAdUnitIds)})");
    }

    public static void LoadInterstitialPluginsForAdUnits(string[] interstitialAdUnitIds)
    {
        Print($"LoadInterstitialPluginsForAdUnits({string.Join(", ", interstitialAdUnitIds)})");
    }

    public static void LoadRewardedVideoPluginsForAdUnits(string[] rewardedVideoAdUnitIds)
    {
        Print($"LoadRewardedVideoPluginsForAdUnits({string.Join(", ", rewardedVideoAdUnitIds)})");
    }

    public static void CreateBanner(string adUnitId, AdPosition position)
    {
        Print($"CreateBanner({adUnitId}, {position})");
        MoPubManager.BannerCreated(adUnitId);
    }

    // Showing or hiding does not load again: a load here would restart the game's banner search every frame.
    public static void ShowBanner(string adUnitId, bool shouldShow)
    {
        Print($"ShowBanner({adUnitId}, {shouldShow})");
    }

    public static void RequestInterstitialAd(string adUnitId, string keywords = "", string userDataKeywords = "")
    {
        Print($"RequestInterstitialAd({adUnitId})");
        MoPubManager.InterstitialRequested(adUnitId);
    }

    public static void ShowInterstitialAd(string adUnitId)
    {
        Print($"ShowInterstitialAd({adUnitId})");
        MoPubManager.InterstitialShown(adUnitId);
    }

    /// <summary>
    /// Mediation settings, keywords and location are ignored here, while the SDK sends them with
    /// the ad request.
    /// </summary>
    public static void RequestRewardedVideo(string adUnitId, object mediationSettings = null, string keywords = null,
        string userDataKeywords = null, double latitude = 99999, double longitude = 99999)
    {
        Print($"RequestRewardedVideo({adUnitId})");
        MoPubManager.RewardedVideoRequested(adUnitId);
    }

    public static void ShowRewardedVideo(string adUnitId)
    {
        Print($"ShowRewardedVideo({adUnitId})");
        MoPubManager.RewardedVideoShown(adUnitId);
    }

    private static void Print(string call)
    {
        Console.WriteLine("[mopub] " + call);
    }
}
