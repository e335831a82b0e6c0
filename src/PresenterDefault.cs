/*
 * Completes show and hide at once by invoking the callback; inProgress is never set true.
 */
using System;

public class PresenterDefault : IPresenter
{
    public bool inProgress { get; private set; }

    public void Show(Action onShown)
    {
        onShown.InvokeSafe();
    }

    public void Hide(Action onHidden)
    {
        onHidden.InvokeSafe();
    }
}
