/*
 * Acts as the stock pile. A click draws through GameplayManager while cards remain, or asks it to
 * turn the deck when empty, passing the callback along either way. Cards are closed as they
 * arrive. Shuffle and SetDeal reorder the list and record the order in the static deckcode as
 * semicolon-terminated card codes, so a deal can be stored and replayed. RefreshDeck leaves only
 * the last card active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class PileDeck : Pile, IPointerClickHandler
    {
        [SerializeField] private Sprite blockResetSprite;
        [SerializeField] private Sprite resetSprite;

        /// <summary>
        /// Shared by all instances; it holds the order set by the last Shuffle or SetDeal.
        /// </summary>
        public static string deckcode;

        [SerializeField] private Image resetDeckImage;

        public void OnPointerClick(PointerEventData eventData)
        {
            HandleClick(eventData, null);
        }

        /// <summary>
        /// An empty deck turns without a sound or a counted move; otherwise a tap sound plays and
        /// the move counter rises before the draw.
        /// </summary>
        public void HandleClick(PointerEventData data, Action callback)
        {
            if (cardsCount == 0)
            {
                gameplayManager.TurnDeck(callback);
            }
            else
            {
                Sounds.Play(EnumSound.DeckTapped);
                gameplayManager.MovesCountIncrement();
                gameplayManager.DrawCards(callback);
            }
        }

        public override void Add(Card card)
        {
            card.Close();
            base.Add(card);
        }

        public override void Add(List<Card> addList)
        {
            addList.ForEach(item => item.Close());
            base.Add(addList);
        }

        public override void OnPointerClick(Card card, PointerEventData eventData, Action callback)
        {
            HandleClick(eventData, callback);
        }

        /// <summary>
        /// Makes 100 swaps of two positions drawn from 0 to Count - 1; a draw of the same index
        /// leaves the order unchanged. Index 0 is read even when Count is 0, so the deck must hold
        /// cards.
        /// </summary>
        public void Shuffle()
        {
            for (int i = 0; i < 100; i++)
            {
                int rand1 = UnityEngine.Random.Range(0, cards.Count);
                int rand2 = UnityEngine.Random.Range(0, cards.Count);
                Card cardTemp = cards[rand1];
                cards[rand1] = cards[rand2];
                cards[rand2] = cardTemp;
            }
            // Rebuilt from the new order; with three cards it reads code1;code2;code3; and ends in
            // a separator.
            deckcode = string.Empty;
            for (int i = 0; i < cards.Count; i++)
            {
                deckcode += cards[i].GetCode() + ";";
            }
        }

        /// <summary>
        /// Empty entries are dropped, so the trailing separator is harmless. Every code must match
        /// a card and none may repeat, and together the codes must cover the whole deck; the list
        /// is replaced only after all checks pass, so a throw leaves the order unchanged.
        /// </summary>
        public void SetDeal(string dealDeckcode)
        {
            string[] codes = dealDeckcode.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            List<Card> sortedCards = new List<Card>();
            foreach (var code in codes)
            {
                Card card = cards.Find(item => item.GetCode() == code);
                if (card == null)
                    throw new Exception("No such card: " + code);
                if (sortedCards.Contains(card))
                    throw new Exception("Card duplicate: " + code);
                sortedCards.Add(card);
            }

            if (sortedCards.Count != cards.Count)
            {
                // Logs each card the codes left out before throwing.
                foreach (var card in cards)
                {
                    if (!sortedCards.Contains(card))
                        Debug.LogError(card.GetCode());
                }
                throw new Exception("Broken deal: " + codes.Length + "/" + sortedCards.Count);
            }

            cards.Clear();
            cards.AddRange(sortedCards);
            deckcode = dealDeckcode;
        }

        /// <summary>
        /// Only the last card stays active; activeSelf is compared first so unchanged cards are not
        /// toggled.
        /// </summary>
        public void RefreshDeck()
        {
            layout.Refresh();
            for (int i = 0; i < cards.Count; i++)
            {
                var card = cards[i];
                bool setActive = i == cards.Count - 1;
                if (card.gameObject.activeSelf != setActive)
                    card.gameObject.SetActive(setActive);
            }

            gameplayManager.CheckWin();
        }

        public void SetRefreshAvailability(bool available)
        {
            resetDeckImage.overrideSprite = available ? resetSprite : blockResetSprite;
        }
    }
}
