/*
 * Acts as a foundation pile that takes one card at a time: an Ace when empty, then the next rank
 * in the suit of its first card. Only the top card can be dragged off. Refresh stacks every card
 * on the same top-centre spot at full scale, keeps only the last activeCardsCount cards active,
 * then checks for a win.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts
{
    public class PileSuit : Pile
    {
        /// <summary>
        /// With 2 and five cards, indices 3 and 4 stay active and 0 to 2 are hidden.
        /// </summary>
        public int activeCardsCount = 2;

        public override bool OnBeginDrag(Card card, PointerEventData eventData)
        {
            if(GetCardLast() != card)
                return false;
            PileDrag pileDrag = PileDrag.main;
            pileDrag.SetSourcePile(this);
            pileDrag.transform.position = card.transform.position;
            pileDrag.Add(GetCard());
            return true;
        }

        /// <summary>
        /// The transition is recorded and scored while the card is still in the drag pile, before
        /// GetCard moves it here.
        /// </summary>
        public override bool Merge(PileDrag pileDrag)
        {
            if(pileDrag.cardsCount != 1)
                return false;
            if(!CanMoveCardTo(pileDrag.GetCardFirst()))
                return false;
            gameplayManager.RecordTransition(pileDrag.GetCardList(), pileDrag.sourcePile, this);
            gameplayManager.MovesCountIncrement();
            gameplayManager.rulesCurrent.MakeScoreMerge(this, pileDrag);
            Card sourceCard = pileDrag.GetCard();
            Add(sourceCard);
            Sounds.Play(EnumSound.CardPlacedFoundataion);
            Haptic.Play();
            return true;
        }

        /// <summary>
        /// Ranks compare as numbers: a 4 fits on a 3, provided its suit matches the pile's first
        /// card.
        /// </summary>
        public bool CanMoveCardTo(Card card)
        {
            bool isEmptyRight = cardsCount == 0 && card.rank == Card.Rank.Ace;
            bool isPresentRight = cardsCount > 0 && GetCardLast().rank == card.rank - 1 &&
                                  GetCardFirst().suit == card.suit;
            return isEmptyRight || isPresentRight;
        }

        /// <summary>
        /// Does nothing, so a card dragged off leaves the card below as it is.
        /// </summary>
        public override void OpenLastCard()
        {
            
        }

        protected override void Refresh()
        {
            for (int i = 0; i < cards.Count; i++)
            {
                Card card = cards[i];
                bool isActive = i >= cards.Count - activeCardsCount;
                if(card.gameObject.activeSelf != isActive)
                    card.gameObject.SetActive(isActive);
                (card.transform as RectTransform).PositionTopCenter(Vector3.zero);
                card.transform.localScale = Vector3.one;
            }
            gameplayManager.CheckWin();
        }
    }
}
