/*
 * Works as a temporary pile for cards being dragged. A source pile's OnBeginDrag moves cards into
 * PileDrag.main and records itself as sourcePile, OnDrag moves this object by the pointer delta,
 * and OnEndDrag hit-tests for a target pile and offers it a Merge. When there is no target, or the
 * target refuses, the cards go back to the source. main is set in Start, so it is null before
 * then.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class PileDrag : Pile
    {
        public static PileDrag main { get; private set; }
        public Pile sourcePile { get; private set; }

        [SerializeField] private GraphicRaycaster graphicRaycaster;

        public override void OnDrag(PointerEventData eventData)
        {
            transform.position += new Vector3(eventData.delta.x, eventData.delta.y, 0);
        }

        /// <summary>
        /// Probes three points of the first card's input rect, its centre, then its bottom edge,
        /// then its top edge, stopping at the first that hits a pile other than the source.
        /// eventData.position is overwritten with each probe point. The drag pile must hold a card,
        /// or GetCardFirst returns null.
        /// </summary>
        public override void OnEndDrag(PointerEventData eventData)
        {
            RectTransform rt = (GetCardFirst().GetComponentInChildren<CardInputHandler>().transform as RectTransform);
            Vector3 worldCenter = rt.TransformPoint(rt.rect.center);
            eventData.position = worldCenter;
                
            Pile pile = TryToGetPile(eventData);

            if (pile == null)
            {
                Vector3 worldBottomEdge = rt.TransformPoint(rt.rect.center + new Vector2(0f, -rt.rect.height * 0.5f));
                eventData.position = worldBottomEdge;
                pile = TryToGetPile(eventData);
            }

            if (pile == null)
            {
                Vector3 worldTopEdge = rt.TransformPoint(rt.rect.center + new Vector2(0f, rt.rect.height * 0.5f));
                eventData.position = worldTopEdge;
                pile = TryToGetPile(eventData);
            }

            if (pile == null)
            {
                PutBack();
            }
            else if (pile.Merge(this))
            {
                // After a merge, the source opens its new top card; suit and waste piles override
                // this to do nothing.
                sourcePile.OpenLastCard();
            }
            else
            {
                PutBack();
            }
        }

        /// <summary>
        /// Source Add copies the references into its own list and reparents the cards, so this list
        /// must be cleared afterwards or the cards would sit in both.
        /// </summary>
        public void PutBack()
        {
            Sounds.Play(EnumSound.CardDropped);
            sourcePile.Add(cards);
            cards.Clear();
        }

        public void SetSourcePile(Pile pile)
        {
            sourcePile = pile;
        }

        public Pile GetSourcePile()
        {
            return sourcePile;
        }

        private void Start()
        {
            main = this;
        }

        /// <summary>
        /// Returns the first raycast hit with a Pile among its parents that is not the source pile,
        /// or null.
        /// </summary>
        private Pile TryToGetPile(PointerEventData eventData)
        {
            List<RaycastResult> results = new List<RaycastResult>();
            graphicRaycaster.Raycast( eventData, results );
            for ( int i = 0; i < results.Count; i++ )
            {
                RaycastResult result = results[i];
                Pile pile = result.gameObject.GetComponentInParent<Pile>();
                if (pile == null || pile == sourcePile) continue;
                return pile;
            }
            return null;
        }
    }
}
