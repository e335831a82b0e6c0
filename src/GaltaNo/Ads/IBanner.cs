/*
 * Contract for a banner ad: callers can subscribe or unsubscribe to a loaded notification, check
 * isAvailable, call Show with an ad unit key, four lifecycle callbacks and optional analytics
 * data, and later call Hide.
 */
using System;
using System.Collections.Generic;

namespace GaltaNo.Ads
{
    public interface IBanner
    {
        string  adUnitKey   { get; }
        bool    isAvailable { get; }

        void SubscribeOnLoaded(Action action);
        void UnsubscribeOnLoaded(Action action);
        void Show(string adUnitKey, Action onShow, Action onShown, Action onCompleted, Action onFailed, IDictionary<string, object> analyticsParams = null);
        void Hide();
    }
}
