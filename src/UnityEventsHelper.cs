using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutines and the pause event for code that is not a MonoBehaviour. Both run on a hidden
/// object created on first use and kept across scene loads.
/// </summary>
public static class UnityEventsHelper
{
    private static readonly EventsBehaviour behaviour;

    public static event Action<bool> OnApplicationPaused;

    static UnityEventsHelper()
    {
        behaviour = new GameObject("UnityEventsHelper").AddComponent<EventsBehaviour>();
        UnityEngine.Object.DontDestroyOnLoad(behaviour.gameObject);
    }

    public static Coroutine StartCoroutine(IEnumerator routine)
    {
        return behaviour.StartCoroutine(routine);
    }

    private class EventsBehaviour : MonoBehaviour
    {
        private void OnApplicationPause(bool paused)
        {
            OnApplicationPaused.InvokeSafe(paused);
        }
    }
}
