using System;
using System.Collections.Generic;

/// <summary>
/// Read side of a Volatile value. Get calls back at once with the current value and again after
/// every change, until the same callback is passed to Unsubscribe.
/// </summary>
public class Actual<T>
{
    private readonly Func<T> getValue;
    private readonly List<Action<T>> callbacks = new List<Action<T>>();

    public Actual(Func<T> getValue)
    {
        this.getValue = getValue;
    }

    public void Get(Action<T> callback)
    {
        callbacks.Add(callback);
        callback(getValue());
    }

    public void Unsubscribe(Action<T> callback)
    {
        callbacks.Remove(callback);
    }

    /// <summary>
    /// Callbacks added or removed while notifying take effect from the next change.
    /// </summary>
    public void Notify(T value)
    {
        foreach (Action<T> callback in callbacks.ToArray())
            callback(value);
    }
}
