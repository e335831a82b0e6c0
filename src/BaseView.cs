/*
 * Generic view base: Initialize hands the subclass's GetActual handler to an Actual<T> source
 * through Get, and OnDestroy removes it with Unsubscribe; subclasses render each T they receive.
 */
using UnityEngine;

public abstract class BaseView<T> : BaseView
{
    Actual<T> actualData;

    public void Initialize(Actual<T> actualData = null)
    {
        this.actualData = actualData;

        if (this.actualData != null)
        {
            this.actualData.Get(GetActual);
        }
    }

    void OnDestroy()
    {
        if (actualData != null)
            actualData.Unsubscribe(GetActual);
    }

    protected abstract void GetActual(T data);

    public RectTransform rectTransform => transform as RectTransform;
}
