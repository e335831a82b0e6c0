/*
 * Vegas scoring. Each game or restart opens with a 52-point charge, a single card to a foundation
 * earns 5, and one taken back to the tableau costs 5. There is no scoring for time, revealed cards
 * or the end of a game. Unlike the classic rules, the score may go negative and the number of deck
 * turns is limited. A running total kept in DataStorage carries over between games; in cumulative
 * mode the opening charge is taken from it and the result is added to the score.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    public class GameplayRulesVegas : IGameplayRules
    {
        const string SCORE_TYPE_VEGAS = "Vegas";
        const string SCORE_TYPE_VEGAS_CUMULATIVE = "VegasCumulative";
        const string CUMULATIVE_SCORE_VEGAS = "GameplayRulesVegas.cumulativeScoreVegas";

        const int START_VEGAS_SCORING = -52;

        const int MOVE_TO_FOUNDATION = 5;
        const int MOVE_FROM_FOUNDATION = -5;

        readonly bool isCumulative;
        readonly GameplayValues gameplayValues;
        readonly GameplayManager gameplayManager;

        public GameplayRulesVegas(GameplayManager gameplayManager, GameplayValues gameplayValues, bool isCumulative = false)
        {
            this.gameplayManager = gameplayManager;
            this.isCumulative = isCumulative;
            this.gameplayValues = gameplayValues;
        }

        /// <summary>
        /// Every write is saved at once, so the running total persists beyond the current game.
        /// </summary>
        static int cumulativeScoreVegas
        {
            get
            {
                return DataStorage.GetInt(CUMULATIVE_SCORE_VEGAS);
            }
            set
            {
                DataStorage.SetInt(CUMULATIVE_SCORE_VEGAS, value);
                DataStorage.Save();
            }
        }

        public bool canTurnDeck
        {
            get
            {
                // Draw-one allows no turns at all, since no count is below zero. Draw-three allows
                // two, while the pass count is 0 and then 1.
                return gameplayValues.deckPasses < (GameplayManager.cardsToDraw == 1 ? 0 : 2);
            }
        }

        public bool autoCompleteEnabled
        {
            get { return false; }
        }

        public int score
        {
            get
            {
                return gameplayValues.score;
            }
            private set
            {
                // No clamping, so the value may fall below zero. A rise still resets the hint
                // counter, and any change is recorded with the manager.
                int diff = value - gameplayValues.score;
                if (diff > 0)
                {
                    HintController.ResetHintsCounter();
                }

                if (diff != 0)
                {
                    gameplayManager.RecordScore(diff);
                }

                gameplayValues.score = value;
                ApplicationRoot.instance.ScoreChanged(gameplayValues.score);
            }
        }

        public string scoringType
        {
            get
            {
                return isCumulative ? SCORE_TYPE_VEGAS_CUMULATIVE : SCORE_TYPE_VEGAS;
            }
        }

        /// <summary>
        /// Vegas gives no end-of-game bonus.
        /// </summary>
        public void ScoreGameOver(int timeSpent)
        {

        }

        public void ScoreUndo(int transitionScore)
        {
            // Undo puts the recorded diff back exactly, with no penalty, to the cumulative total too.
            gameplayValues.score += transitionScore;
            if (isCumulative) cumulativeScoreVegas += transitionScore;

            if (transitionScore != 0)
            {
                HintController.ResetHintsCounter();
            }

            ApplicationRoot.instance.ScoreChanged(gameplayValues.score);
        }

        public bool TryTurnDeck(List<Card> cardList, Pile pileFrom, Pile pileTo)
        {
            if (!canTurnDeck) return false;

            gameplayManager.RecordTransition(cardList, pileFrom, pileTo, deckPasses: gameplayValues.deckPasses);
            gameplayValues.deckPasses++;

            return true;
        }

        public void ScoreCardOpened(Pile pile)
        {

        }

        public void MakeScoreMerge(Pile pileTo, PileDrag pileDrag)
        {
            // Only single-card drags score, and a card from the waste to the tableau earns nothing
            // in this mode.
            if (pileDrag.cardsCount != 1) return;
            
            if (pileTo is PileTable && pileDrag.sourcePile is PileSuit)
            {
                score += MOVE_FROM_FOUNDATION;
                // The persisted running total moves by the same amount as the game score.
                cumulativeScoreVegas += MOVE_FROM_FOUNDATION;
            }

            // Moves from one foundation to another are excluded.
            if (pileTo is PileSuit && !(pileDrag.sourcePile is PileSuit))
            {
                score += MOVE_TO_FOUNDATION;
                cumulativeScoreVegas += MOVE_TO_FOUNDATION;
            }
        }

        public void Reset()
        {

        }

        /// <summary>
        /// Time has no effect on Vegas scoring.
        /// </summary>
        public void ScoreTime(int time)
        {

        }

        public void GameStart(PileDeck pileDeck, bool isWinningDeal)
		{
			// The Boost category always gets a random shuffle here, the reverse of classic mode.
			// If no stored deal is found, the deck is shuffled too.
			if (EngagementConversionHelper.instance.category == EngagementConversionHelper.Category.Boost)
			{
				pileDeck.Shuffle();
			}
			else
			{
				string deck = DealsContainer.GetWinningDeal();
				
				if (!string.IsNullOrEmpty(deck))
				{
					pileDeck.SetDeal(deck);
				}
				else
				{
					pileDeck.Shuffle();
				}
			}

            // Standard mode charges the game score itself. Cumulative mode charges the running
            // total, then adds the whole total to the score: a total of 10 becomes -42, and -42 is
            // added.
            if (!isCumulative)
            {
                score += START_VEGAS_SCORING;
            }
            else
            {
                cumulativeScoreVegas += START_VEGAS_SCORING;
                score += cumulativeScoreVegas;
            }
        }

        public void GameRestart(PileDeck pileDeck)
        {
            // Restart redeals the same cards but charges the opening fee again, just as GameStart
            // does.
            pileDeck.SetDeal(PileDeck.deckcode);
            if (!isCumulative)
            {
                score += START_VEGAS_SCORING;
            }
            else
            {
                cumulativeScoreVegas += START_VEGAS_SCORING;
                score += cumulativeScoreVegas;
            }
        }
    }
}
