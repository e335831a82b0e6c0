/*
 * Sends the running Android app to the background without closing it, by calling
 * moveTaskToBack(true) on Unity's current activity through JNI.
 */
using UnityEngine;

namespace GaltaNo
{
    public static class AndroidTools
    {
        public static void MinimizeApp()
        {
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call<bool>("moveTaskToBack", true);
        }
    }
}
