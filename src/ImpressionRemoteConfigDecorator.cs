/*
 * Wraps an impression behind an extra yes/no gate that is fixed at construction. Callbacks are
 * collected here and handed to the wrapped impression only at Start. If the gate is closed or the
 * wrapped impression is unavailable, only the failed callbacks run and the wrapped impression is
 * never started.
 */
using System;
using GaltaNo.Ads;

public class ImpressionRemoteConfigDecorator : IImpression
{
    private readonly IImpression impression;
    private readonly bool conditionsPassed;
    
    private Action onFailed;
    private Action onCompleted;
    private Action onShown;
    private Action onShow;

    public ImpressionRemoteConfigDecorator(IImpression impression, bool conditionsPassed)
    {
        this.impression = impression;
        this.conditionsPassed = conditionsPassed;
    }
    
    public bool available
    {
        // Both conditions must hold. The wrapped impression's availability is read again on each
        // call.
        get { return conditionsPassed && impression.available; }
    }

    public IImpression OnCompleted(Action callback)
    {
        this.onCompleted += callback;
        
        return this;
    }
    
    public IImpression OnFailed(Action callback)
    {
        this.onFailed += callback;
        
        return this;
    }

    public IImpression OnShown(Action callback)
    {
        this.onShown += callback;
        
        return this;
    }

    public IImpression OnShow(Action callback)
    {
        this.onShow += callback;
        
        return this;
    }

    public IImpression Start()
    {
        if (!available)
        {
            onFailed.InvokeSafe();
        }
        else
        {
            // Callbacks registered after Start are not passed on.
            impression.OnCompleted(onCompleted).OnFailed(onFailed).OnShown(onShown).OnShow(onShow).Start();
        }
        
        return this;
    }

    public IImpression Stop()
    {
        // Forwarded even when Start did not start the wrapped impression.
        impression.Stop();
        
        return this;
    }
}
