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
}
