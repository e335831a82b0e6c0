/*
 * Wraps a single MoPub interstitial unit and keeps one loaded ad ready. A flag tracks whether an
 * ad is loaded: the load event sets it, and failure, expiry and dismissal clear it and schedule a
 * new request through a coroutine host that survives scene loads. Show stores the caller's
 * callbacks, which the SDK events use later; onCompleted runs once on dismissal or failure and is
 * then cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GaltaNo.Ads;
using GaltaNo.Analytics;
using UnityEngine;

namespace GaltaNo.Ads
{
    public class InterstitialMopub : IInterstitial
    {
        private const string ADS_PROVIDER = "MoPub";

        private IDictionary<string, object> analyticsParams;
        private readonly string adUnit;
        private Action onCompleted;
        private Action onFailed;
        private Action onShown;
        private bool mIsAvailable;

        /// <summary>
        /// An empty MonoBehaviour that exists only to run the refresh coroutine, since this class
        /// can't run coroutines itself.
        /// </summary>
        private readonly RefreshInterstitial refreshBehaviour;
        private Coroutine coroutineRefresh;

        public InterstitialMopub(string adUnit)
        {
            this.adUnit = adUnit;

            MoPubManager.OnInterstitialLoadedEvent += HandleInterstitialLoaded;
            MoPubManager.OnInterstitialClickedEvent += HandleInterstitialClicked;
            MoPubManager.OnInterstitialDismissedEvent += HandleInterstitialDismissed;
            MoPubManager.OnInterstitialExpiredEvent += HandleInterstitialDisposed;
            MoPubManager.OnInterstitialFailedEvent += HandleInterstitialFailed;
            MoPubManager.OnInterstitialShownEvent += HandleInterstitialShown;

            MoPubAndroid.LoadInterstitialPluginsForAdUnits(new[] {this.adUnit});
            if (!MoPubAndroid.IsSdkInitialized)
            {
                MoPubAndroid.InitializeSdk(adUnit);
            }

            refreshBehaviour = new GameObject("RefreshInterstitial").AddComponent<RefreshInterstitial>();
            UnityEngine.Object.DontDestroyOnLoad(refreshBehaviour.gameObject);

            // The first load is requested from the constructor, after the same one-second delay as
            // every refresh.
            RequestInterstitial();
        }

        public bool isAvailable => mIsAvailable && ApplicationValues.internetAvailable;

        public void Show(Action onshow, Action onshown, Action oncompleted, Action onfailed,
            IDictionary<string, object> analyticsparams = null)
        {
            // Offline, the call fails at once and stored callbacks from an earlier Show are left
            // in place.
            if (!ApplicationValues.internetAvailable)
            {
                onfailed.InvokeSafe();
                return;
            }

            // Null becomes an empty dictionary so the show and click handlers can copy it.
            analyticsparams ??= new Dictionary<string, object>();

            onShown = onshown;
            onCompleted = oncompleted;
            onFailed = onfailed;
            analyticsParams = analyticsparams;

            if (isAvailable)
            {
                onshow.InvokeSafe();
                // The show's outcome arrives later through the shown, dismissed and failed events.
                MoPubAndroid.ShowInterstitialAd(adUnit);
            }
            else
            {
                // When nothing is loaded, a request is made right away and the caller is told the
                // show failed; the ad is not shown later, so no later event may complete it.
                MoPubAndroid.RequestInterstitialAd(adUnit, string.Empty, string.Empty);
                onCompleted = null;
                onFailed.InvokeSafe();
            }
        }

        private void HandleInterstitialShown(string id)
        {
            if (!id.Contains(adUnit))
            {
                return;
            }

            // The added keys go in through Add, so caller parameters must not already hold gameID
            // or adsProvider.
            Dictionary<string, object> parameters = new Dictionary<string, object>(analyticsParams)
            {
                {"gameID", ProfileStorage.gameId},
                {"adsProvider", ADS_PROVIDER}
            };

            Analytics.Analytics.SendEvent("AdsShowInt", parameters, EnumPriority.High);
            ProfileStorage.adsShows++;

            onShown.InvokeSafe();
        }

        private void HandleInterstitialLoaded(string id)
        {
            // Exact equality here, unlike the Contains checks elsewhere; a load for any other unit
            // leaves availability as it is.
            mIsAvailable |= id == adUnit;
        }

        private void HandleInterstitialFailed(string id, string data)
        {
            if (!id.Contains(adUnit))
            {
                return;
            }

            // A failure also runs onCompleted, not onFailed, so callers get the completion path
            // whether or not the ad played.
            mIsAvailable = false;
            RequestInterstitial();
            onCompleted.InvokeSafe();
            onCompleted = null;
        }

        private void HandleInterstitialDisposed(string id)
        {
            if (!id.Contains(adUnit))
            {
                return;
            }

            // Expiry runs no callback; it only drops availability and requests a new ad.
            mIsAvailable = false;
            RequestInterstitial();
        }

        private void HandleInterstitialDismissed(string id)
        {
            if (!id.Contains(adUnit))
            {
                return;
            }

            mIsAvailable = false;
            RequestInterstitial();
            onCompleted.InvokeSafe();
            onCompleted = null;
        }

        private void HandleInterstitialClicked(string id)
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

            Analytics.Analytics.SendEvent("AdsClickInt", parameters, EnumPriority.High);
            ProfileStorage.adsClicks++;
        }

        /// <summary>
        /// At most one refresh is pending: a call while one waits stops it and starts over,
        /// restarting the one-second delay.
        /// </summary>
        private void RequestInterstitial()
        {
            if (coroutineRefresh != null)
            {
                refreshBehaviour.StopCoroutine(coroutineRefresh);
            }

            coroutineRefresh = refreshBehaviour.StartCoroutine(Refresh());
        }

        /// <summary>
        /// Waits one second, then checks every 30 seconds until the network is up and the SDK is
        /// initialized. Offline for 45 seconds: checks at 1 s and 31 s fail, the one at 61 s passes
        /// and the request goes out.
        /// </summary>
        private IEnumerator Refresh()
        {
            yield return new WaitForSeconds(1);
            while (!ApplicationValues.internetAvailable || !MoPubAndroid.IsSdkInitialized)
            {
                yield return new WaitForSeconds(30);
            }

            MoPubAndroid.RequestInterstitialAd(adUnit, string.Empty, string.Empty);
            // Clearing the handle marks that no refresh is pending, so the next call doesn't stop
            // a finished coroutine.
            coroutineRefresh = null;
        }

        private class RefreshInterstitial : MonoBehaviour
        {
        }
    }
}
