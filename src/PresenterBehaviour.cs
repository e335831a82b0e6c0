/*
 * Lets presenters be components assigned in the Inspector, such as PresenterParallel's child list.
 */
using System;
using UnityEngine;

public abstract class PresenterBehaviour : MonoBehaviour, IPresenter
{
    public abstract bool inProgress { get; }

    public abstract void Show(Action onShown);
    public abstract void Hide(Action onHidden);
}
