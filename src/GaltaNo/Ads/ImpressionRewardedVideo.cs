/*
 * Runs a single rewarded video impression over a queue of candidate videos. Registration methods
 * collect callbacks and return the same object for chaining. Start then consumes queue entries,
 * skipping null or unavailable videos, and shows the first usable one. The wrapped completion and
 * failure handlers invoke the caller's callbacks before clearing every stored callback, and an
 * exhausted queue goes straight to failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

namespace GaltaNo.Ads {
  public class ImpressionRewardedVideo : IImpression {
    public ImpressionRewardedVideo(Queue<IRewardedVideo> items, IDictionary<string,object> analyticsParams) {
      this.analyticsParams = analyticsParams;
      this.items = items;
    }
    private readonly Queue<IRewardedVideo> items;

    public bool available {
      get {
        if (items == null || items.Count == 0)
          return false;

        // Unlike Start, this loop only reads the queue, and any single available entry makes the
        // impression available.
        foreach (var item in items)
        {
          if (item != null && item.isAvailable)
            return true;
        }
        return false;
      }
    }
    // metods: -----------------------------------------------------------------
    public IImpression OnCompleted(Action callback) {
      onCompleted += callback;
      return this;
    }
    public IImpression OnFailed(Action callback) {
      onFailed += callback;
      return this;
    }
    public IImpression OnShown(Action callback) {
      onShown += callback;
      return this;
    }
    public IImpression OnShow(Action callback) {
      onShow += callback;
      return this;
    }
    public IImpression Start() {
      while(true) {
        if (items.Count == 0)  {
          onFailed.InvokeSafe();
          Clean();
          return this;
        }
        // Entries taken here are gone from the caller's queue even when skipped, so a later Start
        // sees only what remains; for example, a queue [null, V1, V2] leaves [V2] after V1 is
        // shown.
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
