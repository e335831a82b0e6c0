/*
 * Fetches the running Unity Android activity once, on first use of this class, and exposes it as
 * one shared Java object.
 */
using UnityEngine;

public static class CustomAndroidActivity
{
    public static readonly AndroidJavaObject activityObj;

    static CustomAndroidActivity()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activityObj = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    }
}
