// Stand-in for the MoPub ads SDK (MoPubManager): the callback events, raised on the frame after the call that causes them.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoPubManager : MonoBehaviour
{
    public static event Action<string> OnSdkInitalizedEvent;

    public static event Action<string, float> OnAdLoadedEvent;
    public static event Action<string> OnAdClickedEvent;
    public static event Action<string, string> OnAdFailedEvent;
    public static event Action<string> OnAdCollapsedEvent;
    public static event Action<string> OnAdExpandedEvent;

    public static event Action<string> OnInterstitialLoadedEvent;
    public static event Action<string, string> OnInterstitialFailedEvent;
    public static event Action<string> OnInterstitialShownEvent;
    public static event Action<string> OnInterstitialClickedEvent;
    public static event Action<string> OnInterstitialDismissedEvent;
    public static event Action<string> OnInterstitialExpiredEvent;

    public static event Action<string> OnRewardedVideoLoadedEvent;
    public static event Action<string, string> OnRewardedVideoFailedEvent;
    public static event Action<string> OnRewardedVideoExpiredEvent;
    public static event Action<string> OnRewardedVideoShownEvent;
    public static event Action<string> OnRewardedVideoClickedEvent;
    public static event Action<string, string> OnRewardedVideoFailedToPlayEvent;
    public static event Action<string, string, float> OnRewardedVideoReceivedRewardEvent;
    public static event Action<string> OnRewardedVideoClosedEvent;

    /// <summary>
    /// Every banner reports this fixed height when loaded, while the SDK reports the height of the
    /// banner it loaded.
    /// </summary>
    private const float BannerHeight = 50f;

    private static MoPubManager instance;
    private static bool initializing;
    private static List<(int frame, Action action)> pending = new List<(int, Action)>();

    internal static void Initialize(string adUnitId)
    {
        if (initializing)
        {
            return;
        }

        initializing = true;
        NextFrame(() =>
        {
            MoPubBase.IsSdkInitialized = true;
            OnSdkInitalizedEvent?.Invoke(adUnitId);
        });
    }

    internal static void BannerCreated(string adUnitId)
    {
        NextFrame(() => OnAdLoadedEvent?.Invoke(adUnitId, BannerHeight));
    }

    internal static void InterstitialRequested(string adUnitId)
    {
        NextFrame(() => OnInterstitialLoadedEvent?.Invoke(adUnitId));
    }

    internal static void InterstitialShown(string adUnitId)
    {
        NextFrame(() =>
        {
            OnInterstitialShownEvent?.Invoke(adUnitId);
            // Dismissed follows shown in the same frame here, as if the player closed the ad at
            // once, while the SDK raises it only when the ad is closed.
            OnInterstitialDismissedEvent?.Invoke(adUnitId);
        });
    }

    internal static void RewardedVideoRequested(string adUnitId)
    {
        NextFrame(() => OnRewardedVideoLoadedEvent?.Invoke(adUnitId));
    }

    internal static void RewardedVideoShown(string adUnitId)
    {
        NextFrame(() =>
        {
            OnRewardedVideoShownEvent?.Invoke(adUnitId);
            // The reward always has an empty label and an amount of 0 here, while the SDK passes
            // the reward granted for the ad.
            OnRewardedVideoReceivedRewardEvent?.Invoke(adUnitId, string.Empty, 0f);
            OnRewardedVideoClosedEvent?.Invoke(adUnitId);
        });
    }

    // The manager object is made on first use and kept across scene loads, as the SDK's own is.
    private static void NextFrame(Action action)
    {
        if (instance == null)
        {
            var go = new GameObject("MoPubManager");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<MoPubManager>();
        }

        pending.Add((Time.frameCount, action));
    }

    private void Update()
    {
        var due = pending.FindAll(p => p.frame < Time.frameCount);
        pending.RemoveAll(p => p.frame < Time.frameCount);
        foreach (var (_, action) in due)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
