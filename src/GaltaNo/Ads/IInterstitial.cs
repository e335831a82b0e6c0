/*
 * Interstitial ad contract: check isAvailable, then call Show with four lifecycle callbacks and
 * optional analytics parameters.
 */
using System;
using System.Collections.Generic;

namespace GaltaNo.Ads
{
    public interface IInterstitial
    {
        bool isAvailable { get; }

        void    Show(Action onShow, Action onShown, Action onCompleted, Action onFailed, IDictionary<string, object> analyticsParams = null);
    }
}
