/*
 * Declares the contract for a card game's scoring and deck-turning rules, plus flags for scoring
 * modes. An implementation is started or restarted with a deck, then receives time, card-open,
 * undo, merge and game-over scoring calls.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts
{
	/// <summary>
	/// Each flag is its own bit, so modes combine, e.g. 0x1 | 0x2 = 3 means scoring is enabled with
	/// Vegas.
	/// </summary>
	[Flags]
	public enum ScoringFlags
	{
		ScoringEnabled = 0x1,
		IsVegas = 0x2,
		IsVegasCumulative = 0x4
	}

	public interface IGameplayRules
	{
		int score { get; }

		bool canTurnDeck { get; }

		bool autoCompleteEnabled { get; }
		string scoringType { get; }

		bool TryTurnDeck(List<Card> cardList, Pile pileFrom, Pile pileTo);
		void GameStart(PileDeck pileDeck, bool isWinningDeal);
		void GameRestart(PileDeck pileDeck);

		void ScoreTime(int seconds);
		void ScoreCardOpened(Pile pile);
		void ScoreUndo(int transitionScore);
		void ScoreGameOver(int timeSpent);

		void MakeScoreMerge(Pile pileTo, PileDrag pileDrag);
		void Reset();
	}
}
