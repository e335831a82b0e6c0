/*
 * Shows or hides a presenter by playing a tween the subclass builds, adding the inspector delay
 * and easing curve and calling the callback on completion. Show and Hide share one tween field, so
 * each call replaces the previous tween.
 */
using System;
using DG.Tweening;
using UnityEngine;

public abstract class PresenterTweened : PresenterBehaviour
{
      #region Tween
      abstract protected Tween GetTweenShow();
      abstract protected Tween GetTweenHide();

      [SerializeField] AnimationCurve m_CurveShow = AnimationCurve.Linear(0, 0, 1, 1);
      [SerializeField] AnimationCurve m_CurveHide = AnimationCurve.Linear(0, 0, 1, 1);

      [SerializeField] protected float m_DelayShow = 0;
      /// <summary>
      /// Only the delays are applied here; subclasses read the times when building their tweens.
      /// </summary>
      [SerializeField] protected float m_TimeShow = 0.5f;
      [SerializeField] protected float m_DelayHide = 0;
      [SerializeField] protected float m_TimeHide = 0.2f;

      public override bool inProgress
      {
            // False before any tween has started and after the last one ends or is killed.
            get { return m_Tween != null && m_Tween.IsPlaying(); }
      }

      Tween m_Tween;
      #endregion

      /// <summary>
      /// A running show or hide is killed first, and its callback is dropped.
      /// </summary>
      public override void Show(Action onShown)
      {
            m_Tween.Kill();
            m_Tween = GetTweenShow().SetDelay(m_DelayShow).SetEase(m_CurveShow).OnComplete(() => onShown.InvokeSafe());
      }

      public override void Hide(Action onHidden)
      {
            m_Tween.Kill();
            m_Tween = GetTweenHide().SetDelay(m_DelayHide).SetEase(m_CurveHide).OnComplete(() => onHidden.InvokeSafe());
      }
}
