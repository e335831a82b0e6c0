/*
 * An impression that is never available. Start runs only the failed callbacks, the other callbacks
 * are discarded and Stop does nothing, so callers can handle it like any impression that could not
 * be shown.
 */
using System;
using GaltaNo.Ads;

public class ImpressionEmpty : IImpression
{
    private Action onFailed;

    public bool available
    {
        get { return false; }
    }

    public IImpression OnCompleted(Action callback)
    {
        return this;
    }

    public IImpression OnFailed(Action callback)
    {
        onFailed += callback;
        
        return this;
    }

    public IImpression OnShown(Action callback)
    {
        return this;
    }

    public IImpression OnShow(Action callback)
    {
        return this;
    }

    public IImpression Start()
    {
        onFailed.InvokeSafe();
        return this;
    }

    public IImpression Stop()
    {
        return this;
    }
}
