/*
 * Wraps a single MoPub rewarded video unit and keeps one video loaded. The load event sets an
 * availability flag; failure, expiry and close clear it and schedule a new request through a
 * coroutine host that survives scene loads. Show resets the reward flag and stores the caller's
 * callbacks; the reward event sets the flag, and when the video closes or expires onCompleted runs
 * if it was set and onFailed otherwise, after which both callbacks are cleared so each show ends
 * once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GaltaNo.Analytics;
using UnityEngine;

namespace GaltaNo.Ads
{
    public class RewardedVideoMopub : IRewardedVideo
    {
        private const string ADS_PROVIDER = "MoPub";

        private IDictionary<string, object> analyticsParams;
        private readonly string adUnit;
        private Action onCompleted;
        private Action onFailed;
        private Action onShown;
        private bool mIsAvailable;
        /// <summary>
        /// Whether the SDK reported a reward for the current show; reset by Show and read when the
        /// video closes or expires.
        /// </summary>
        private bool shouldReward;
        private readonly RefreshRewardedVideo refreshRewardedVideo;
        private Coroutine coroutineRefresh;

        public RewardedVideoMopub(string adUnit)
        {
            this.adUnit = adUnit;

            MoPubManager.OnRewardedVideoLoadedEvent += HandleLoaded;
            MoPubManager.OnRewardedVideoClosedEvent += HandleClosed;
            MoPubManager.OnRewardedVideoExpiredEvent += HandleDisposed;
            MoPubManager.OnRewardedVideoFailedEvent += HandleFailed;
            // A play failure is logged and then handled exactly as a load failure.
            MoPubManager.OnRewardedVideoFailedToPlayEvent +=
                (id, data) =>
                {
                    Debug.Log($"MoPubManager.onRewardedVideoFailedToPlayEvent: {id}\n{data}");
                    HandleFailed(id, data);
                };
            MoPubManager.OnRewardedVideoReceivedRewardEvent += HandleReceivedReward;
            MoPubManager.OnRewardedVideoClickedEvent += HandleClicked;
            MoPubManager.OnRewardedVideoShownEvent += HandleShown;

            MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(new[] {adUnit});
            if (!MoPubAndroid.IsSdkInitialized)
            {
                MoPubAndroid.InitializeSdk(adUnit);
            }

            refreshRewardedVideo = new GameObject("RefreshRewardedVideo").AddComponent<RefreshRewardedVideo>();
            UnityEngine.Object.DontDestroyOnLoad(refreshRewardedVideo.gameObject);

            RequestAd();
        }

        /// <summary>
        /// The label and amount are ignored; any reward event for this unit counts.
        /// </summary>
        private void HandleReceivedReward(string id, string label, float amount)
        {
            if (!id.Contains(adUnit))
            {
                return;
            }

            shouldReward = true;
        }

        public bool isAvailable => mIsAvailable && ApplicationValues.internetAvailable;

        public void Show(Action onShow, Action onshown, Action oncompleted, Action onfailed,
            IDictionary<string, object> analyticsparams = null)
        {
            // Offline, the call fails at once, before the reward flag is reset or any callback is
            // stored.
            if (!ApplicationValues.internetAvailable)
            {
                onfailed.InvokeSafe();
                return;
            }

            // Cleared before showing so a reward from an earlier video can't complete this one.
            shouldReward = false;

            // Null becomes an empty dictionary so the shown and click handlers can copy it.
            analyticsparams ??= new Dictionary<string, object>();

            onShown = onshown;
            onCompleted = oncompleted;
            onFailed = onfailed;
            analyticsParams = analyticsparams;

            if (isAvailable)
            {
                onShow.InvokeSafe();
                // The result arrives later through the shown, reward, closed, expired and failure
                // events.
                MoPubAndroid.ShowRewardedVideo(adUnit);
            }
            else
            {
                // When nothing is loaded, a request is made and the caller fails at once; the
                // video is not shown later, so no later event may run the callbacks.
                MoPubAndroid.RequestRewardedVideo(adUnit, null, null, null, 99999, 99999);
                onCompleted = null;
                onFailed = null;
                onfailed.InvokeSafe();
            }
        }

        private void HandleShown(string id)
        {
            if (!id.Contains(adUnit))
            {
                return;
            }

            // Add is used for the extra keys, so caller parameters must not already hold gameID or
            // adsProvider.
            Dictionary<string, object> parameters = new Dictionary<string, object>(analyticsParams)
            {
                {"gameID", ProfileStorage.gameId},
                {"adsProvider", ADS_PROVIDER}
            };

            Analytics.Analytics.SendEvent("AdsShowRv", parameters, EnumPriority.High);
            ProfileStorage.adsShows++;

            onShown.InvokeSafe();
        }

        private void HandleLoaded(string id)
        {
            // Contains is used here, unlike the exact match in the interstitial; a load for
            // another unit leaves availability as it is.
            mIsAvailable |= id.Contains(adUnit);
        }

        private void HandleFailed(string id, string data)
        {
            if (!id.Contains(adUnit))
            {
                return;
            }

            // Dropping availability first makes isAvailable false until a fresh load event
            // arrives.
            mIsAvailable = false;
            RequestAd();
            // A load or play failure runs onFailed; both callbacks are cleared so only one result
            // runs per show.
            onFailed.InvokeSafe();
            onCompleted = null;
            onFailed = null;
        }

        private void HandleDisposed(string id)
        {
            if (!id.Contains(adUnit))
            {
                return;
            }

            mIsAvailable = false;
            RequestAd();

            // Expiry is settled like a close: a reward already received completes the show,
            // anything else fails it.
            if (shouldReward)
            {
                onCompleted.InvokeSafe();
            }
            else
            {
                onFailed.InvokeSafe();
            }

            onCompleted = null;
            onFailed = null;
        }

        private void HandleClosed(string id)
        {
            if (!id.Contains(adUnit))
            {
                return;
            }

            mIsAvailable = false;
            RequestAd();

            // The reward event has to arrive before the close: reward then close runs onCompleted;
            // close with no reward yet runs onFailed, and a reward arriving afterwards only sets
            // the flag, with no callback left to run.
            if (shouldReward)
            {
                onCompleted.InvokeSafe();
            }
            else
            {
                onFailed.InvokeSafe();
            }

            onCompleted = null;
            onFailed = null;
        }

        private void HandleClicked(string id)
        {
            if (!id.Contains(adUnit))
            {
                return;
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>(analyticsParams)
            {
                {"gameID", ProfileStorage.gameId},
                {"adsProvider", ADS_PROVIDER}
            };

            Analytics.Analytics.SendEvent("AdsClickRv", parameters, EnumPriority.High);
            ProfileStorage.adsClicks++;
        }

        /// <summary>
        /// Keeps at most one pending refresh; a new call stops the waiting one and restarts the
        /// one-second delay.
        /// </summary>
        private void RequestAd()
        {
            if (coroutineRefresh != null)
            {
                refreshRewardedVideo.StopCoroutine(coroutineRefresh);
            }

            coroutineRefresh = refreshRewardedVideo.StartCoroutine(Refresh());
        }

        /// <summary>
        /// One second's wait, then a check every 30 seconds until both the network and the SDK are
        /// ready; the pending handle is cleared once the request is sent.
        /// </summary>
        private IEnumerator Refresh()
        {
            yield return new WaitForSeconds(1);
            while (!ApplicationValues.internetAvailable || !MoPubAndroid.IsSdkInitialized)
            {
                yield return new WaitForSeconds(30);
            }

            MoPubAndroid.RequestRewardedVideo(adUnit, null, null, null, 99999, 99999);
            coroutineRefresh = null;
        }

        private class RefreshRewardedVideo : MonoBehaviour
        {
        }
    }
}
