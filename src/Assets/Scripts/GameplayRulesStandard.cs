/*
 * Classic scoring and dealing rules. Card moves, turns of the deck, elapsed time and the end of a
 * game each change the score through the private score setter. That setter clamps at zero, records
 * the change with the gameplay manager and sends the new total to the application root. Undo skips
 * the setter and writes the stored value directly. GameStart and GameRestart choose the deal, and
 * secondsCounter is the only state kept here, which Reset clears.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts
{
    public class GameplayRulesStandard : IGameplayRules
    {
        const string SCORE_TYPE_STANDART = "Classic";

        #region Scoring const (solitare bucks)

        const int MOVE_FROM_FOUNDATION = -15;
        const int MOVE_TO_FOUNDATION = 10;
        const int CARD_MOVE_TO_TABLE = 5;

        #endregion

        public bool canTurnDeck
        {
            get { return true; }
        }

        public bool autoCompleteEnabled
        {
            get { return true; }
        }

        public int score
        {
            get
            {
                return gameplayValues.score;
            }
            // The difference is taken against the clamped value, so a drop below zero records only
            // what was really lost: at 3 points, adding -15 records -3 and stores 0. Any rise
            // resets the hint press counter.
            private set
            {
                int diff = Mathf.Max(value, 0) - gameplayValues.score;
                if (diff > 0)
                {
                    HintController.ResetHintsCounter();
                }

                if (diff != 0)
                {
                    gameplayManager.RecordScore(diff);
                }

                gameplayValues.score = value > 0 ? value : 0;
                ApplicationRoot.instance.ScoreChanged(gameplayValues.score);
            }
        }

        public virtual string scoringType
        {
            get
            {
                return SCORE_TYPE_STANDART;
            }
        }

        private readonly GameplayValues gameplayValues;
        private readonly GameplayManager gameplayManager;
        private int secondsCounter;

        public GameplayRulesStandard(GameplayManager gameplayManager, GameplayValues gameplayValues)
        {
            this.gameplayValues = gameplayValues;
            this.gameplayManager = gameplayManager;
        }

        public void ScoreCardOpened(Pile pile)
        {
            if (pile is PileTable)
            {
                score += CARD_MOVE_TO_TABLE;
            }
        }

        /// <summary>
        /// Adds the undone transition's score minus two and clamps at zero. It does not go through
        /// the score setter, so the change is not recorded again: 40 points and a transition score
        /// of 10 give 48.
        /// </summary>
        public void ScoreUndo(int transitionScore)
        {
            gameplayValues.score += (transitionScore - 2);
            gameplayValues.score = gameplayValues.score < 0 ? 0 : gameplayValues.score;

            if (transitionScore != 0)
            {
                HintController.ResetHintsCounter();
            }

            ApplicationRoot.instance.ScoreChanged(gameplayValues.score);
        }

        public void MakeScoreMerge(Pile pileTo, PileDrag pileDrag)
        {
            // Only single-card drags score; a dragged run of two or more cards changes nothing
            // here.
            if(pileDrag.cardsCount != 1) return;

            if (pileTo is PileTable && pileDrag.sourcePile is PileSuit)
            {
                score += MOVE_FROM_FOUNDATION;
            }

            if (pileTo is PileTable && pileDrag.sourcePile is PileWaste)
            {
                score += CARD_MOVE_TO_TABLE;
            }

            // Moves from one foundation to another are excluded and give no points.
            if (pileTo is PileSuit && !(pileDrag.sourcePile is PileSuit))
            {
                score += MOVE_TO_FOUNDATION;
            }
        }

        public bool TryTurnDeck(List<Card> cardList, Pile pileFrom, Pile pileTo)
        {
            if (!canTurnDeck) return false;

            // The pass count is recorded before it is increased, so the transition holds the value
            // from before this turn.
            gameplayManager.RecordTransition(cardList, pileFrom, pileTo, deckPasses: gameplayValues.deckPasses);
            gameplayValues.deckPasses++;

			// Drawing one card at a time costs 100 points on every turn of the deck.
			if (GameplayManager.cardsToDraw == 1) {
				score += -100;
				return true;
			}

            // Otherwise the count after the increment decides: the first and second turns are free
            // and every turn from the third costs 20.
            int passPenalty = (gameplayValues.deckPasses >= 3 ? 20: 0);
            score += -(passPenalty);
            return true;
        }

        public void ScoreTime(int seconds)
        {
            // Seconds accumulate, and the constant 10 serves as the threshold. When the count
            // reaches it, two points are taken and the remainder kept: 8 held plus 5 gives 13,
            // costs 2 and leaves 3. At most one deduction happens per call.
            secondsCounter += seconds;
            score += secondsCounter >= MOVE_TO_FOUNDATION ? -2 : 0;
            secondsCounter = secondsCounter % MOVE_TO_FOUNDATION;
        }

        public void ScoreGameOver(int timeSpent)
        {
            // Integer bonus that falls with time, with times under 25 seconds treated as 25: 100
            // seconds gives 7000, and anything up to 25 seconds gives 28000.
            score += 700000 / (timeSpent < 25 ? 25 : timeSpent);
        }

        public void Reset()
        {
            secondsCounter = 0;
        }

		public void GameStart(PileDeck pileDeck, bool isWinningDeal)
		{
            // Until the tutorial is completed, every game uses the same fixed first deal.
            if (!ProfileStorage.tutorialCompleted) {
				pileDeck.SetDeal (DealsContainer.FIRST_DEAL);
            } else {
				Dispatcher.SendSignal ("BOOST_REQUEST");

				// In the Boost category the deal is picked by the winning flag; an empty result
				// falls through to the steps below.
				if (EngagementConversionHelper.instance.category == EngagementConversionHelper.Category.Boost)
				{
					string deck = DealsContainer.GetDeal(isWinningDeal);

					if (!string.IsNullOrEmpty(deck))
					{
						pileDeck.SetDeal(deck);
                        
						return;
					}
				}

				// This is reached when no Boost-category deal was found, or when the category is
				// not Boost at all.
				if (isWinningDeal || EngagementConversionHelper.instance.category != EngagementConversionHelper.Category.Boost)
				{
					string deck = DealsContainer.GetWinningDeal();

					if (!string.IsNullOrEmpty(deck))
					{
						pileDeck.SetDeal(deck);

						return;
					}
				}

				// Reached when no stored deal applies or none was found.
				pileDeck.Shuffle();
			}
		}

		public void GameRestart(PileDeck pileDeck)
		{
			// Replays the deal code of the current game; the score is left as it is.
			pileDeck.SetDeal(PileDeck.deckcode);
		}
    }
}
