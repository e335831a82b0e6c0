/*
 * Plays one interstitial from a queue of candidates, with caller callbacks attached through fluent
 * registration methods. Start removes items from the front of the caller's queue, dropping null or
 * unavailable ones, until it can show one. If the queue runs dry, it reports failure instead. When
 * the shown ad completes or fails, the matching callback fires and then all four are cleared, so
 * callbacks must be registered before Start and each instance serves a single show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

namespace GaltaNo.Ads {
  public class ImpressionInterstitial : IImpression {
    public ImpressionInterstitial(Queue<IInterstitial> items, IDictionary<string,object> analyticsParams) {
      this.analyticsParams = analyticsParams;
      this.items = items;
    }
    private readonly Queue<IInterstitial> items;

    public bool available {
      get {
        if (items == null || items.Count == 0)
          return false;

        // Iterates a ToArray copy, so the check reads a snapshot and leaves the queue untouched.
        foreach (var item in items.ToArray())
        {
          if (item != null && item.isAvailable)
            return true;
        }
        return false;
      }
    }
    // metods: -----------------------------------------------------------------
    public IImpression OnCompleted(Action onCompleted) {
      // Delegates combine, so repeated calls add handlers rather than replace earlier ones.
      this.onCompleted += onCompleted;
      return this;
    }
    public IImpression OnFailed(Action onFailed) {
      this.onFailed += onFailed;
      return this;
    }
    public IImpression OnShown(Action onShown) {
      this.onShown += onShown;
      return this;
    }
    public IImpression OnShow(Action onShow) {
      this.onShow += onShow;
      return this;
    }
    /// <summary>
    /// onShow and onShown are passed by their current value, so handlers added after this call
    /// never reach the ad.
    /// </summary>
    public IImpression Start() {
      while(true) {
        if (items.Count == 0)  {
          onFailed.InvokeSafe();
          Clean();
          return this;
        }
        var item = items.Dequeue();
        if (item == null || !item.isAvailable) continue;
        item.Show(
          onShow,
          onShown,
          onCompleted: () => {
            onCompleted.InvokeSafe();
            Clean();
          },
          onFailed: () => {
            onFailed.InvokeSafe();
            Clean();
          },
          analyticsParams: analyticsParams);
        break;
      }
      return this;
    }
    public IImpression Stop() {
      return this;
    }
    // private: ----------------------------------------------------------------
    private void Clean() {
      onFailed = null;
      onCompleted = null;
      onShow = null;
      onShown = null;
    }
    // fields: -----------------------------------------------------------------
    private readonly IDictionary<string, object> analyticsParams;
    private Action onCompleted;
    private Action onFailed;
    private Action onShown;
    private Action onShow;
  }
}
