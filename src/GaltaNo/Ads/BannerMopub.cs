/*
 * Wraps a single MoPub banner unit. The constructor subscribes to the SDK's banner events, which
 * fire for every unit, so each handler acts only when the reported id contains this unit's id.
 * Show creates the banner hidden on first use, then reveals it and reports analytics if the SDK is
 * ready and the network is up, or calls the failure callback otherwise; Hide only hides it. Load
 * events go to subscribers added through SubscribeOnLoaded, and later SDK failures reach the
 * onFailed of the most recent Show.
 */
using System;
using System.Collections.Generic;
using GaltaNo.Analytics;
using UnityEngine;

namespace GaltaNo.Ads
{
    public class BannerMopub : IBanner
    {
        private const string ADS_PROVIDER = "MoPub";

        private IDictionary<string, object> analyticsParams;
        private readonly string adUnitId;
        private MoPubBase.AdPosition position;
        private bool shown;
        private bool created;

        private event Action onLoaded;
        private event Action onFailed;

        public string adUnitKey { get; private set; }

        public bool isAvailable => ApplicationValues.internetAvailable && MoPubAndroid.IsSdkInitialized;

        public BannerMopub(string adUnitId, MoPubBase.AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.position = position;

            MoPubManager.OnAdLoadedEvent += OnAdLoaded;
            MoPubManager.OnAdClickedEvent += OnAdClicked;
            MoPubManager.OnAdFailedEvent += OnAdFailed;
            MoPubManager.OnAdCollapsedEvent += data => Debug.Log($"BannerMopub.OnAdCollapsedEvent {data}");
            MoPubManager.OnAdExpandedEvent += data => Debug.Log($"BannerMopub.OnAdExpandedEvent {data}");

            // Banner plugins are loaded before the SDK is initialized, and initialization is only
            // requested when the SDK isn't up yet.
            MoPubAndroid.LoadBannerPluginsForAdUnits(new[] {this.adUnitId});
            if (!MoPubAndroid.IsSdkInitialized)
            {
                MoPubAndroid.InitializeSdk(adUnitId);
            }
        }

        public void SubscribeOnLoaded(Action action)
        {
            onLoaded += action;
        }

        public void UnsubscribeOnLoaded(Action action)
        {
            onLoaded -= action;
        }

        /// <summary>
        /// adUnitKey is a caller label used in logs and analytics, separate from the SDK unit id
        /// given to the constructor.
        /// </summary>
        public void Show(string adUnitKey, Action onShow, Action onShown, Action onCompleted, Action onfailed,
            IDictionary<string, object> analyticsparams = null)
        {
            this.adUnitKey = adUnitKey;
            onFailed = onfailed;

            Debug.Log($"BannerMopub.Show: {adUnitKey}");

            analyticsParams = analyticsparams ?? new Dictionary<string, object>();

            // The banner is created once per object and immediately hidden, so it only becomes
            // visible after the availability check.
            if (!created)
            {
                created = true;
                MoPubAndroid.CreateBanner(adUnitId, position);
                MoPubAndroid.ShowBanner(adUnitId, false);
            }

            if (isAvailable)
            {
                shown = true;

                onShow.InvokeSafe();

                MoPubAndroid.ShowBanner(adUnitId, true);

                onShown.InvokeSafe();

                // A copy, so the added keys don't change the caller's dictionary; the initializer
                // uses Add, so caller parameters must not already hold gameID, adUnitKey or
                // adsProvider.
                Dictionary<string, object> parameters = new Dictionary<string, object>(analyticsParams)
                {
                    {"gameID", ProfileStorage.gameId},
                    {"adUnitKey", adUnitKey},
                    {"adsProvider", ADS_PROVIDER}
                };

                Analytics.Analytics.SendEvent("AdsShowBn", parameters, EnumPriority.High);
                ProfileStorage.adsShows++;
            }
            else
            {
                onFailed.InvokeSafe();
            }
        }

        public void Hide()
        {
            Debug.Log($"BannerMopub.Hide: {adUnitKey}");

            shown = false;
            MoPubAndroid.ShowBanner(adUnitId, false);
        }

        private void OnAdFailed(string id, string data)
        {
            if (!id.Contains(adUnitId))
            {
                return;
            }

            Debug.Log($"BannerMopub.OnAdFailed: {adUnitKey} {id} {data}");

            onFailed.InvokeSafe();
        }

        /// <summary>
        /// Click analytics reuse the parameters and label of the last Show.
        /// </summary>
        private void OnAdClicked(string id)
        {
            if (!id.Contains(adUnitId))
            {
                return;
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>(analyticsParams)
            {
                {"gameID", ProfileStorage.gameId},
                {"adUnitKey", adUnitKey},
                {"adsProvider", ADS_PROVIDER}
            };

            Analytics.Analytics.SendEvent("AdsClickBn", parameters, EnumPriority.High);
            ProfileStorage.adsClicks++;
            Debug.Log($"BannerMopub.OnAdClicked: {adUnitKey}{id}");
        }

        /// <summary>
        /// The reported height is only logged; subscribers get no arguments.
        /// </summary>
        private void OnAdLoaded(string id, float height)
        {
            if (!id.Contains(adUnitId))
            {
                return;
            }

            Debug.Log($"BannerMopub.OnAdLoaded: {adUnitKey} {height} {id}");

            onLoaded.InvokeSafe();
        }
    }
}
