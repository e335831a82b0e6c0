/*
 * Acts as a tableau column. A drag takes an opened card and every card above it. A merge accepts a
 * run that starts with a King on an empty column, or with one rank lower and the other colour than
 * an opened top card. A click tries automatic placement, or else flips a closed top card.
 * CanMoveCardTo repeats the merge test for a single card.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts
{
    public class PileTable : Pile
    {
        public override bool Merge(PileDrag pileDrag)
        {
            if(pileDrag.cardsCount <= 0)
                return false;
            // Example: a red 8 on top accepts a run starting with a black 7, since 8 == 7 + 1 and
            // the colours differ.
            bool isEmptyRight = cardsCount == 0 && pileDrag.GetCardFirst().rank == Card.Rank.King;
            bool isPresentRight = cardsCount > 0 && GetCardLast().opened && GetCardLast().rank == pileDrag.GetCardFirst().rank + 1 &&
                                  GetCardLast().isRed != pileDrag.GetCardFirst().isRed;
            if(!isEmptyRight && !isPresentRight)
                return false;
            // A move is counted only when the run lands on a card, not on an empty column.
            if (!isEmptyRight)
            {
                gameplayManager.MovesCountIncrement();
            }

            gameplayManager.RecordTransition(pileDrag.GetCardList(), pileDrag.sourcePile, this);
            gameplayManager.rulesCurrent.MakeScoreMerge(this, pileDrag);
            // GetCardList is the drag pile's live list, so it is added here first and only then
            // emptied with RemoveAll; emptying it first would leave nothing to add.
            Add(pileDrag.GetCardList());
            pileDrag.RemoveAll();
            layout.Refresh();
            Sounds.Play(EnumSound.CardPlaced);
            Haptic.Play();
            return true;
        }

        /// <summary>
        /// The callback runs on every path: an empty column, a successful automatic placement from
        /// the clicked card, an already opened top card, or a flip that counts a move.
        /// </summary>
        public override void OnPointerClick(Card card, PointerEventData eventData, System.Action callback)
        {
            if (cardsCount == 0)
            {
                callback.InvokeSafe();
                return;
            }

            if (gameplayManager.TryAutoPlaceCardsRange(this, card))
            {
                callback.InvokeSafe();
                return;
            }

            if (GetCardLast().opened)
            {
                callback.InvokeSafe(); //Do nothing
                return;
            }
            gameplayManager.MovesCountIncrement();
            GetCardLast().Open();
            callback.InvokeSafe();
        }

        public override bool OnBeginDrag(Card card, PointerEventData eventData)
        {
            if (!card.opened)
                return false;
            // Collects the card at its index and every card above it, in order, then removes them
            // from this pile.
            List<Card> range = new List<Card>();
            int index = cards.IndexOf(card);
            for (int i = 0; i < cards.Count; i++) //Go to last card in PileTable
            {
                if (i >= index) //Add every card to highlighted and remove it from source
                {
                    range.Add(cards[i]);
                }
            }
            for (int i = 0; i < range.Count; i++)
            {
                cards.Remove(range[i]);
            }

            PileDrag pileDrag = PileDrag.main;
            pileDrag.SetSourcePile(this);
            // The drag pile starts at the grabbed card's position, so the run does not jump when
            // it is reparented.
            pileDrag.transform.position = card.transform.position;
            pileDrag.Add(range);
            Refresh();
            return true;
        }

        public bool CanMoveCardTo(Card cardToCheck)
        {
            bool isEmptyRight = cardsCount == 0 && cardToCheck.rank == Card.Rank.King;
            bool isPresentRight = cardsCount > 0 && GetCardLast().opened && GetCardLast().rank == cardToCheck.rank + 1 &&
                                  GetCardLast().isRed != cardToCheck.isRed;
            return isEmptyRight || isPresentRight;
        }
    }
}
