/*
 * Works out two identifiers in the static constructor, which runs on first access to the class.
 * The user id is the Android secure settings "android_id", or the stored or newly generated GUID
 * when that is empty. The install id is a GUID kept in DataStorage. Both are written back and
 * saved on every class load, so later runs see the same values.
 */
using System;
using UnityEngine;
using GaltaNo.GameServices;

namespace GaltaNo
{
    public static class UserIdentifiers
    {
        private const string KEY_USER_ID = "GaltaNo.UserIdentifiers.userId";
        private const string INSTALL_ID = "GaltaNo.UserIdentifiers.INSTALL_ID";

        static UserIdentifiers()
        {
            AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = up.GetStatic<AndroidJavaObject>("currentActivity");

            var contentResolver = activity.Call<AndroidJavaObject>("getContentResolver");
            var settingsSecure = new AndroidJavaClass("android.provider.Settings$Secure");
            userId = settingsSecure.CallStatic<string>("getString", contentResolver, "android_id");

            if (String.IsNullOrEmpty(userId))
            {
                userId = DataStorage.GetString(KEY_USER_ID, Guid.NewGuid().ToString());
            }

            // This write happens whichever way the id was obtained, so a later run whose
            // android_id comes back empty still finds this value under the key.
            DataStorage.SetString(KEY_USER_ID, userId);
            DataStorage.Save();

            installId = DataStorage.GetString(INSTALL_ID, Guid.NewGuid().ToString());
            DataStorage.SetString(INSTALL_ID, installId);
            DataStorage.Save();
        }

        public static string userId { get; private set; }

        public static string installId { get; private set; }
    }
}
