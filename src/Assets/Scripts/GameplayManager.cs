/*
 * Runs one card game session. The 52 cards are built once and reused: each new deal, restart or
 * load first calls Reset, which swaps in fresh rules, clears every pile and takes the cards back,
 * and only then refills the piles. Control arrives through ApplicationRoot events subscribed in
 * Awake (start, restart, load, hint, undo, auto-complete) and through public calls from the piles.
 * Each move is stored as a GameplayState transition for undo, and the game is saved as play goes
 * on. The three coroutine handles also act as state flags: while coroutineAutoComplete is set,
 * moves are neither recorded nor saved, and CheckWin does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GaltaNo;
using GaltaNo.Analytics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Assets.Scripts
{
	public class GameplayManager : MonoBehaviour
	{
		private const string KEY_DRAW_CARDS = "GameplayManager.cardsToDraw";
		/// <summary>
		/// Holds the deck code of the last won deal, so winning the same deal twice in a row counts
		/// only once toward gamesWon.
		/// </summary>
		private const string KEY_LAST_PLAYED = "GameplayManager.lastPlayed";

		private const string SHUFFLE_TYPE_RANDOM = "Random";
		private const string SHUFFLE_TYPE_WINNING = "Winning";

		/// <summary>
		/// All delays are in seconds, used with WaitForSeconds.
		/// </summary>
		private const float DEAL_SINGLECARD_DELAY = 0.01f;
		private const float DRAW_CARDS_DELAY = 0.2f;
		private const float DECK_RESET_DELAY = 0.2f;
		private const float AUTOCOMPLETE_CARD_DELAY = 0.1f;

		private const int CARDS_PER_SUIT_IN_DECK = 13;
		private const int DECK_CARDS_COUNT = 52;

		[SerializeField]
		private PileDeck pileDeck;
		[SerializeField]
		private PileWaste pileWaste;
		[SerializeField]
		private PileTable[] pileTable;
		[SerializeField]
		private PileSuit[] pileSuit;
		[SerializeField]
		private WinAnimationHelper winAnimationHelper;
		[SerializeField]
		private HintController hintController;

		/// <summary>
		/// Every Card object, created once in GenerateCards. Piles only hold references to these,
		/// and undo finds cards here by their code.
		/// </summary>
		private readonly List<Card> cards = new List<Card>();
		/// <summary>
		/// The same instance is handed to each rules object in GetPlayerScoring, so score changes
		/// made by the rules land here.
		/// </summary>
		private readonly GameplayValues gameplayValues = new GameplayValues();

		/// <summary>
		/// Each handle is non-null only while its coroutine is meant to be running; guards across
		/// the class read them as "deal running", "timer running" and "auto-complete running".
		/// </summary>
		private Coroutine coroutineDistributeCards = null;
		private Coroutine coroutineGameplayCountdown = null;
		private Coroutine coroutineAutoComplete = null;

		/// <summary>
		/// Only stops the timer from counting, in GameplayCountdown; it does not block moves.
		/// </summary>
		private bool gamePaused = false;
		private bool undoInProgress = false;
		private bool winInProgress = false;

		/// <summary>
		/// Start of the real-time span that GameSave next adds to ProfileStorage.timeGameplay.
		/// </summary>
		private float timeGameplayStart;

		/// <summary>
		/// Set only by a detected win and cleared by Reset; GameStart uses it to report an
		/// abandoned game.
		/// </summary>
		private bool gameCompleted;

		/// <summary>
		/// Persisted draw count, 1 when never set; the setter writes to storage straight away.
		/// </summary>
		public static int cardsToDraw
		{
			get
			{
				return DataStorage.GetInt(KEY_DRAW_CARDS, 1);
			}

			set
			{
				DataStorage.SetInt(KEY_DRAW_CARDS, value);
				DataStorage.Save();
			}
		}

		public IGameplayRules rulesCurrent { get; private set; }

		/// <summary>
		/// Returns at the first foundation that accepts the card; an empty array gives false.
		/// </summary>
		public static bool CanMoveCardToFoundations(Card card, PileSuit[] foundationPiles)
		{
			for (int i = 0; i < foundationPiles.Length; i++)
			{
				if (foundationPiles[i].CanMoveCardTo(card))
					return true;
			}
			return false;
		}

		public void Pause()
		{
			gamePaused = true;
		}

		public void Resume()
		{
			gamePaused = false;
		}

		public void MovesCountIncrement()
		{
			gameplayValues.moves++;
			// Rereads canTurnDeck after every move, so the deck's refresh control follows the
			// rules' current answer.
			pileDeck.SetRefreshAvailability(rulesCurrent.canTurnDeck);
			ApplicationRoot.instance.MovesChanged(gameplayValues.moves);
		}

		public void DrawCards(Action callback)
		{
			List<Card> cardsList = pileDeck.GetCardList();
			// Takes the top cardsToDraw cards from the end of the list. Example: 5 cards, draw 3
			// gives index 2, cards 2..4; 2 cards, draw 3 gives Clamp(-1,0,2)=0 and a count of
			// min(3,2)=2; an empty deck gives an empty range.
			int cardsFromIndex = Mathf.Clamp(cardsList.Count - cardsToDraw, 0, cardsList.Count);
			cardsList = cardsList.GetRange(cardsFromIndex, Mathf.Min(cardsToDraw, cardsList.Count));
			// Recorded before the animation with the current pass count, so undo can put these
			// exact cards back on the deck.
			RecordTransition(cardsList, pileDeck, pileWaste, gameplayValues.deckPasses);
			CardAnimationHelper.AnimateDrawFromDeck(cardsToDraw, pileDeck, pileWaste, callback);
			CheckWin();
			Dispatcher.SendSignal("EXTRA_CARDS_REQUEST");
		}

		public void TurnDeck(Action callback)
		{
			// An empty waste, or rules that refuse the turn, still fire the callback so the caller
			// is never left waiting; only these paths skip the sound.
			if (pileWaste.cardsCount == 0)
			{
				callback.InvokeSafe();
				return;
			}

			if (!rulesCurrent.TryTurnDeck(pileWaste.GetCardList(), pileWaste, pileDeck))
			{
				callback.InvokeSafe();
				return;
			}

			Sounds.Play(EnumSound.DeckReset);
			StartCoroutine(CardAnimationHelper.AnimateDeckReset(pileWaste, pileDeck, callback));
		}

		public void CheckWin()
		{
			// Auto-complete calls CheckWin itself after clearing its handle, so checks made midway
			// are skipped.
			if (coroutineAutoComplete != null)
				return;

			string cardmap = string.Empty;

			// Checks that all tableau cards are face up; empty piles pass both checks.
			bool isTableEmpty = Array.TrueForAll(pileTable, p => p.cardsCount == 0);
			bool isFilled = Array.TrueForAll(pileTable, p =>
			{
				cardmap += "\n";
				return p.GetCardList().TrueForAll(card =>
				{
					cardmap += card.opened ? "1 " : "0 ";
					return card.opened;
				});
			});
			bool isWin = Array.TrueForAll(pileSuit, p => p.cardsCount == CARDS_PER_SUIT_IN_DECK);
			// With draw-3, auto-complete is offered only when deck and waste together hold at most
			// one card (waste 1, deck 0 passes; waste 2 fails). With any other draw count this is
			// always true.
			bool isVegasDrawCard = cardsToDraw != 3 || !(pileWaste.cardsCount + pileDeck.cardsCount > 1);

			bool isAutoCompleteAvailable = isVegasDrawCard && (rulesCurrent != null && rulesCurrent.autoCompleteEnabled);
			ApplicationRoot.instance.AutoCompleteEnable(isAutoCompleteAvailable && isFilled && !isWin && !isTableEmpty);

			// The button state is already set; saving happens only once all tableau cards are face
			// up.
			if (!isFilled)
				return;

			if (!isWin)
			{
				ApplicationRoot.instance.AutoCompleteEnable(isAutoCompleteAvailable && !isTableEmpty);
				GameSave();
				return;
			}

			// winInProgress blocks undo until the win animation's callback clears it.
			winInProgress = true;
			gameCompleted = true;
			ApplicationRoot.instance.WinAnimationStarted();

			StopCoroutine(coroutineGameplayCountdown);
			coroutineGameplayCountdown = null;

			// The final score is worked out from the elapsed seconds before the score display is
			// updated.
			rulesCurrent.ScoreGameOver(gameplayValues.time);
			ApplicationRoot.instance.ScoreChanged(gameplayValues.score);

			var gameSuccessed = true;

			if (!ProfileStorage.tutorialCompleted)
			{
				ProfileStorage.TutorialComplete();
			}

			// Counts a win only when this deal differs from the last stored win, then stores it.
			if (DataStorage.GetString(KEY_LAST_PLAYED, string.Empty) != PileDeck.deckcode)
			{
				DataStorage.SetString(KEY_LAST_PLAYED, PileDeck.deckcode);
				DataStorage.Save();
				ProfileStorage.gamesWon++;
			}

			if (gameSuccessed)
			{
				DealsContainer.AddWinningDeal(PileDeck.deckcode);
			}
			// A copy is taken because Reset on a new game clears gameplayValues, and GameOver runs
			// only after the win animation.
			GameplayValues gameplayValuesTemp = new GameplayValues
			{
				score = gameplayValues.score,
				moves = gameplayValues.moves,
				time = gameplayValues.time,
				deckPasses = gameplayValues.deckPasses,
				undoCount = gameplayValues.undoCount,
				hintCount = gameplayValues.hintCount,
				isWinning = gameplayValues.isWinning
			};

			Action GameOver = () =>
			{
				ApplicationRoot.instance.GameWin(gameplayValuesTemp);
				FramerateManager.instance.SetMode(FramerateManager.Mode.Default);
				FramerateManager.instance.AddDelay(15);
				winInProgress = false;

				Analytics.SendEvent("GameOver", new Dictionary<string, object>()
			  {
				{ "gameID", ProfileStorage.gameId },
				{ "isTutorial", PileDeck.deckcode == DealsContainer.FIRST_DEAL },
				{ "hintUsed", gameplayValuesTemp.hintCount },
				{ "undoUsed", gameplayValuesTemp.undoCount },
				{ "shuffleType", gameplayValuesTemp.isWinning ? SHUFFLE_TYPE_WINNING : SHUFFLE_TYPE_RANDOM },
				{ "timeSpent", gameplayValuesTemp.time },
				{ "movesDone", gameplayValuesTemp.moves },
				{ "gameSucessed", gameSuccessed },
				{ "scoreType", rulesCurrent.scoringType },
				{ "score", gameplayValuesTemp.score },
				{ "highScoreBested", ProfileStorage.scoreBest == gameplayValuesTemp.score },
				{ "cardsToDraw", cardsToDraw.ToString() }
			  }, EnumPriority.High);
			};

			// Counts successful games by deal type, winning versus random.
			if (gameplayValues.isWinning) ProfileStorage.gameSucessedWinning++;
			else ProfileStorage.gameSucessedRandom++;

			winAnimationHelper.Play(cards, GameOver);


			// Runs at once, before the animation ends, so no saved game of the finished deal can
			// be loaded.
			GameplayState.Clear();
		}

		public bool AutoPlaceCard(PileDrag pileDrag, bool foundationsOnly = false)
		{
			// Every foundation gets a Merge attempt; the loop does not stop at the first success.
			bool moveReported = false;

			foreach (PileSuit p in pileSuit)
			{
				if (p.Merge(pileDrag))
				{
					moveReported = true;
				}
			}

			// In foundation-only mode, or after a foundation took the cards, the tableau is never
			// tried; an unplaced drag is returned to its source.
			if (foundationsOnly || moveReported)
			{
				if (!moveReported)
					pileDrag.PutBack();

				return moveReported;
			}

			foreach (PileTable p in pileTable)
			{
				// Skips the source pile so the cards are not dropped back where they came from as
				// a "move".
				if (p == pileDrag.GetSourcePile())
					continue;

				if (p.Merge(pileDrag))
				{
					return true;
				}
			}

			// No pile accepted the drag, so the cards go back to their source pile.
			pileDrag.PutBack();

			return false;
		}

		public void RecordTransition(List<Card> cardList, Pile pileFrom, Pile pileTo, int? deckPasses = null)
		{
			// Hints are cancelled on every move, even during auto-complete, which is not recorded.
			hintController.InterruptHints();

			if (coroutineAutoComplete != null)
				return;

			GameSave();

			GameplayState.Transition transition = new GameplayState.Transition();

			transition.cards = new string[cardList.Count];

			for (int i = 0; i < cardList.Count; i++)
			{
				transition.cards[i] = cardList[i].GetCode();
			}

			transition.pileFrom = pileFrom.name;
			transition.pileTo = pileTo.name;

			// An explicit pass count wins; otherwise the current one is stored, and undo restores
			// it.
			transition.deckPasses = deckPasses.HasValue ? deckPasses.Value : gameplayValues.deckPasses;

			GameplayState.AddTransition(ProfileStorage.gameId, transition);
		}

		public void CardOpened(Card card, Pile pile)
		{
			// Scoring happens before the auto-complete check, so auto-play still scores opened
			// cards.
			rulesCurrent.ScoreCardOpened(pile);

			if (coroutineAutoComplete != null)
				return;

			GameSave();

			// Attaches the opened card to the latest transition and hands it back as the latest
			// entry; undo closes these cards before moving any.
			GameplayState.Transition transition = GameplayState.GetTransition(ProfileStorage.gameId);
			transition.cardsOpened = new string[] { card.GetCode() };
			GameplayState.AddTransition(ProfileStorage.gameId, transition);
		}

		public void RecordScore(int scoreDiff)
		{
			if (coroutineAutoComplete != null)
				return;

			GameSave();

			// Score changes build up on the latest transition, and a new one is made if none
			// exists. Example: +5 then +10 gives scoreDiff 15, and undo calls ScoreUndo(-15).
			var tData = GameplayState.GetTransition(ProfileStorage.gameId) ?? new GameplayState.Transition();

			tData.scoreDiff += scoreDiff;

			GameplayState.AddTransition(ProfileStorage.gameId, tData);
		}

		public bool TryAutoPlaceCard(Pile pile, Action onSuccess = null, Action onFail = null, bool foundationsOnly = false, bool withoutFeedBack = false)
		{
			// Uses the shared PileDrag.main, so only one auto-placement can be in progress at a
			// time.
			PileDrag pd = PileDrag.main;
			Card card = pile.GetCard();

			if (card == null)
			{
				onFail.InvokeSafe();
				return false;
			}

			card.Open();

			// World position taken before the move; after reparenting it is turned into the card's
			// new local space so FlyTowards starts from where the card was seen.
			Vector3 pos = card.transform.TransformPoint(Vector3.zero);

			pd.SetSourcePile(pile);
			pd.Add(card);

			bool result = AutoPlaceCard(pd, foundationsOnly);

			if (result)
			{
				Sounds.Play(EnumSound.CardAutoplaced);
				CardAnimationHelper.FlyTowards(card, card.transform.InverseTransformPoint(pos), true, () =>
				{
					// After the card lands, the source pile turns up its new top card.
					pile.OpenLastCard();
					onSuccess.InvokeSafe();
				});

				return true;
			}
			else
			{
				// Auto-complete passes withoutFeedBack so failed tries stay silent; AutoPlaceCard
				// has already put the card back.
				if (!withoutFeedBack)
				{
					Haptic.Play();
					CardAnimationHelper.AnimateShake(card);
					Sounds.Play(EnumSound.CardDropped);
				}

				onFail.InvokeSafe();
				return false;
			}
		}

		public bool TryAutoPlaceCardsRange(Pile pile, Card cardFirst)
		{
			// A face-down card cannot start a run.
			if (!cardFirst.opened)
				return false;

			List<Card> cardListFull = pile.GetCardList();
			int cardIndex = cardListFull.IndexOf(cardFirst);
			// Takes cardFirst and every card above it. Example: 6 cards with cardFirst at index 3
			// gives indices 3..5, a count of 3.
			List<Card> cardList = cardListFull.GetRange(cardIndex, cardListFull.Count - cardIndex);

			cardListFull.RemoveRange(cardIndex, cardListFull.Count - cardIndex);

			List<Vector3> posList = new List<Vector3>();

			foreach (Card t in cardList)
			{
				posList.Add(t.transform.TransformPoint(Vector3.zero));
			}

			PileDrag pd = PileDrag.main;
			pd.SetSourcePile(pile);
			pd.Add(cardList);

			if (AutoPlaceCard(pd))
			{
				for (int i = 0; i < cardList.Count; i++)
				{
					Card card = cardList[i];
					Vector3 pos = card.transform.InverseTransformPoint(posList[i]);

					// Only the last card's flight opens the source's new top card, so this happens
					// once, after the run has moved.
					if (i == posList.Count - 1)
					{
						CardAnimationHelper.FlyTowards(card, pos, true, pile.OpenLastCard);
					}
					else
					{
						CardAnimationHelper.FlyTowards(card, pos);
					}
				}

				return true;
			}
			else
			{
				// Unlike the single-card path there is no sound here, and no silent option.
				Haptic.Play();
				CardAnimationHelper.AnimateShakeCards(cardList);
			}

			return false;
		}

		private void GenerateCards()
		{
			// Four suits times ranks 1..13 gives 52 cards, all placed in the deck; called once,
			// from Awake.
			for (int suit = 0; suit < 4; suit++)
			{
				for (int rank = 1; rank < 14; rank++)
				{
					Card card = Card.Create((Card.Suit)suit, (Card.Rank)rank);
					cards.Add(card);
					pileDeck.Add(card);
				}
			}

			pileDeck.RefreshDeck();
		}

		private void DistributeCards()
		{
			Sounds.Play(EnumSound.GameStart);
			coroutineDistributeCards = StartCoroutine(DealCardsRoutine());
		}

		private IEnumerator DealCardsRoutine()
		{
			// StartCoroutine runs this up to the first yield before DistributeCards stores the new
			// handle, so this sees the previous deal's handle and leaves if one is still set.
			if (coroutineDistributeCards != null)
				yield break;

			// A random key pairs this lock with its own unlock.
			var randomKey = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
			InputHelper.LockInput(randomKey);

			FramerateManager.instance.SetMode(FramerateManager.Mode.Max);

			foreach (var card in cards)
			{
				card.contentRectTransform.anchoredPosition = Vector2.zero;
			}

			// Table pile i gets i+1 cards, 1+2+...+7 = 28 in all, so 24 stay in the deck; the top
			// card of each pile is turned face up.
			for (int i = 0; i < 7; i++)
			{
				PileTable pileTableItem = pileTable[i];

				for (int j = 0; j < i + 1; j++)
				{
					Card card = pileDeck.GetCard();
					card.contentRectTransform.anchoredPosition = Vector2.zero;

					CardAnimationHelper.AnimateDeal(card);
					pileTableItem.Add(card);
					yield return new WaitForSeconds(DEAL_SINGLECARD_DELAY);
				}

				pileTableItem.GetCardLast().Open(false);
				yield return new WaitForSeconds(0.04f);
			}

			FramerateManager.instance.SetMode(FramerateManager.Mode.Default);
			FramerateManager.instance.AddDelay(10);

			InputHelper.UnlockInput(randomKey);

			GameSave();

			coroutineDistributeCards = null;
		}

		private void GameStart(bool isWinning)
		{
			if (coroutineAutoComplete != null)
				return;

			if (coroutineDistributeCards != null)
				return;

			// A previous game that was not won is reported as a failed GameOver before its values
			// are wiped.
			if (!gameCompleted && ProfileStorage.gameId > 0)
			{
				Analytics.SendEvent("GameOver", new Dictionary<string, object>()
				{
					{ "gameID", ProfileStorage.gameId },
					{ "isTutorial",  PileDeck.deckcode == DealsContainer.FIRST_DEAL},
					{ "hintUsed", gameplayValues.hintCount },
					{ "undoUsed", gameplayValues.undoCount },
					{ "shuffleType", gameplayValues.isWinning ? SHUFFLE_TYPE_WINNING : SHUFFLE_TYPE_RANDOM },
					{ "timeSpent", gameplayValues.time },
					{ "movesDone", gameplayValues.moves },
					{ "gameSucessed", false },
					{ "scoreType", rulesCurrent.scoringType },
					{ "score", gameplayValues.score },
					{ "highScoreBested", ProfileStorage.scoreBest == gameplayValues.score },
					{ "cardsToDraw", cardsToDraw.ToString() }
				}, EnumPriority.High);
			}

			// Order matters: Reset swaps in new rules and empties the piles, then all cards return
			// to the deck for the rules to set up before the deal.
			Reset();
			GameplayState.Clear();
			cards.ForEach(card => pileDeck.Add(card));
			rulesCurrent.GameStart(pileDeck, isWinning);
			// Set after Reset, which keeps the old value, so the flag belongs to the new deal.
			gameplayValues.isWinning = isWinning;

			ProfileStorage.gameId++;

			DistributeCards();
			// The timer stays paused until Resume is called; the countdown starts below but does
			// not count yet.
			Pause();

			Analytics.SendEvent("GameStart", new Dictionary<string, object>()
			{
				{ "gameID", ProfileStorage.gameId },
				{ "skinCardFace", ProfileStorage.skinFace.name },
				{ "skinCardBack", ProfileStorage.skinBack.name },
				{ "skinBackground", ProfileStorage.skinBackground.name },
				{ "shuffleType", gameplayValues.isWinning ? SHUFFLE_TYPE_WINNING : SHUFFLE_TYPE_RANDOM },
				{ "isTutorial", PileDeck.deckcode == DealsContainer.FIRST_DEAL },
				{ "boost", EngagementConversionHelper.instance.categoryForAnalytics },
				{ "cardsToDraw", cardsToDraw.ToString() },
				{ "scoreType", rulesCurrent.scoringType }
			}, EnumPriority.High);

			coroutineGameplayCountdown = StartCoroutine(GameplayCountdown());
		}

		private void GameStartWinning()
		{
			// A saved state here means a game in progress is being abandoned; it is counted under
			// the previous deal's type, which gameplayValues still holds.
			if (GameplayState.hasSavedState)
			{
				if (gameplayValues.isWinning) ProfileStorage.gameOverWinning++;
				else ProfileStorage.gameOverRandom++;
			}

			ProfileStorage.gameStartWinning++;

			GameStart(true);
		}

		private void GameStartRandom()
		{
			if (GameplayState.hasSavedState)
			{
				if (gameplayValues.isWinning) ProfileStorage.gameOverWinning++;
				else ProfileStorage.gameOverRandom++;
			}

			ProfileStorage.gameStartRandom++;

			GameStart(false);
		}

		/// <summary>
		/// Restarting gives a new gameId, like a new game, but the deck setup is left to
		/// rulesCurrent.GameRestart.
		/// </summary>
		private void GameRestart()
		{
			if (coroutineAutoComplete != null)
				return;

			if (gameplayValues.isWinning) ProfileStorage.gameRestartWinning++;
			else ProfileStorage.gameRestartRandom++;

			Analytics.SendEvent("GameRestart", new Dictionary<string, object>()
			{
				{ "gameID", ProfileStorage.gameId },
				{ "skinCardFace", ProfileStorage.skinFace.name },
				{ "skinCardBack", ProfileStorage.skinBack.name },
				{ "skinBackground", ProfileStorage.skinBackground.name },
				{ "shuffleType", gameplayValues.isWinning ? SHUFFLE_TYPE_WINNING : SHUFFLE_TYPE_RANDOM },
				{ "isTutorial", PileDeck.deckcode == DealsContainer.FIRST_DEAL },
				{ "boost", EngagementConversionHelper.instance.categoryForAnalytics },
				{ "cardsToDraw", cardsToDraw.ToString() },

				{ "hintUsed", gameplayValues.hintCount },
				{ "undoUsed", gameplayValues.undoCount },
				{ "timeSpent", gameplayValues.time },
				{ "movesDone", gameplayValues.moves },
			}, EnumPriority.High);


			Reset();
			GameplayState.Clear();
			cards.ForEach(card => pileDeck.Add(card));
			rulesCurrent.GameRestart(pileDeck);

			ProfileStorage.gameId++;

			DistributeCards();
			Pause();
			GameSave();

			coroutineGameplayCountdown = StartCoroutine(GameplayCountdown());
		}

		private void GameSave()
		{
			// No saving before the timer starts, during the deal, or during auto-complete, when
			// the piles are changing.
			if (coroutineGameplayCountdown == null)
				return;

			if (coroutineDistributeCards != null)
				return;

			if (coroutineAutoComplete != null)
				return;

			GameplayState.Save(pileDeck, pileWaste, pileTable, pileSuit, gameplayValues);

			// Adds the real time since the last save or Reset. Example: start 100, now 130 adds 30
			// and moves the start to 130.
			ProfileStorage.timeGameplay += Time.realtimeSinceStartup - timeGameplayStart;
			timeGameplayStart = Time.realtimeSinceStartup;
		}

		private void GameLoad()
		{
			// Callers must make sure a saved state exists.
			if (!GameplayState.hasSavedState)
				throw new Exception("There is no saved games!");

			Reset();

			int score;
			int time;
			int moves;
			int deckPasses;
			int undoCount;
			int hintCount;
			bool isWinning;

			try
			{
				GameplayState.Load(cards, pileDeck, pileWaste, pileTable, pileSuit,
				out score, out time, out moves, out deckPasses,
				out undoCount, out hintCount, out isWinning);

				pileDeck.SetRefreshAvailability(rulesCurrent.canTurnDeck);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);

				// The broken save is cleared before reloading the scene, so the same failure
				// cannot happen again.
				GameplayState.Clear();

				SceneManager.LoadScene(SceneManager.GetActiveScene().name);
				return;
			}

			gameplayValues.score = score;
			gameplayValues.moves = moves;
			gameplayValues.time = time;
			gameplayValues.deckPasses = deckPasses;
			gameplayValues.undoCount = undoCount;
			gameplayValues.hintCount = hintCount;
			gameplayValues.isWinning = isWinning;

			ApplicationRoot.instance.ScoreChanged(gameplayValues.score);
			ApplicationRoot.instance.TimeChanged(gameplayValues.time);
			ApplicationRoot.instance.MovesChanged(gameplayValues.moves);

			Pause();
			coroutineGameplayCountdown = StartCoroutine(GameplayCountdown());
			// Updates the auto-complete button and catches a loaded game that is already won.
			CheckWin();
		}

		private void Reset()
		{
			gameCompleted = false;
			timeGameplayStart = Time.realtimeSinceStartup;

			for (int i = 0; i < pileSuit.Length; i++)
			{
				// Puts foundations back to 2 active cards; auto-complete raises this to 5.
				pileSuit[i].activeCardsCount = 2;
			}

			winAnimationHelper.Stop();

			// Rules are rebuilt from the current profile flags, so a change of scoring mode takes
			// effect at the next Reset.
			rulesCurrent = GetPlayerScoring();
			pileDeck.SetRefreshAvailability(rulesCurrent.canTurnDeck);

			if (coroutineGameplayCountdown != null)
			{
				StopCoroutine(coroutineGameplayCountdown);
				coroutineGameplayCountdown = null;
			}

			if (coroutineDistributeCards != null)
			{
				StopCoroutine(coroutineDistributeCards);
				coroutineDistributeCards = null;
			}

			rulesCurrent.Reset();
			// isWinning survives the values reset; the caller sets it when it needs to.
			var isWinning = gameplayValues.isWinning;
			gameplayValues.Reset();
			gameplayValues.isWinning = isWinning;

			ApplicationRoot.instance.MovesChanged(gameplayValues.moves);
			ApplicationRoot.instance.ScoreChanged(gameplayValues.score);
			ApplicationRoot.instance.TimeChanged(gameplayValues.time);

			pileDeck.RemoveAll();
			pileWaste.RemoveAll();

			foreach (var item in pileSuit)
				item.RemoveAll();

			foreach (var item in pileTable)
				item.RemoveAll();

			foreach (var card in cards)
			{
				card.Reset();
				// The second argument keeps each card's world position while it is moved under
				// this object.
				card.transform.SetParent(transform, true);
			}
		}

		private IEnumerator GameplayCountdown()
		{
			ApplicationRoot.instance.TimeChanged(gameplayValues.time);

			while (true)
			{
				yield return new WaitForSeconds(1);

				// Paused seconds are skipped, not stored up for later; each counted second also
				// goes to the rules' time scoring.
				if (gamePaused)
					continue;

				gameplayValues.time++;
				rulesCurrent.ScoreTime(1);

				ApplicationRoot.instance.TimeChanged(gameplayValues.time);
			}
		}

		private IEnumerator AutoCompleteGame()
		{
			var randomKey = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
			InputHelper.LockInput(randomKey);

			yield return null;

			for (int i = 0; i < pileSuit.Length; i++)
			{
				pileSuit[i].activeCardsCount = 5;
			}

			FramerateManager.instance.SetMode(FramerateManager.Mode.Max);

			Sounds.Play(EnumSound.AutocompleteLoop, true);

			int cardsCollected = 0;
			// Cards already on the foundations count toward the 52 target.
			Array.ForEach(pileSuit, p => { cardsCollected += p.cardsCount; });

			while (cardsCollected < DECK_CARDS_COUNT)
			{
				bool wasCollected = false;

				// A waste card that cannot reach a foundation may go to the tableau; that move
				// does not count toward the target, so the tableau scan still runs.
				if (pileWaste.cardsCount > 0)
				{
					if (CanMoveCardToFoundations(pileWaste.GetCardLast(), pileSuit))
					{
						wasCollected = TryAutoPlaceCard(pileWaste, foundationsOnly: true, withoutFeedBack: true);
					}
					else
					{
						bool placedToTableu = TryAutoPlaceCard(pileWaste, withoutFeedBack: true);
						if (placedToTableu)
							yield return new WaitForSeconds(DRAW_CARDS_DELAY);
					}
				}

				for (int i = 0; i < pileTable.Length && !wasCollected; i++)
				{
					PileTable tableu = pileTable[i];

					if (tableu.cardsCount == 0)
						continue;

					if (!CanMoveCardToFoundations(tableu.GetCardLast(), pileSuit))
						continue;

					wasCollected = TryAutoPlaceCard(tableu, foundationsOnly: true, withoutFeedBack: true);
				}

				// When nothing reached a foundation, a card is drawn, or the deck is turned if the
				// waste holds more than one card, and the loop tries again.
				if (wasCollected)
				{
					cardsCollected++;
					yield return new WaitForSeconds(AUTOCOMPLETE_CARD_DELAY);
				}
				else
				{
					if (pileDeck.cardsCount > 0)
					{
						DrawCards(null);
						yield return new WaitForSeconds(DRAW_CARDS_DELAY);
					}
					else if (pileWaste.cardsCount > 1)
					{
						TurnDeck(null);
						yield return new WaitForSeconds(DRAW_CARDS_DELAY);
					}

					yield return new WaitForSeconds(AUTOCOMPLETE_CARD_DELAY);
				}
			}

			Sounds.Stop(EnumSound.AutocompleteLoop);

			if (coroutineGameplayCountdown != null)
				StopCoroutine(coroutineGameplayCountdown);

			yield return new WaitForSeconds(1.5f);

			Sounds.Stop(EnumSound.AutocompleteLoop);

			// The handle must be cleared before CheckWin, which does nothing while auto-complete
			// is running.
			coroutineAutoComplete = null;
			CheckWin();

			InputHelper.UnlockInput(randomKey);
		}

		private void OnHintRequested()
		{
			gameplayValues.hintCount++;
			ProfileStorage.hintUsed++;

			hintController.ShowHint(pileDeck, pileWaste, pileTable, pileSuit, rulesCurrent.canTurnDeck, null);
		}

		private void OnHintStopRequested()
		{
			hintController.InterruptHints();
		}

		private void OnStopAllAnimations()
		{
			winAnimationHelper.Stop();
		}

		private void OnUndoRequested()
		{
			// Undo is refused during auto-complete and while the win is shown.
			bool blockUndo = coroutineAutoComplete != null || winInProgress;

			if (blockUndo)
				return;

			hintController.InterruptHints();

			if (undoInProgress)
				return;

			CardAnimationHelper.StopHintAnimations();

			GameplayState.Transition transition = GameplayState.GetTransition(ProfileStorage.gameId);

			if (transition == null)
				return;

			// A transition with no cards, such as a draw from an empty deck or one made only by
			// RecordScore, is handed back and nothing moves.
			if (transition.cards == null || transition.cards.Length == 0)
			{
				GameplayState.AddTransition(ProfileStorage.gameId, transition);
				CheckWin();
				return;
			}

			undoInProgress = true;

			// Reverses the whole stored score change and counts the undo as a move.
			rulesCurrent.ScoreUndo(-transition.scoreDiff);

			gameplayValues.moves++;
			gameplayValues.undoCount++;
			ProfileStorage.undoUsed++;
			ApplicationRoot.instance.MovesChanged(gameplayValues.moves);
			ApplicationRoot.instance.ScoreChanged(gameplayValues.score);

			Pile[] piles = GetComponentsInChildren<Pile>();

			Pile pileFrom = Array.Find(piles, item => item.name == transition.pileFrom);
			Pile pileTo = Array.Find(piles, item => item.name == transition.pileTo);

			var randomKey = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
			InputHelper.LockInput(randomKey);

			// Cards go from pileTo back to pileFrom in the order recorded, so a run keeps its
			// order. The last flight unlocks input and clears undoInProgress.
			Action undoCards = () =>
			{
				if (transition.cards.Length != 0)
				{
					Sounds.Play(EnumSound.CardAutoplaced);
				}

				for (int i = 0; i < transition.cards.Length; i++)
				{
					string cardCode = transition.cards[i];
					Card card = cards.Find(item => item.GetCode() == cardCode);

					Vector3 pos = card.transform.TransformPoint(Vector3.zero);

					pileTo.Remove(card);
					pileFrom.Add(card);

					pileTo.RefreshLayout();
					pileFrom.RefreshLayout();

					if (i == transition.cards.Length - 1)
					{
						CardAnimationHelper.FlyTowards(card, card.transform.InverseTransformPoint(pos), true, () =>
						{
							InputHelper.UnlockInput(randomKey);
							undoInProgress = false;
							CheckWin();
						});
					}
					else
					{
						CardAnimationHelper.FlyTowards(card, card.transform.InverseTransformPoint(pos), true);
					}
				}

				gameplayValues.deckPasses = transition.deckPasses;
				pileDeck.SetRefreshAvailability(rulesCurrent.canTurnDeck);

				GameSave();
			};

			// With no opened cards the move is undone at once; otherwise the cards are closed
			// first and undoCards runs after the last close animation.
			if (transition.cardsOpened == null || transition.cardsOpened.Length == 0)
			{
				undoCards.InvokeSafe();
				return;
			}

			for (int i = 0; i < transition.cardsOpened.Length; i++)
			{
				string cardCode = transition.cardsOpened[i];
				Card card = cards.Find(item => item.GetCode() == cardCode);

				card.Close();

				CardAnimationHelper.AnimateCardClose(card, i == transition.cardsOpened.Length - 1 ? undoCards : null);
			}
		}

		private void OnAutoCompleteRequested()
		{
			if (coroutineAutoComplete != null)
				return;

			coroutineAutoComplete = StartCoroutine(AutoCompleteGame());
		}

		public IGameplayRules GetPlayerScoring()
		{
			// Without ScoringEnabled the Vegas flags are ignored; Vegas takes the cumulative flag,
			// and anything else gets standard rules.
			var flags = PlayerProfile.instance.currentScoringFlags;
			bool scoringEnabled = (flags & ScoringFlags.ScoringEnabled) == ScoringFlags.ScoringEnabled;
			bool isVegas = (flags & ScoringFlags.IsVegas) == ScoringFlags.IsVegas;
			bool isVegasCumulative = (flags & ScoringFlags.IsVegasCumulative) == ScoringFlags.IsVegasCumulative;

			if (!scoringEnabled)
			{
				return new GameplayRulesNone(this, gameplayValues);
			}

			if (isVegas)
			{
				return new GameplayRulesVegas(this, gameplayValues, isVegasCumulative);
			}
			else
			{
				return new GameplayRulesStandard(this, gameplayValues);
			}
		}


#region UNITY

		private void Awake()
		{
			FramerateManager.instance.SetMode(FramerateManager.Mode.Default);
			// Cards are made once here; Reset then leaves every pile empty until a start or load
			// event deals them.
			GenerateCards();

			Reset();

			ApplicationRoot.instance.eventGameStartRandom += GameStartRandom;
			ApplicationRoot.instance.eventGameStartWinning += GameStartWinning;
			ApplicationRoot.instance.eventGameRestart += GameRestart;
			ApplicationRoot.instance.eventGameLoad += GameLoad;
			ApplicationRoot.instance.eventHintRequested += OnHintRequested;
			ApplicationRoot.instance.eventHintStopRequested += OnHintStopRequested;
			ApplicationRoot.instance.eventUndoRequested += OnUndoRequested;
			ApplicationRoot.instance.eventAutoCompleteRequested += OnAutoCompleteRequested;
			ApplicationRoot.instance.eventStopAllAnimations += OnStopAllAnimations;

			CardAnimationHelper.SetUpFlyRootTransform(transform as RectTransform);
		}

		private void OnApplicationPause(bool pauseStatus)
		{
			// The game is saved when the app goes to the background.
			if (pauseStatus)
			{
				GameSave();
			}
		}

#endregion
	}
}
