using System;
using System.Collections.Generic;

/// <summary>
/// String signal bus. A signal such as "TIMER?signal=X&amp;time=2" reaches the handlers of the
/// name before '?' and each gets the whole string. Handlers run at once, in the order they were
/// subscribed; a handler may send, subscribe or unsubscribe, which affects the next dispatch only.
/// </summary>
public static class Dispatcher
{
    private static readonly Dictionary<string, List<Action<string>>> handlers = new Dictionary<string, List<Action<string>>>();

    public static void Subscribe(string signal, Action<string> handler)
    {
        List<Action<string>> list;
        if (!handlers.TryGetValue(signal, out list))
        {
            list = new List<Action<string>>();
            handlers.Add(signal, list);
        }

        list.Add(handler);
    }

    /// <summary>
    /// Removes one subscription of the handler, so a handler subscribed twice needs two calls.
    /// </summary>
    public static void Unsubscribe(string signal, Action<string> handler)
    {
        List<Action<string>> list;
        if (handlers.TryGetValue(signal, out list))
            list.Remove(handler);
    }

    public static void SendSignal(string signal)
    {
        int query = signal.IndexOf('?');
        string name = query < 0 ? signal : signal.Substring(0, query);

        List<Action<string>> list;
        if (!handlers.TryGetValue(name, out list))
            return;

        foreach (Action<string> handler in list.ToArray())
            handler(signal);
    }
}
