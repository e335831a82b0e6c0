/*
 * Only reparents added cards under this object; Refresh leaves their positions as they are.
 */
using Assets.Scripts;
using UnityEngine;

public class LayoutPileDefault : MonoBehaviour, ILayout
{
    public void Add(Card card)
    {
        card.transform.SetParent(transform);
        Refresh();
    }

    public void Refresh()
    {
    }
}
