/*
 * Holds an ordered list of cards whose last element is the top card, and keeps each card's pile
 * link and layout placement in step as cards are added. Subclasses override the drag, click and
 * merge hooks, which here refuse or just run the callback, and the protected Refresh hook, which
 * runs after both Add methods, GetCard and Remove. The GameplayManager and the layout are looked
 * up on first use and cached. None of the removal methods clear a card's pile link or move it in
 * the hierarchy.
 */
using System.Collections.Generic;
using System.Linq;
using GaltaNo;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts
{
    public class Pile : MonoBehaviour
    {
        /// <summary>
        /// Shared by every pile: the first lookup that finds a GameplayManager is cached, and while
        /// none is found each access searches again.
        /// </summary>
        protected static GameplayManager gameplayManager
        {
            get { return mGameplayManager ?? (mGameplayManager = FindObjectOfType<GameplayManager>()); }
        }

        protected static GameplayManager mGameplayManager;
        /// <summary>
        /// The first ILayout on this object is cached in mlayout, or a LayoutPileDefault is added
        /// and cached when there is none, so the lookup and the AddComponent happen once.
        /// </summary>
        protected ILayout layout
        {
            get
            {
                return mlayout =
                    mlayout ?? GetComponent<ILayout>() ?? gameObject.AddComponent<LayoutPileDefault>();
            }
        }

        protected ILayout mlayout;
        protected List<Card> cards = new List<Card>();

        public int cardsCount { get { return cards.Count; } }

        public virtual bool OnBeginDrag(Card card, PointerEventData eventData) { return false; }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnPointerClick(Card card, PointerEventData eventData, System.Action callback) { callback.InvokeSafe(); }
        public virtual bool Merge(PileDrag pileDrag) { return false; }

        /// <summary>
        /// The card is activated, listed, linked and handed to the layout before Refresh, so the
        /// subclass hook already sees it in place; it may arrive inactive, since several layouts
        /// and piles hide covered cards.
        /// </summary>
        public virtual void Add(Card card)
        {
            card.gameObject.SetActive(true);
            cards.Add(card);
            card.SetPile(this);
            layout.Add(card);
            layout.Refresh();
            Refresh();
        }

        /// <summary>
        /// Unlike the single Add, this leaves each card's active state alone and refreshes the
        /// layout and the hook once for the whole list.
        /// </summary>
        public virtual void Add(List<Card> addList)
        {
            foreach (Card card in addList)
            {
                cards.Add(card);
                layout.Add(card);
                card.SetPile(this);
            }
            layout.Refresh();
            Refresh();
        }

        public virtual Card GetCard()
        {
            if(cards.Count == 0)
                return null;
            Card card = cards[cards.Count - 1];
            cards.RemoveAt(cards.Count - 1);
            Refresh();
            return card;
        }

        public virtual void OpenLastCard()
        {
            Card card = GetCardLast();
            if (card == null || card.opened) return;
            CardAnimationHelper.AnimateCardOpen(card, () =>
            {
                gameplayManager.CheckWin();
            });
            Refresh();
        }

        public virtual void RefreshLayout()
        {
            layout.Refresh();
        }

        /// <summary>
        /// Takes list index 0, the end opposite GetCard and GetCardLast, and calls no Refresh; on
        /// an empty pile cards[0] throws.
        /// </summary>
        public Card GetTopCard()
        {
            Card card = cards[0];
            cards.RemoveAt(0);
            return card;
        }

        public void RemoveAll()
        {
            while (cards.Count > 0)
            {
                cards.RemoveAt(cards.Count - 1);
            }
        }

        public void Remove(Card card)
        {
            cards.Remove(card);
            Refresh();
        }

        /// <summary>
        /// Cuts out the given card and every card after it, in order: with A, B, C, D and card B it
        /// returns B, C, D and leaves A. The card must be in the pile, and no Refresh runs.
        /// </summary>
        public List<Card> RemoveToEnd(Card card)
        {
            List<Card> highlightedCards = new List<Card>();
            int count = cards.Count - 1;
            int startIndex = cards.IndexOf(card);
            for (int i = startIndex; i <= count; i++) //Go to last card in PileTable
            {
                highlightedCards.Add(cards[i]); //Add every card to highlighted and remove it from source
            }
            foreach (Card highlightedCard in highlightedCards)
            {
                cards.Remove(highlightedCard);
            }
            return highlightedCards;
        }

        public int Count()
        {
            return cards.Count;
        }

        public Card GetCardFirst()
        {
            return cards.Count == 0 ? null : cards[0];
        }

        public Card GetCardLast()
        {
            return cards.Count == 0 ? null : cards[cards.Count - 1];
        }

        /// <summary>
        /// Returns the live list rather than a copy, so changes made through it change the pile.
        /// </summary>
        public List<Card> GetCardList()
        {
            return cards;
        }

        public void Clear()
        {
            cards.Clear();
        }

        protected virtual void Refresh() { }
    }
}
