/*
 * Keeps one fullscreen FractionalMedia ad of one unit ready and turns the SDK's shared ad events
 * into a single outcome per show. Show stores the callbacks, clears loaded and asks the binding to
 * show the ad. HandleShown runs onShown and HandleReward marks the reward; a close or a show
 * failure requests the next ad and finishes with onCompleted or onFailed. Show and the handlers
 * share the loaded, rewarded and callback fields, and each handler acts only on reports for its
 * own ad unit.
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
    /// Shared part of the FractionalMedia interstitial and rewarded video for one ad unit. It keeps
    /// one ad loaded: the next is loaded after each close, a failed load is retried after a delay.
    /// A rewarded ad completes only when the SDK granted the reward; closing without it fails.
    /// </summary>
    public abstract class FullscreenAdFractional
    {
        private const string ADS_PROVIDER = "FractionalMedia";
        private const float RELOAD_DELAY = 30;

        private readonly string adUnit;
        /// <summary>
        /// The binding call that requests an ad of this format, supplied by the subclass.
        /// </summary>
        private readonly Action<string> load;
        private readonly bool rewardRequired;
        private readonly string eventShow;
        private readonly string eventClick;

        private IDictionary<string, object> analyticsParams = new Dictionary<string, object>();
        private Action onShown;
        private Action onCompleted;
        private Action onFailed;
        private bool loaded;
        private bool rewarded;

        protected FullscreenAdFractional(string adUnit, Action<string> load, bool rewardRequired, string eventShow, string eventClick)
        {
            this.adUnit = adUnit;
            this.load = load;
            this.rewardRequired = rewardRequired;
            this.eventShow = eventShow;
            this.eventClick = eventClick;

            IxviVexEvents.OnIxviVexDidStart += Load;
            IxviVexEvents.OnAdDidLoad += HandleLoaded;
            IxviVexEvents.OnAdDidFailLoad += HandleFailedLoad;
            IxviVexEvents.OnAdDidShow += HandleShown;
            IxviVexEvents.OnAdShowFailed += HandleShowFailed;
            IxviVexEvents.OnShouldRewardUser += HandleReward;
            IxviVexEvents.OnAdDidClose += HandleClosed;
            IxviVexEvents.OnAdDidReceiveClick += HandleClicked;

            if (FractionalMediaHelper.isInitialized)
            {
                Load();
            }
        }

        public bool isAvailable => loaded && ApplicationValues.internetAvailable;

        public void Show(Action onshow, Action onshown, Action oncompleted, Action onfailed,
            IDictionary<string, object> analyticsparams = null)
        {
            onShown = onshown;
            onCompleted = oncompleted;
            onFailed = onfailed;
            analyticsParams = analyticsparams ?? new Dictionary<string, object>();
            // Cleared on each show, so a reward granted during an earlier show cannot complete
            // this one.
            rewarded = false;

            if (!isAvailable)
            {
                // Without a loaded ad the show fails at once, before onshow runs.
                Finish(onFailed);
                return;
            }

            // This show uses up the ad, so a second Show before the next load reports fails
            // instead of showing the same ad.
            loaded = false;
            onshow.InvokeSafe();
            if (!FractionalMediaHelper.binding.ShowAd(adUnit))
            {
                // A refused show is handled like the SDK's show failure: a new load is requested
                // and onfailed runs.
                HandleShowFailed(adUnit);
            }
        }

        private void Load()
        {
            // Stays false until OnAdDidLoad reports this unit.
            loaded = false;
            load(adUnit);
        }

        private IEnumerator LoadLater()
        {
            yield return new WaitForSeconds(RELOAD_DELAY);
            Load();
        }

        /// <summary>
        /// The callbacks are cleared before the outcome runs, so a later event cannot run them
        /// again and the outcome may start the next show.
        /// </summary>
        private void Finish(Action outcome)
        {
            onShown = null;
            onCompleted = null;
            onFailed = null;
            outcome.InvokeSafe();
        }

        private void HandleLoaded(string id)
        {
            if (id == adUnit)
            {
                loaded = true;
            }
        }

        private void HandleFailedLoad(string id)
        {
            if (id != adUnit)
            {
                return;
            }

            loaded = false;
            // Retries repeat every RELOAD_DELAY seconds for as long as loads keep failing.
            UnityEventsHelper.StartCoroutine(LoadLater());
        }

        private void HandleShown(string id)
        {
            if (id != adUnit)
            {
                return;
            }

            SendEvent(eventShow);
            ProfileStorage.adsShows++;
            onShown.InvokeSafe();
        }

        private void HandleShowFailed(string id)
        {
            if (id != adUnit)
            {
                return;
            }

            Load();
            Finish(onFailed);
        }

        private void HandleReward(string id)
        {
            if (id == adUnit)
            {
                rewarded = true;
            }
        }

        private void HandleClosed(string id)
        {
            if (id != adUnit)
            {
                return;
            }

            Load();
            // For a rewarded video (rewardRequired true), a close after OnShouldRewardUser gives
            // onCompleted and a close before it gives onFailed; an interstitial always completes
            // on close. The load is requested first, so a Show started by the outcome still fails
            // until that load reports.
            Finish(rewarded || !rewardRequired ? onCompleted : onFailed);
        }

        private void HandleClicked(string id)
        {
            if (id != adUnit)
            {
                return;
            }

            SendEvent(eventClick);
            ProfileStorage.adsClicks++;
        }

        private void SendEvent(string name)
        {
            // Unlike the banner's events, these carry no adUnitKey.
            Dictionary<string, object> parameters = new Dictionary<string, object>(analyticsParams)
            {
                {"gameID", ProfileStorage.gameId},
                {"adsProvider", ADS_PROVIDER}
            };

            Analytics.Analytics.SendEvent(name, parameters, EnumPriority.High);
        }
    }
}
