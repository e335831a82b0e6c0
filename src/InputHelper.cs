/*
 * Turns the EventSystem off while any lock key is held and back on once the set is empty; the
 * EventSystem is found once, on first use of the class.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public static class InputHelper
{
    private static readonly EventSystem eventSystem;
    private static readonly HashSet<int> lockKeys;

    static InputHelper()
    {
        lockKeys = new HashSet<int>();
        eventSystem = Object.FindObjectOfType<EventSystem>();
    }

    /// <summary>
    /// Duplicate keys collapse, and a call without a key changes nothing in the set: Lock(1),
    /// Lock(2), Unlock(1) stays locked until Unlock(2).
    /// </summary>
    public static void LockInput(int? lockKey = null)
    {
        if (lockKey != null && lockKeys.Contains(lockKey.Value) == false) lockKeys.Add(lockKey.Value);
        if (lockKeys.Count > 0)
            eventSystem.enabled = false;
    }

    public static void UnlockInput(int? lockKey = null)
    {
        if (lockKey != null && lockKeys.Contains(lockKey.Value)) lockKeys.Remove(lockKey.Value);
        if (lockKeys.Count == 0)
            eventSystem.enabled = true;
    }
}
