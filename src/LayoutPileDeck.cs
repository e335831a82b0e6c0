/*
 * Reparents added cards and stacks every active card on one top-centre spot at full scale; Add
 * only marks the layout dirty, so a frame's additions are laid out once in LateUpdate.
 */
using Assets.Scripts;
using UnityEngine;

public class LayoutPileDeck : MonoBehaviour, ILayout
{
    private bool isDirty;

    public void Add(Card card)
    {
        isDirty = true;
        card.transform.SetParent(transform);
    }

    public void Refresh()
    {
        Card[] cards = GetComponentsInChildren<Card>();
        for (int i = 0; i < cards.Length; i++)
        {
            Card card = cards[i];
            (card.transform as RectTransform).PositionTopCenter(Vector3.zero);
            card.transform.localScale = Vector3.one;
        }
        isDirty = false;
    }

    private void LateUpdate()
    {
        if (isDirty == false) return;
        Refresh();
    }
}
