/*
 * Acts as the face-up waste pile. Cards are opened as they arrive, and only the top card can be
 * dragged off. Its own serialized layout field hides the inherited layout property, so the calls
 * written here reach that HorizontalPileLayout, while the base Add methods use the inherited
 * property. OpenLastCard does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts
{
    public class PileWaste : Pile
    {
        [SerializeField] private HorizontalPileLayout layout;

        public override bool OnBeginDrag(Card card, PointerEventData eventData)
        {
            if (GetCardLast() != card)
                return false;
            PileDrag pileDrag = PileDrag.main;
            pileDrag.SetSourcePile(this);
            pileDrag.transform.position = card.transform.position;
            pileDrag.Add(GetCard());
            return true;
        }

        public override void OnPointerClick(Card card, PointerEventData eventData, System.Action callback)
        {
            // Only an opened top card reacts; otherwise just the callback runs.
            if (cardsCount == 0 || !GetCardLast().opened)
            {
                callback.InvokeSafe();
                return;
            }
            // The first action shifts the remaining fan back toward its Refresh slots, relays it
            // out when the slide ends, and runs the callback at once; the callback itself is
            // passed as the other action.
            gameplayManager.TryAutoPlaceCard(this, () =>
            {
                Shift(false, () =>
                {
                    RefreshLayout();
                });
                callback.InvokeSafe();
            }, callback, false, false);
        }

        public override void Add(Card card)
        {
            card.Open(false);
            base.Add(card);
            layout.Refresh();
        }

        public override void Add(System.Collections.Generic.List<Card> addList)
        {
            addList.ForEach(item => item.Open(false));
            base.Add(addList);
            layout.Refresh();
        }

        public override void RefreshLayout()
        {
            layout.Refresh();
            layout.DisableOverlappedCards();
        }

        public override void OpenLastCard()
        {
        }

        /// <summary>
        /// After the top card leaves, the fan is relaid out and cards beyond the visible depth are
        /// hidden.
        /// </summary>
        public override Card GetCard()
        {
            Card card = base.GetCard();
            RefreshLayout();
            return card;
        }

        public Vector3 WorldTopCardPosition
        {
            get { return layout.TopWorldAnchoredPosition; }
        }

        public void Shift(bool toTheLeft = true, System.Action onComplete = null)
        {
            layout.Shift(toTheLeft, onComplete);
        }
    }
}
