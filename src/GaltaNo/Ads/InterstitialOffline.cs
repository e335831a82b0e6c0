/*
 * Acts as an offline interstitial: a Unity object that shows a randomly picked built-in animated
 * banner in place of a network ad. Show activates the object, plays the banner's animation, and
 * logs a show event and a counter increment. The banner button logs a click and opens the banner's
 * url, and the close button runs the stored completion callback and hides the object. Button
 * listeners are wired once in Awake, and the analytics parameters from Show are reused by the
 * later click event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using GaltaNo.Analytics;

namespace GaltaNo.Ads {
  internal class InterstitialOffline : MonoBehaviour, IInterstitial {
    // const: ------------------------------------------------------------------
    private const string ADS_PROVIDER = "Offline";
    
    // IInterstitial: ----------------------------------------------------------
    public bool isAvailable {
      get {
        return true;
      }
    }

    public void Show(Action onShow, Action onShown, Action onCompleted, Action onFailed, IDictionary<string, object> analyticsParams = null) {
      onShow.InvokeSafe();

      m_OnSuccessed = onCompleted;

      // A null argument becomes an empty dictionary so the copies made for the events below always
      // have a source.
      if (analyticsParams == null)
          analyticsParams = new Dictionary<string, object>();
      m_AnalyticsParams = analyticsParams;

      gameObject.SetActive(true);

      // Random.Range with int arguments excludes the upper bound, giving an index from 0 to Length
      // - 1.
      m_ActiveBanner = m_Banners[UnityEngine.Random.Range(0, m_Banners.Length)];

      m_AnimatedImage.Play(m_ActiveBanner.animationSet);
      // The collection initializer adds both keys with Add, so the caller's params must not
      // already hold gameID or adsProvider or the call throws; copying keeps these keys out of the
      // caller's dictionary.
      var analyticParams = new Dictionary<string, object>(m_AnalyticsParams) {
          { "gameID", ProfileStorage.gameId},
          { "adsProvider", ADS_PROVIDER}
      };
      Analytics.Analytics.SendEvent("AdsShowInt", analyticParams, EnumPriority.High);
      ProfileStorage.adsShows++;
    }

    private void HandleClickBanner() {
        var analyticParams = new Dictionary<string, object>(m_AnalyticsParams) {
            { "gameID", ProfileStorage.gameId},
            { "adsProvider", ADS_PROVIDER}
        };
        Analytics.Analytics.SendEvent("AdsClickInt", analyticParams, EnumPriority.High);
        ProfileStorage.adsClicks++;
        Application.OpenURL(m_ActiveBanner.url);
    }

    /// <summary>
    /// Runs the completion callback stored by the latest Show, then hides the object until the next
    /// Show.
    /// </summary>
    private void HandleClickClose() {
        if (m_OnSuccessed != null)
            m_OnSuccessed();

        gameObject.SetActive(false);
    }

    // unity: ------------------------------------------------------------------
    private void Awake() {
      m_Banner.onClick.AddListener(HandleClickBanner);
      m_ButtonClose.onClick.AddListener(HandleClickClose);
    }
    // fields: -----------------------------------------------------------------
    [SerializeField]
    private Banner[] m_Banners;
    [SerializeField]
    private AnimatedImage m_AnimatedImage;
    [SerializeField]
    private Button m_Banner;
    [SerializeField]
    private Button m_ButtonClose;
    [SerializeField]
    private Image image;
    private Banner m_ActiveBanner;

    IDictionary <string, object> m_AnalyticsParams;
    private Action m_OnSuccessed;

    // Types: ------------------------------------------------------------------
    [Serializable]
    private class Banner {
      public AnimationSet animationSet { get { return m_AnimationSet; }}
      public string url { get { return m_UrlAndroid; }}

      [SerializeField]
      private AnimationSet m_AnimationSet;
      [SerializeField]
      private string m_UrlIOs;
      [SerializeField]
      private string m_UrlAndroid; 
      [SerializeField]
      private string m_Url = @"http://www.studio.example";
    }
  }
}
