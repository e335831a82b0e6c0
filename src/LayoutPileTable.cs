/*
 * Cascades a column: each card sits offsetOpened or offsetClosed below the one before it,
 * depending on whether that card is opened, and Add defers the work to LateUpdate.
 */
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

public class LayoutPileTable : MonoBehaviour, ILayout
{
    [SerializeField] private int offsetClosed;
    [SerializeField] private int offsetOpened;

    private bool isDirty;

    public void Add(Card card)
    {
        isDirty = true;
        card.transform.SetParent(transform);
    }

    public void Refresh()
    {
        // Inactive cards are included and switched on, so the whole column shows.
        Card[] cards = GetComponentsInChildren<Card>(true);
        int height = 0;
        for (int i = 0; i < cards.Length; i++)
        {
            Card card = cards[i];
            card.gameObject.SetActive(true);
            (card.transform as RectTransform).PositionTopCenter(
                new Vector3(0, height, 0));
            // Closed, closed, then opened cards sit at 0, offsetClosed and 2 × offsetClosed.
            height += card.opened ? offsetOpened : offsetClosed;
        }
        isDirty = false;
    }

    private void LateUpdate()
    {
        if(isDirty == false) return;
        Refresh();
    }
}
