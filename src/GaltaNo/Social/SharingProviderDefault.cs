/*
 * Provides sharing without any native call. Text sharing does nothing. Image sharing only loads
 * the source, through WWW when the path contains "://" and from disk otherwise.
 */
using UnityEngine;
using System;
using System.IO;

namespace GaltaNo.Social
{
    public class SharingProviderDefault : ISharingProvider
    {
        public void Share(string shareText, string url, string subject = "")
        {
        }

        #pragma warning disable 219
        public void Share(string imagePath)
        {
            string textureBase64;

            if (imagePath.Contains("://")) //url
            {
                var wwwLoadTexture = new WWW(imagePath);
                textureBase64 = wwwLoadTexture.text;
                return;
            }

            textureBase64 = File.ReadAllText(imagePath);
        }
    }
}
