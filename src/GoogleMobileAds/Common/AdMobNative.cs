/*
 * Declares two native-ad client contracts. A loader takes an AdRequest and reports through events
 * either a load failure or a loaded custom template ad. A template client exposes its template id
 * and its text and image assets by key, lists asset names, performs clicks and records
 * impressions.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using GoogleMobileAds.Common;


namespace GoogleMobileAds.Common
{
    using Api;

    public interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        void LoadAd(AdRequest request);

    }

    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        byte[] GetImageByteArray(string key);

        List<string> GetAvailableAssetNames();

        string GetText(string key);

        void PerformClick(string assetName);

        void RecordImpression();        

    }
}
