/*
 * Passes share requests to the provider most recently stored by Setup. Setup must run before
 * either Share overload, because the provider field starts null and each call goes straight to it.
 */
using UnityEngine;

namespace GaltaNo.Social
{
    public static class Sharing
    {
		private static ISharingProvider m_ShareProvider;

        public static void Share(string shareText, string url, string subject = "")
        {
			m_ShareProvider.Share (shareText, url, subject);
        }

        public static void Share(string imagePath)
        {
			m_ShareProvider.Share (imagePath);
        }

        public static void Setup(ISharingProvider sharingProvider)
        {
			m_ShareProvider = sharingProvider;
        }
    }
}
