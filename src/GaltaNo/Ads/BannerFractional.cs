/*
 * Shows one FractionalMedia banner ad unit through the shared SDK binding. The constructor hooks
 * the SDK events and loads once the SDK has started. Load creates the view on first use and asks
 * for an ad. Load, failure and click reports reach this banner only when their id matches its ad
 * unit. Show records the caller's key, failure callback and analytics parameters, then shows the
 * view if an ad is loaded; SendEvent tags the show and click events with those values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GaltaNo.Analytics;
using PelteTix;
using UnityEngine;

namespace GaltaNo.Ads
{
    /// <summary>
    /// Banner of one FractionalMedia ad unit. The banner view is created and loaded once the SDK
    /// has started; it is available while it holds a loaded ad. Every load report (refreshes
    /// included) calls the SubscribeOnLoaded listeners; a failed load is retried after a delay.
    /// </summary>
    public class BannerFractional : IBanner
    {
        private const string ADS_PROVIDER = "FractionalMedia";
        /// <summary>
        /// Seconds waited before reloading after a failed load or a failed show.
        /// </summary>
        private const float RELOAD_DELAY = 30;

        private readonly string adUnitId;
        private readonly IxviVexViewPosition position;
        private IDictionary<string, object> analyticsParams = new Dictionary<string, object>();
        private IxviVexView view;
        private bool loaded;
        private Action onFailed;

        private event Action onLoaded;

        public string adUnitKey { get; private set; }

        public bool isAvailable => loaded && ApplicationValues.internetAvailable;

        public BannerFractional(string adUnitId, IxviVexViewPosition position)
        {
            this.adUnitId = adUnitId;
            this.position = position;

            // Every banner receives these SDK events, so each handler below drops reports that
            // belong to other ad units.
            IxviVexEvents.OnIxviVexDidStart += Load;
            IxviVexEvents.OnIxviVexViewDidLoad += HandleLoaded;
            IxviVexEvents.OnIxviVexViewDidFailLoad += HandleFailed;
            IxviVexEvents.OnIxviVexViewDidFailShow += HandleFailed;
            IxviVexEvents.OnIxviVexViewDidReceiveClick += HandleClicked;

            // The start event covers a banner built before the SDK started; when isInitialized is
            // already set, the first load is requested here instead.
            if (FractionalMediaHelper.isInitialized)
            {
                Load();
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
        /// A banner never completes; a failure reported later runs onfailed.
        /// </summary>
        public void Show(string adUnitKey, Action onShow, Action onShown, Action onCompleted, Action onfailed,
            IDictionary<string, object> analyticsparams = null)
        {
            // These are stored before the availability check, so a failure reported after a
            // successful show runs this call's onfailed, and later click events carry this key and
            // these parameters.
            this.adUnitKey = adUnitKey;
            onFailed = onfailed;
            analyticsParams = analyticsparams ?? new Dictionary<string, object>();

            if (!isAvailable)
            {
                onFailed.InvokeSafe();
                return;
            }

            onShow.InvokeSafe();
            view.Show();
            onShown.InvokeSafe();

            SendEvent("AdsShowBn");
            ProfileStorage.adsShows++;
        }

        public void Hide()
        {
            if (view != null)
            {
                view.Hide();
            }
        }

        private void Load()
        {
            // The view is made only once; retries and the start event reuse it.
            if (view == null)
            {
                var identifier = FractionalMediaHelper.binding.CreateBanner(IxviVexAdType.Banner, position);
                view = new IxviVexView(identifier, adUnitId, IxviVexAdType.Banner);
            }

            view.Load();
        }

        private IEnumerator LoadLater()
        {
            yield return new WaitForSeconds(RELOAD_DELAY);
            Load();
        }

        private void HandleLoaded(string id)
        {
            if (id != adUnitId)
            {
                return;
            }

            loaded = true;
            onLoaded.InvokeSafe();
        }

        private void HandleFailed(string id)
        {
            if (id != adUnitId)
            {
                return;
            }

            // A show failure takes this path too, so either kind clears loaded and schedules
            // another load after RELOAD_DELAY, each time it happens.
            loaded = false;
            onFailed.InvokeSafe();
            UnityEventsHelper.StartCoroutine(LoadLater());
        }

        private void HandleClicked(string id)
        {
            if (id != adUnitId)
            {
                return;
            }

            SendEvent("AdsClickBn");
            ProfileStorage.adsClicks++;
        }

        private void SendEvent(string name)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>(analyticsParams)
            {
                {"gameID", ProfileStorage.gameId},
                {"adUnitKey", adUnitKey},
                {"adsProvider", ADS_PROVIDER}
            };

            Analytics.Analytics.SendEvent(name, parameters, EnumPriority.High);
        }
    }
}
