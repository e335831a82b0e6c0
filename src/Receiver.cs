/*
 * Carries native callbacks into C#. The facade's static constructor creates a persistent object
 * named AndroidReceiver, whose share callback raises the facade's static event again. IOSReceiver
 * reports success only when the result string is "1".
 */
using System;
using UnityEngine;

public static class ReceiverFacade
{
	public static event Action shareCallback;

	static ReceiverFacade()
	{
		AndroidReceiver androidReceiver = new GameObject("AndroidReceiver", typeof(AndroidReceiver)).GetComponent<AndroidReceiver>();
		GameObject.DontDestroyOnLoad(androidReceiver.gameObject);
		androidReceiver.shareCallback += () =>
		{
			if (shareCallback != null) shareCallback();
		};

	}
}

public class AndroidReceiver : MonoBehaviour
{
	public Action shareCallback;

	public void CallbackHandler(string callbackCode)
	{
		// Only the code share is handled; any other string is logged as an error.
		switch(callbackCode)
		{
			case "share":
				shareCallback.InvokeSafe();
				break;
			default:
				Debug.LogError("Unknown callbackCode");
				break;
		}
	}
}

public class IOSReceiver : MonoBehaviour {

	public Action shareCallback;

	public void ShareResultHandler (string shareResult)
	{
		Debug.LogError("share completed: " + shareResult);
		if (shareResult == "1")
		{
			shareCallback.InvokeSafe();
		}
	}
}
