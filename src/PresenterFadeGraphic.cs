/*
 * Fades a Graphic between transparent and the colour it had when it was first shown or hidden.
 * That colour is cached once, so a later show returns to it even after a hide left alpha at 0.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Graphic))]
public class PresenterFadeGraphic : PresenterTweened
{
    private Graphic m_Graphic;
    private Color? m_ColorDefault;

    protected override Tween GetTweenShow()
    {
        m_Graphic = m_Graphic ?? GetComponent<Graphic>();
        m_ColorDefault = m_ColorDefault ?? m_Graphic.color;

        // Example: with an original alpha of 0.8, show goes from 0 to 0.8 and hide goes to 0, and
        // the next show again ends at 0.8.
        m_Graphic.color = new Color(m_ColorDefault.Value.r, m_ColorDefault.Value.g, m_ColorDefault.Value.b, 0);

        return m_Graphic.DOFade(m_ColorDefault.Value.a, m_TimeShow);
    }

    protected override Tween GetTweenHide()
    {
        m_Graphic = m_Graphic ?? GetComponent<Graphic>();
        m_ColorDefault = m_ColorDefault ?? m_Graphic.color;
        
        return m_Graphic.DOFade(0, m_TimeHide);
    }
}
