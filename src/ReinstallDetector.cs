/*
 * Asks a server whether it returns the current install id for this user and caches the yes or no
 * in DataStorage. Until an answer is stored, IsOk starts at most one background request and
 * returns false. Later calls read the stored answer.
 */
using System;
using System.Collections;
using GaltaNo;
using UnityEngine;

/// <summary>
/// Allow save progress after play market restore or after reinstall (by google backup).
/// </summary>
public static class ReinstallDetector
{
    private const string RESULT = "FirebaseCPE.IS_CPE_AVAILABLE";

    public static Func<string> getUserId;
    public static Func<string> getInstallId;

    private static string url;

    private static bool isNotReinstall;
    private static FirebaseRequest request;

    public static void SetUrl(string newUrl)
    {
        url = newUrl;
    }

    public static bool IsOk()
    {
        if(string.IsNullOrEmpty(url))
        {
            Debug.LogError("Url is empty");
            return false;
        }

        // While a request is running, callers get false rather than starting a second request.
        if(request != null)
        {
            return false;
        }

        isNotReinstall = false;

        if(DataStorage.HasKey(RESULT))
        {
            isNotReinstall = DataStorage.GetInt(RESULT, 0) == 1;
        }
        else
        {
            // Returns false for now; the answer is available only to a later call, after the
            // request has stored it.
            request = new GameObject("FirebaseRequest").AddComponent<FirebaseRequest>();
        }

        return isNotReinstall;
    }
    
    private class FirebaseRequest : MonoBehaviour
    {
        IEnumerator Start()
        {
            WWWForm form = new WWWForm();
            // getInstallId and getUserId must be assigned before the first IsOk call, because they
            // are invoked here without a null check.
            form.AddField("installId", getInstallId());
            form.AddField("userId", getUserId());

            WWW www = new WWW(url, form);

            yield return www;

            // On a network error nothing is stored, so a later IsOk starts a new request.
            if(!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
            }
            else
            {
                isNotReinstall = www.text == UserIdentifiers.installId;
                DataStorage.SetInt(RESULT, isNotReinstall ? 1 : 0);
                DataStorage.Save();
            }

            request = null;
            Destroy(gameObject);
        }

        private void Awake()
        {
            // Kept across scene loads so the request and its cleanup finish even if the scene
            // changes.
            DontDestroyOnLoad(gameObject);
        }
    }
}
