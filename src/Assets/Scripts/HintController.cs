/*
 * Shows hints for the solitaire board in a text panel. ShowHint collects every legal move from the
 * waste and the tableau, keeps one per card and highlights them one after another. With no moves,
 * it points at the deck as many times in a row as there are cards in the deck and waste, then
 * reports that no moves remain. A static flag stops a second hint from starting while one runs. A
 * static press counter, reset when moves are shown or the score rises, limits the draw
 * suggestions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    /// <summary>
    /// A card to highlight, and how many cards move with it, counting from it to the end of its
    /// pile.
    /// </summary>
    public class Move
    {
        public Card card;
        public int cardsCount;
    }

    public class HintController : MonoBehaviour
    {
        private const float SECONDS_PER_HINT = 1.5f;

        /// <summary>
        /// Counts draw suggestions in a row. It is static and reset from the scoring rules through
        /// ResetHintsCounter.
        /// </summary>
        private static int hintPressCounter;

        [SerializeField] private Text text;
        [SerializeField] private GameObject panel;

        bool hintInteruptionFlag;

        Coroutine animateMoveCoroutine;
        Coroutine animateDeckCoroutine;

        /// <summary>
        /// Static, so the guard holds across instances. It is cleared only by the completion action
        /// or by OnDisable.
        /// </summary>
        static bool showHintInProgress;

        /// <summary>
        /// A hint coroutine stopped with its host never calls back, so the flag is cleared here.
        /// </summary>
        private void OnDisable()
        {
            showHintInProgress = false;
        }

        public static void ResetHintsCounter()
        {
            hintPressCounter = 0;
        }

        public void ShowHint(PileDeck deckPile, PileWaste wastePile,
            PileTable[] tableuPiles, PileSuit[] foundationPiles, bool canResetDeck, Action onComplete = null)
        {
            // A request made while a hint is running is ignored.
            if (showHintInProgress)
            {
                return;
            }

            hintInteruptionFlag = false;
            showHintInProgress = true;

            // Every path ends in this action, so the in-progress flag clears after the caller's
            // callback.
            Action onCompleteAction = () =>
            {
                onComplete.InvokeSafe();
                showHintInProgress = false;
            };

            List<Move> moves = DistinctMoves(GetAllPossibleMoves(wastePile, tableuPiles, foundationPiles));

            if (moves.Count > 0)
            {
                ResetHintsCounter();
                // This animation runs on the deck pile's coroutine host, while the draw and
                // no-move animations run on this component.
                deckPile.StartCoroutine(AnimatePossibleMoves(moves, onCompleteAction));
            }
            else
            {
                // Example: with deck 0, waste 5, deck resets allowed and counter 2, the check 2 <
                // 5 passes and there is more than one card, so the deck is pointed at and the
                // counter becomes 3. After five such hints with no score rise, No More Moves is
                // shown.
                bool hasAnyCards = (deckPile.cardsCount + wastePile.cardsCount) > 1 && canResetDeck;
                bool deckHasAnyCards = deckPile.cardsCount > 0;
                bool hintPushesAvailable = hintPressCounter < (wastePile.cardsCount + deckPile.cardsCount);
                bool showDrawHint = hintPushesAvailable && (hasAnyCards || deckHasAnyCards);

                if (showDrawHint)
                {
                    hintPressCounter++;
                    StartCoroutine(AnimateDrawFromDeck(deckPile, onCompleteAction));
                }
                else
                {
                    StartCoroutine(AnimateNoMoves(onCompleteAction));
                }
            }
        }

        public void InterruptHints()
        {
            panel.SetActive(false);
            hintInteruptionFlag = true;
            
            CardAnimationHelper.StopHintAnimations();
        }

        private List<Move> DistinctMoves(List<Move> moves)
        {
            List<Move> distinctMoves = new List<Move>();
            HashSet<Card> set = new HashSet<Card>();

            foreach (Move move in moves)
            {
                // HashSet.Add returns false for a card already seen, so only the first move for
                // each card is kept, in the original order.
                if (set.Add(move.card))
                {
                    distinctMoves.Add(move);
                }
            }

            return distinctMoves;
        }

        private IEnumerator AnimateDrawFromDeck(PileDeck deckPile, Action onComplete = null)
        {
            Card lastDeckCard = deckPile.GetCardLast();

            // With an empty deck, the deck pile's own image is highlighted instead of a card.
            if (lastDeckCard == null)
            {
                CardAnimationHelper.HighlightImage(deckPile.GetComponent<Image>(), 1, false, new Color(1, 1, 1, 0), new Color(1, 1, 1, 1));
            }
            else
            {
                CardAnimationHelper.HighlightCard(lastDeckCard, 1);
            }

            text.text = "Draw From Deck";
            panel.SetActive(true);

            yield return new WaitForSeconds(SECONDS_PER_HINT);

            panel.SetActive(false);
            
            onComplete.InvokeSafe();
        }

        private IEnumerator AnimateNoMoves(Action onComplete = null)
        {
            text.text = "No More Moves";
            panel.SetActive(true);
            yield return new WaitForSeconds(SECONDS_PER_HINT);
            panel.SetActive(false);

            onComplete.InvokeSafe();
        }

        private IEnumerator AnimatePossibleMoves(List<Move> possibleMoves, Action onComplete = null)
        {
            panel.SetActive(true);
            for (int i = 0; i < possibleMoves.Count; i++)
            {
                Move move = possibleMoves[i];

                text.text = string.Format("Move {0} / {1}", i + 1, possibleMoves.Count);
                CardAnimationHelper.HighlightCard(move.card, move.cardsCount);

                yield return new WaitForSeconds(SECONDS_PER_HINT);

                // Checked only after each wait, so an interrupt ends the loop once the current
                // pause is over; InterruptHints has already hidden the panel.
                if (hintInteruptionFlag)
                {
                    break;
                }
            }

            // Highlights are stopped and the panel hidden both on a normal end and on an
            // interrupt.
            CardAnimationHelper.StopHintAnimations();
            panel.SetActive(false);
            
            onComplete.InvokeSafe();
        }

        private static List<Move> GetAllPossibleMoves(PileWaste wastePile, PileTable[] tableuPiles, PileSuit[] foundationPiles)
        {
            List<Move> allMoves = new List<Move>();

            // For each tableau pile, its top card to the foundations comes first, then its runs to
            // other tableau piles. Waste moves come last, so DistinctMoves keeps the earlier ones.
            foreach (PileTable tableuPile in tableuPiles)
            {
                if (tableuPile.cardsCount < 1) continue;

                Card lastTableCard = tableuPile.GetCardLast();

                foreach (PileSuit foundationPile in foundationPiles)
                {
                    if (!foundationPile.CanMoveCardTo(lastTableCard)) continue;

                    allMoves.Add(new Move { card = lastTableCard, cardsCount = 1 });
                }

                List<Move> tableuMoves = CheckTableuMove(tableuPile, tableuPiles, foundationPiles);
                allMoves.AddRange(tableuMoves);
            }

            List<Move> wasteMoves = CheckMoveFromWaste(wastePile, tableuPiles, foundationPiles);
            allMoves.AddRange(wasteMoves);

            return allMoves;
        }

        private static List<Move> CheckMoveFromWaste(PileWaste wastePile, PileTable[] tableuPiles, PileSuit[] foundationPiles)
        {
            List<Move> moves = new List<Move>();

            Card wasteCard = wastePile.GetCardLast();
            if (wasteCard == null)
                return moves;

            for (int i = 0; i < foundationPiles.Length; i++)
            {
                if (!foundationPiles[i].CanMoveCardTo(wasteCard)) continue;

                moves.Add(new Move { card = wasteCard, cardsCount = 1 });
            }

            for (int i = 0; i < tableuPiles.Length; i++)
            {
                if (!tableuPiles[i].CanMoveCardTo(wasteCard)) continue;

                moves.Add(new Move { card = wasteCard, cardsCount = 1 });
            }

            return moves;
        }

        private static List<Move> CheckTableuMove(Pile pile, PileTable[] tableuPiles, PileSuit[] foundationPiles)
        {
            List<Move> possibleMoves = new List<Move>();
            List<Card> allCards = pile.GetCardList();

            // Each opened card j is a candidate to move together with every card after it,
            // cardsCount - j cards in total.
            for (int j = 0; j < pile.cardsCount; j++)
            {
                Card card = allCards[j];
                Card cardPrev = j > 0 ? allCards[j - 1] : null;

                if (!card.opened) continue;

                // Whether the card just beneath could go to a foundation once this run is moved
                // away.
                bool prevIsValidFoundation = cardPrev != null && cardPrev.opened 
                    && GameplayManager.CanMoveCardToFoundations(cardPrev, foundationPiles);

                // A king already at the bottom of its pile is never suggested.
                if (card.rank == Card.Rank.King && j == 0) continue;

                for (int i = 0; i < tableuPiles.Length; i++)
                {
                    if (tableuPiles[i] == pile)
                        continue;

                    Card lastCard = tableuPiles[i].GetCardLast();
                    
                    // Skips moves that would leave an equal card showing. A 6 under an open 7 is
                    // not suggested onto another 7, unless the exposed 7 could then go to a
                    // foundation.
                    bool sameRank = lastCard != null && cardPrev != null && cardPrev.opened && cardPrev.rank == lastCard.rank;

                    sameRank = sameRank && !prevIsValidFoundation;

                    if (sameRank)
                        continue;
                    
                    if (!tableuPiles[i].CanMoveCardTo(card)) continue;

                    // One entry is added per accepting pile; DistinctMoves later trims the
                    // repeats.
                    possibleMoves.Add(new Move { card = card, cardsCount = pile.cardsCount - j });
                }
            }

            return possibleMoves;
        }
    }
}
