/*
 * Hands share requests to a native iOS function linked into the app binary, passing a struct of
 * four strings by reference.
 */
using System;
using System.Runtime.InteropServices;

namespace GaltaNo.Social
{
    public class SharingProviderIOS : ISharingProvider
    {
        [DllImport ("__Internal")]
        static extern void showSocialSharing(ref SocialSharingStruct conf);

        [DllImport ("__Internal")]
        static extern string getTime();

        public static DateTime GetDateTimeNative()
        {
            return DateTime.Now;
        }

        public void Share(string shareText, string url, string subject = "")
        {
            // The url is folded into the text after a newline and the url field is left empty,
            // which matches what the Android provider sends.
            SocialSharingStruct sharing = new SocialSharingStruct(){ text = shareText + "\n" + url, url = String.Empty, subject = subject};
            showSocialSharing (ref sharing);
        }

        public void Share(string imagePath)
        {
            // For an image share only the image path is set; the other fields are given empty
            // strings rather than null.
            SocialSharingStruct sharing = new SocialSharingStruct(){ text = String.Empty, url = String.Empty, image = imagePath, subject = string.Empty};
            showSocialSharing (ref sharing);
        }

        public struct SocialSharingStruct
        {
            public string text;
            public string url;
            public string image;
            public string subject;
        }
    }
}
