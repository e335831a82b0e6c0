/*
 * Scales by adding m_Delta to the local scale captured on first use. Show grows or shrinks from
 * base plus delta back to base, and hide goes to base plus delta. With delta (-1,-1,-1) on a unit
 * scale, show grows from zero and hide shrinks to zero.
 */
using DG.Tweening;
using UnityEngine;

public class PresenterScale : PresenterTweened
{
    [SerializeField]
    private Vector3 m_Delta;

    private Vector3? m_ScaleLocal;

    protected override Tween GetTweenShow()
    {
        m_ScaleLocal = (m_ScaleLocal != null ? m_ScaleLocal : transform.localScale);
        transform.localScale = m_ScaleLocal.Value;

        return transform.DOScale(m_ScaleLocal.Value + m_Delta, m_TimeShow).From();
    }

    protected override Tween GetTweenHide()
    {
        m_ScaleLocal = (m_ScaleLocal != null ? m_ScaleLocal : transform.localScale);

        return transform.DOScale(m_ScaleLocal.Value + m_Delta, m_TimeHide);
    }
}
