/*
 * Shows one banner ad from a list of candidates and keeps a banner on screen by retrying. The
 * constructor subscribes the retry handler to every candidate's loaded event. While the impression
 * is marked shown, a load or a show failure runs Start again, which hides all candidates and shows
 * the first available one under the ad unit key. Stop clears the shown flag, hides the current
 * banner and drops the subscriptions, and completion clears the callbacks and subscriptions as
 * well.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ImpressionBanner : GaltaNo.Ads.IImpression {
  // MEMBERS: ----------------------------------------------------------------

  private readonly string adUnitKey;
  private readonly IList<GaltaNo.Ads.IBanner> items;
  private readonly IDictionary<string, object> analyticsParams;

  private Action onCompleted;
  private Action onFailed;
  private Action onShown;
  private Action onShow;

  public ImpressionBanner(string adUnitKey,
                          IList<GaltaNo.Ads.IBanner> items,
                          IDictionary<string, object> analyticsParams)
  {
    this.adUnitKey = adUnitKey;
    this.analyticsParams = analyticsParams;
    this.items = items;

    foreach (var item in items)
      item.SubscribeOnLoaded(UpdateBanners);
  }

  // properties: -------------------------------------------------------------
  public bool available {
    get {
      if (items == null || items.Count == 0)
        return false;

      foreach (var item in items)
      {
        if (item != null && item.isAvailable)
          return true;
      }

      return false;
    }
  }
  // GaltaNo.Ads.IImpression: -------------------------------------------------
  // public methods: ---------------------------------------------------------
  public GaltaNo.Ads.IImpression OnCompleted(Action callback)
  {
    onCompleted += callback;
    return this;
  }
  public GaltaNo.Ads.IImpression OnFailed(Action callback)
  {
    onFailed += callback;
    return this;
  }
  public GaltaNo.Ads.IImpression OnShown(Action callback)
  {
    onShown += callback;
    return this;
  }
  public GaltaNo.Ads.IImpression OnShow(Action callback)
  {
    onShow += callback;
    return this;
  }
  public GaltaNo.Ads.IImpression Start()
  {
    if (items.Count == 0)
    {
      onFailed.InvokeSafe();
      Clean();
      return this;
    }
    Debug.Log("ImpressionBanner.Start");
    // Set before the search so that, when no candidate is available yet, a later loaded event
    // still re-enters Start.
    shown = true;
    // Hiding every candidate first keeps only one banner visible when Start re-runs; for example,
    // with [A unavailable, B available] both are hidden, then B is shown and stored as current.
    foreach (var item in items) item.Hide();
    foreach (var item in items)
    {
        if (item == null || !item.isAvailable)
            continue;
        current = item;
        // A show failure routes to UpdateBanners rather than to onFailed, so the caller hears of
        // failure only through the empty-list case above.
        current.Show(
          adUnitKey,
          onShow: onShow,
          onShown: onShown,
          onCompleted: () =>
          {
            onCompleted.InvokeSafe();
            Clean();
          },
          onFailed: UpdateBanners,
          analyticsParams: analyticsParams
        );
        return this;
    }
    return this;
  }

  public GaltaNo.Ads.IImpression Stop()
  {
    Debug.Log("ImpressionBanner.Stop");
    shown = false;
    if (current != null)
      current.Hide();
    else
      Debug.LogError("ImpressionBanner.Stop: no banner");

    foreach (var item in items)
      item.UnsubscribeOnLoaded(UpdateBanners);

    return this;
  }

  // private: ----------------------------------------------------------------
  private void UpdateBanners()
  {
    // Retries only while the impression is marked shown, so loads and failures after Stop are
    // ignored.
    if (shown)
      Start();
  }

  private void Clean()
  {
    onFailed = null;
    onCompleted = null;
    onShow = null;
    onShown = null;

    foreach (var item in items)
      item.UnsubscribeOnLoaded(UpdateBanners);
  }
  private GaltaNo.Ads.IBanner current;
  private bool shown;
}
