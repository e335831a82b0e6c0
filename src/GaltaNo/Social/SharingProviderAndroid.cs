/*
 * Shares on Android in two ways. Text and link go to a share object held in a field of the Unity
 * activity. An image is sent through a standard ACTION_SEND intent wrapped in a system chooser.
 */
using UnityEngine;

namespace GaltaNo.Social
{
    public class SharingProviderAndroid : ISharingProvider
    {
        public void Share(string shareText, string url, string subject = "")
        {
            // The activity must expose a Java field named share that has a shareContent method;
            // the subject is passed first, then the text and url joined by a newline.
            AndroidJavaObject shareObj = CustomAndroidActivity.activityObj.Get<AndroidJavaObject>("share");
            shareObj.Call("shareContent", subject, shareText + "\n" + url);
        }

        public void Share(string imagePath)
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + imagePath);
            intentObject.Call<AndroidJavaObject>("setType", "image/png");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

            // Wrapping the intent in a chooser lets the user pick the receiving app; the chooser
            // title is fixed.
            AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share via");
            currentActivity.Call("startActivity", jChooser);
        }
    }
}
