/*
 * Fluent contract for an ad impression: each callback setter and Start or Stop returns the
 * impression, so the calls can be chained.
 */
using System;

namespace GaltaNo.Ads
{
    public interface IImpression
    {
        bool available { get; }

        IImpression OnCompleted(Action onCompleted);
        IImpression OnFailed(Action onFailed);
        IImpression OnShown(Action onShown);
        IImpression OnShow(Action onShow);

        IImpression Start();
        IImpression Stop();
    }
}
