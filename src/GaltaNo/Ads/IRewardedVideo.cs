/*
 * Rewarded video contract: check isAvailable, then call Show with show, shown, completed and
 * failed callbacks and optional analytics parameters.
 */
using System;
using System.Collections.Generic;

namespace GaltaNo.Ads
{
    public interface IRewardedVideo
    {
        bool isAvailable { get; }

        void    Show(Action onShow, Action onShown, Action onCompleted, Action onFailed, IDictionary<string, object> analyticsParams = null);
    }
}
