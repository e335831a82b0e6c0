/*
 * Runs a callback after a delay in a coroutine on the given behaviour, returning the Coroutine so
 * callers can stop it; a null callback is skipped.
 */
using System;
using System.Collections;
using UnityEngine;

public static class MonoBehaviourExtensions
{
	public static Coroutine Wait(this MonoBehaviour monoBehaviour, float delay, Action onComplete)
	{
		return monoBehaviour.StartCoroutine(DelayedAction(delay, onComplete));
	}

	private static IEnumerator DelayedAction(float delay, Action onComplete)
	{
		// Uses scaled time, so the wait pauses while timeScale is zero.
		yield return new WaitForSeconds(delay);

		if(onComplete != null)
			onComplete();
	}
}
