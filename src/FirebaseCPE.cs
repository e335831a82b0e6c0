/*
 * Asks a remote endpoint once whether CPE sending is allowed for this install, and caches the
 * yes/no answer. CanSend returns the cached flag when one exists. Otherwise it starts the request
 * and returns false, so callers must ask again after the request completes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using GaltaNo;

public class FirebaseCPE : MonoSingleton<FirebaseCPE>
{
	private const string URL = "https://functions.example/CPE";
	private const string IS_CPE_AVAILABLE = "FirebaseCPE.IS_CPE_AVAILABLE";

	private bool canSend;
	private Coroutine request;

	public bool CanSend()
	{
		// While a request is pending, every call returns false.
		if(request != null)
			return false;

		canSend = false;

		if(DataStorage.HasKey(IS_CPE_AVAILABLE)) {
			canSend = DataStorage.GetInt(IS_CPE_AVAILABLE, 0) == 1;
		} else {
			request = StartCoroutine(SendRequest(UserIdentifiers.installId, UserIdentifiers.userId));
		}

		return canSend;
	}

	IEnumerator SendRequest(string installId, string userId)
	{
		WWWForm form = new WWWForm();

		form.AddField("installId", installId);
		form.AddField("userId", userId);

		using WWW www = new WWW(URL, form);

		yield return www;

		if (!string.IsNullOrEmpty(www.error)) {
			Debug.LogError(www.error);
		} else {
			// The endpoint approves by echoing the install id back, and any other body caches 0.
			// On error nothing is stored, so the next CanSend retries.
			canSend = www.text == installId;

			DataStorage.SetInt(IS_CPE_AVAILABLE, canSend ? 1 : 0);
			DataStorage.Save();
		}

		request = null;
	}
}
