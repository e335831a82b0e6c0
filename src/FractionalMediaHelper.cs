using System.Collections;
using GaltaNo.Ads;
using GaltaNo.Analytics;
using PelteTix;
using UnityEngine;

/// <summary>
/// Creates a single shared instance of each FractionalMedia ad format (the PelteTix SDK), starts
/// the SDK once and hands its GDPR consent answer on to GDPR.state.
/// </summary>
public static class FractionalMediaHelper
{
    public static readonly IxviVexAPI binding = PelteTixAndroid.IxviVexAndroidBinding.sharedBinding;

    private static BannerFractional banner;
    private static InterstitialFractional interstitial;
    private static RewardedVideoFractional rewardedVideo;
    private static bool initStarted;

    /// <summary>
    /// Set when the SDK reports its start; the providers load their first ads on the same event.
    /// </summary>
    public static bool isInitialized { get; private set; }

    static FractionalMediaHelper()
    {
        IxviVexEvents.OnIxviVexDidStart += OnDidStart;
        IxviVexEvents.OnGDPRConsentRequired += OnConsentRequired;
        IxviVexEvents.OnGDPRConsentUIClosed += OnConsentUIClosed;
    }

    /// <summary>
    /// Only the ad unit passed on the first call is used, as in MopubHelper.
    /// </summary>
    public static BannerFractional GetBanner(string adUnit)
    {
        Init();
        return banner ?? (banner = new BannerFractional(adUnit, IxviVexViewPosition.Top));
    }

    public static InterstitialFractional GetInterstitial(string adUnit)
    {
        Init();
        return interstitial ?? (interstitial = new InterstitialFractional(adUnit));
    }

    public static RewardedVideoFractional GetRewardedVideo(string adUnit)
    {
        Init();
        return rewardedVideo ?? (rewardedVideo = new RewardedVideoFractional(adUnit));
    }

    private static void Init()
    {
        if (initStarted)
        {
            return;
        }

        initStarted = true;
        UnityEventsHelper.StartCoroutine(InitCoroutine());
    }

    private static IEnumerator InitCoroutine()
    {
        while (!GaltaNo.ApplicationValues.internetAvailable)
        {
            yield return new WaitForSeconds(10);
        }

        binding.Initialize();
    }

    /// <summary>
    /// Consent is asked on every start, so GDPR announces it again each launch.
    /// </summary>
    private static void OnDidStart()
    {
        isInitialized = true;
        binding.IsGDPRRequired();
    }

    private static void OnConsentRequired(IxviVexGDPRRequired required)
    {
        if (required == IxviVexGDPRRequired.False)
        {
            GDPR.state = GDPR.State.Accepted;
        }
        else
        {
            binding.ShowGDPRConsentUI();
        }
    }

    private static void OnConsentUIClosed(IxviVexGDPRConsentState consentState)
    {
        GDPR.state = consentState == IxviVexGDPRConsentState.FullConsent ? GDPR.State.Accepted : GDPR.State.Declined;
    }
}
