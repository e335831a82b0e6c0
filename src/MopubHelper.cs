/*
 * Holds one shared MoPub rewarded video, interstitial and banner, each created on first request,
 * and starts SDK initialization at most once. State goes from None to Waiting when Init first runs
 * and to Done when the SDK reports initialization, an event subscribed in the static constructor.
 */
using System;
using System.Collections;
using GaltaNo.Ads;
using UnityEngine;

public static class MopubHelper
{
    public enum State
    {
        None,
        Waiting,
        Done
    }

    static MopubHelper()
    {
        MoPubManager.OnSdkInitalizedEvent += OnSdkInitalized;
    }

    private static RewardedVideoMopub rewardedVideo;
    private static InterstitialMopub interstitial;
    private static BannerMopub banner;
    public static State state { get; private set; }

    public static void Init(string adUnit)
    {
        if (state != State.None)
        {
            return;
        }

        state = State.Waiting;
        UnityEventsHelper.StartCoroutine(InitCoroutine(adUnit));
    }

    public static RewardedVideoMopub GetRewardedVideo(string adUnit)
    {
        Init(adUnit);
        // Once an instance exists it is returned whatever unit is passed; the same holds for the
        // other kinds and for a banner's position.
        return rewardedVideo ?? (rewardedVideo = new RewardedVideoMopub(adUnit));
    }

    public static InterstitialMopub GetInterstitial(string adUnit)
    {
        Init(adUnit);
        return interstitial ?? (interstitial = new InterstitialMopub(adUnit));
    }

    public static BannerMopub GetBanner(string adUnit, MoPubBase.AdPosition position)
    {
        Init(adUnit);
        return banner ?? (banner = new BannerMopub(adUnit, position));
    }

    private static IEnumerator InitCoroutine(string adUnit)
    {
        while (!GaltaNo.ApplicationValues.internetAvailable)
        {
            // Checks the network every 10 seconds before initializing.
            yield return new WaitForSeconds(10);
        }

        // An initialization exception is logged and the state stays Waiting, so Init never
        // retries.
        try
        {
            MoPubAndroid.InitializeSdk(adUnit);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }

        state = State.Waiting;
    }

    private static void OnSdkInitalized(string data)
    {
        // Done is set by the SDK's event whoever started initialization, including the ad
        // wrappers' own calls.
        state = State.Done;
        Debug.Log("OnSdkInitalized: " + data);
    }
}
