using System;
using UnityEngine;
using DG.Tweening;
using Assets.Scripts;

public class HorizontalPileLayout : MonoBehaviour, ILayout
{
    private const float CARD_SHIFT_TIME = 0.15f;

    public enum LayoutType
    {
        DrawOne = 0,
        DrawThree,
    }

    private LayoutType layoutType;

    [SerializeField] private float cardsSpace = 40f;

    private Tweener shiftTween;

    public void Refresh()
    {
        layoutType = GameplayManager.cardsToDraw == 3 ? LayoutType.DrawThree : LayoutType.DrawOne;
        int maxCards = layoutType == LayoutType.DrawOne ? 1 : 3;
        float space = layoutType == LayoutType.DrawOne ? 0 : cardsSpace;

        // Children are walked from the last sibling down, so index 0 is the topmost card and the
        // top card sits at the right anchor.
        for (int i = transform.childCount - 1; i >= 0; --i)
        {
            int index = transform.childCount - 1 - i;
            var rt = (RectTransform)transform.GetChild(i);
            rt.anchorMin = Vector2.one;
            rt.anchorMax = Vector2.one;
            rt.sizeDelta = Vector2.zero;
            int indexToUse = index;
            // Cards beyond the visible fan are stacked under the last fan slot; with draw three
            // and 40 spacing, the fourth card and deeper sit at -80.
            if (indexToUse >= maxCards)
                indexToUse = maxCards - 1;
            rt.anchoredPosition = new Vector2(-space * indexToUse, 0);
        }
    }

    public Vector3 TopWorldAnchoredPosition
    {
        get { return transform.TransformPoint(Vector3.zero); }
    }

    /// <summary>
    /// One extra card beyond the fan stays active (2 for draw one, 4 for draw three) so a card is
    /// visible underneath when the top one is dragged off.
    /// </summary>
    public void DisableOverlappedCards()
    {
        int maxCards = layoutType == LayoutType.DrawOne ? 2 : 4;
        for (int i = transform.childCount - 1; i >= 0; --i)
        {
            int index = transform.childCount - 1 - i;
            var rt = (RectTransform)transform.GetChild(i);
            bool setActive = index < maxCards;
            // SetActive is only called on a change to avoid needless enable and disable callbacks.
            if (rt.gameObject.activeSelf != setActive)
                rt.gameObject.SetActive(setActive);
        }
    }

    public void Add(Card card)
    {
        Refresh();
    }

    /// <summary>
    /// Slides the fanned cards one slot left to make room for a card about to land on top, or one
    /// slot right, back to the Refresh slots, after the top card has left. Cards past the fan stay
    /// on the last slot. onComplete runs once when the slide ends, also when nothing moves.
    /// </summary>
    public void Shift(bool toTheLeft, Action onComplete)
    {
        // A slide still running is finished first, so the new one starts from its end positions.
        shiftTween.Complete(true);

        int maxCards = layoutType == LayoutType.DrawOne ? 1 : 3;
        float space = layoutType == LayoutType.DrawOne ? 0 : cardsSpace;
        int count = transform.childCount;
        var cards = new RectTransform[count];
        var from = new float[count];
        var to = new float[count];
        // Index 0 is the topmost card, as in Refresh.
        for (int index = 0; index < count; ++index)
        {
            cards[index] = (RectTransform)transform.GetChild(count - 1 - index);
            from[index] = cards[index].anchoredPosition.x;
            to[index] = -space * Mathf.Min(index + (toTheLeft ? 1 : 0), maxCards - 1);
        }

        float progress = 0;
        shiftTween = DOTween.To(() => progress, value =>
        {
            progress = value;
            for (int index = 0; index < count; ++index)
            {
                // A card taken off the waste meanwhile is left alone.
                if (cards[index].parent == transform)
                    cards[index].anchoredPosition = new Vector2(from[index] + (to[index] - from[index]) * value, 0);
            }
        }, 1f, CARD_SHIFT_TIME).OnComplete(() =>
        {
            shiftTween = null;
            onComplete.InvokeSafe();
        });
    }
}
