/*
 * Fades a CanvasGroup using the show and hide durations from PresenterTweened. Show forces alpha
 * to 0 before fading to 1, so it always starts fully transparent; hide fades to 0.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class PresenterFadeCanvasGroup : PresenterTweened
{
    private CanvasGroup m_CanvasGroup;

    protected override Tween GetTweenShow()
    {
        m_CanvasGroup = m_CanvasGroup ?? GetComponent<CanvasGroup>();
        m_CanvasGroup.alpha = 0;

        return m_CanvasGroup.DOFade(1, m_TimeShow);
    }

    protected override Tween GetTweenHide()
    {
        m_CanvasGroup = m_CanvasGroup ?? GetComponent<CanvasGroup>();

        return m_CanvasGroup.DOFade(0, m_TimeHide);
    }
}
