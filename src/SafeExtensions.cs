using System;

/// <summary>
/// Null-safe shortcuts: invoking a null delegate does nothing, and splitting a null string gives
/// an empty array.
/// </summary>
public static class SafeExtensions
{
    public static void InvokeSafe(this Action action)
    {
        if (action != null)
            action();
    }

    public static void InvokeSafe<T>(this Action<T> action, T arg)
    {
        if (action != null)
            action(arg);
    }

    public static string[] SafeSplit(this string s, char[] separator, StringSplitOptions options)
    {
        return s == null ? new string[0] : s.Split(separator, options);
    }
}
