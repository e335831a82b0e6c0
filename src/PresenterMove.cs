/*
 * Slides the object by m_Delta relative to the local position captured on its first show or hide.
 */
using DG.Tweening;
using UnityEngine;

public class PresenterMove : PresenterTweened
{
    [SerializeField]
    private Vector3 m_Delta;

    private Vector3? m_PositionLocal;

    protected override Tween GetTweenShow()
    {
        m_PositionLocal = (m_PositionLocal != null ? m_PositionLocal : transform.localPosition);
        transform.localPosition = m_PositionLocal.Value;

        // Because of From, show starts at rest plus delta and ends at rest. For a delta of (0,
        // -100, 0) the object rises 100 units into place, and hide lowers it 100 units.
        return transform.DOLocalMove(m_PositionLocal.Value + m_Delta, m_TimeShow).From();
    }

    protected override Tween GetTweenHide()
    {
        m_PositionLocal = (m_PositionLocal != null ? m_PositionLocal : transform.localPosition);

        return transform.DOLocalMove(m_PositionLocal.Value + m_Delta, m_TimeHide);
    }
}
