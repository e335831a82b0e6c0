/*
 * Persists an unfinished game and its undo history through DataStorage. Save writes each pile as a
 * string of card codes with open flags, plus the counters from GameplayValues. Load rebuilds the
 * piles from those strings using a list of existing cards, and a stored deal code is what marks a
 * saved game as present. While any lock key is held, Save only keeps its latest request, which
 * runs when the last key is released. AddTransition and GetTransition keep a stack of
 * JSON-serialized moves tied to a game id, so history from another game is never returned.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Assets.Scripts
{
    public static class GameplayState
    {
        /// <summary>
        /// Keys of callers currently blocking saves. A duplicate key counts once, so one Unlock
        /// with that key releases it.
        /// </summary>
        private static readonly HashSet<int> lockKeys = new HashSet<int>();
        public static bool hasSavedState
        {
            get
            {
                // Only the deal code decides this; Clear empties it, so any pile data left behind
                // is ignored.
                string cachedDeckcode = DataStorage.GetString(KEY_DECKCODE, string.Empty);
                return !string.IsNullOrEmpty(cachedDeckcode);
            }
        }

        const string KEY_UNDO_STATE = "GameplayState.UNDO_STATE";
        const string KEY_DECKCODE = "GameplayState.KEY_DECKCODE";
        const string KEY_SCORE = "GameplayState.KEY_SCORE";
        const string KEY_MOVES = "GameplayState.KEY_MOVES";
        const string KEY_DECKPASSES = "GameplayState.KEY_DECKPASSES";
        const string KEY_UNDOCOUNT = "GameplayState.KEY_UNDOCOUNT";
        const string KEY_TIME = "GameplayState.KEY_TIME";
        const string KEY_HINTCOUNT = "GameplayState.KEY_HINTCOUNT";
        const string KEY_ISWINNING = "GameplayState.KEY_ISWINNING";
        const string KEY_PILEDECK = "GameplayState.KEY_PILEDECK";
        const string KEY_PILESUIT = "GameplayState.KEY_PILESUIT";
        const string KEY_PILETABLE = "GameplayState.KEY_PILETABLE";
        const string KEY_PILEWASTE = "GameplayState.KEY_PILEWASTE";
        const string KEY_GAMEID = "GameplayState.KEY_GAMEID";
        
        /// <summary>
        /// Starts false, so every Save is only queued until Lock or Unlock runs with no keys held.
        /// </summary>
        static bool savesEnabled;
        /// <summary>
        /// Only the latest blocked Save is kept, each one replacing the one before.
        /// </summary>
        static Action saveAction;

        public static void Lock(int? lockKey = null)
        {
            if (lockKey != null && !lockKeys.Contains(lockKey.Value))
            {
                lockKeys.Add(lockKey.Value);
            }

            // Calling Lock with no key while nothing is held turns saving on.
            savesEnabled = lockKeys.Count == 0;
        }

        public static void Unlock(int? lockKey = null)
        {
            if (lockKey != null && lockKeys.Contains(lockKey.Value))
            {
                lockKeys.Remove(lockKey.Value);
            }

            bool savesUnlocked = lockKeys.Count == 0;

            // Nothing happens when saving is already on or another key is still held. Otherwise
            // the queued save runs once and is dropped.
            if (savesEnabled || !savesUnlocked) return;

            savesEnabled = savesUnlocked;

            saveAction.InvokeSafe();
            saveAction = null;
        }

        public static void Clear()
        {
            saveAction = null;
            // Only the deal code and undo history are emptied. Pile and counter keys stay, but
            // Load stops at hasSavedState.
            DataStorage.SetString(KEY_DECKCODE, string.Empty);
            DataStorage.SetString(KEY_UNDO_STATE, string.Empty);
            DataStorage.Save();
        }

        public static bool Load(
            List<Card> cards,
            PileDeck pileDeck,
            PileWaste pileWaste,
            PileTable[] pileTable,
            PileSuit[] pileSuit,
            out int score,
            out int time,
            out int moves,
            out int deckPasses,
            out int undoCount,
            out int hintCount,
            out bool isWinning)
        {
            // All outputs are set first, so every early return leaves them at zero and false.
            score = time = moves = deckPasses = undoCount = hintCount = 0;
            isWinning = false;

            if (!hasSavedState)
                return false;

            // The deal code goes back into the static field that GameRestart redeals from.
            PileDeck.deckcode = DataStorage.GetString(KEY_DECKCODE, string.Empty);

            // Entries are a code, a dot and a flag, where 1 means open. RemoveEmptyEntries drops
            // the empty pieces left by the doubled colon that Save writes.
            string[] deckArr = DataStorage.GetString(KEY_PILEDECK, string.Empty).Split(new[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string cardStr in deckArr)
            {
                string[] cardPair = cardStr.Split(new[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);

                string cardCode = cardPair[0];
                // Cards are matched by code in the supplied list. An unknown code ends the load
                // with false, and cards already added stay in their piles.
                Card card = cards.Find(item => item.GetCode() == cardCode);

                if (card == null) return false;

                bool opened = cardPair[1] == "1";
                if (opened)
                {
                    card.Open(false);
                }

				pileDeck.Add(card);
            }

			pileDeck.RefreshDeck();

            string[] wasteArr = DataStorage.GetString(KEY_PILEWASTE, string.Empty).Split(new[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string cardStr in wasteArr)
            {
                string[] cardPair = cardStr.Split(new[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);

                string cardCode = cardPair[0];
                Card card = cards.Find(item => item.GetCode() == cardCode);

                if (card == null) return false;

                bool opened = cardPair[1] == "1";
                if (opened)
                {
                    card.Open(false);
                }

                pileWaste.Add(card);
            }

            // Split without removing empties, so part N belongs to pile N. Save ends every pile
            // with ';', so 7 piles give 8 parts, and the empty last part is skipped by the bounds
            // check.
            string[] tableArr = DataStorage.GetString(KEY_PILETABLE, string.Empty).Split(';');
            for (int index = 0; index < tableArr.Length; index++)
            {
                // Stored stacks beyond the number of given piles are ignored; fewer stacks leave
                // the later piles empty.
                if (index >= pileTable.Length) continue;

                string[] tableStack = tableArr[index].Split(new[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
                PileTable pile = pileTable[index];

                foreach (string cardStr in tableStack)
                {
                    string[] cardPair = cardStr.Split(new[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);

                    string cardCode = cardPair[0];
                    Card card = cards.Find(item => item.GetCode() == cardCode);

                    if (card == null) return false;

                    bool opened = cardPair[1] == "1";
                    if (opened)
                    {
                        card.Open(false);
                    }

                    pile.Add(card);
                }
            }

            string[] suitArr = DataStorage.GetString(KEY_PILESUIT, string.Empty).Split(';');
            for (int index = 0; index < suitArr.Length; index++)
            {
                if (index >= pileSuit.Length) continue;

                string[] suitStack = suitArr[index].Split(new[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
                PileSuit pile = pileSuit[index];

                foreach (string cardStr in suitStack)
                {
                    string[] cardPair = cardStr.Split(new[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);

                    string cardCode = cardPair[0];
                    Card card = cards.Find(item => item.GetCode() == cardCode);

                    if (card == null) return false;

                    bool opened = cardPair[1] == "1";
                    if (opened)
                    {
                        card.Open(false);
                    }

                    pile.Add(card);
                }
            }

            // Counters are read only after every pile has loaded, so a failed load returns zeros.
            score = DataStorage.GetInt(KEY_SCORE, 0);
            moves = DataStorage.GetInt(KEY_MOVES, 0);
            time = DataStorage.GetInt(KEY_TIME, 0);
            deckPasses = DataStorage.GetInt(KEY_DECKPASSES, 0);
            undoCount = DataStorage.GetInt(KEY_UNDOCOUNT, 0);
            hintCount = DataStorage.GetInt(KEY_HINTCOUNT, 0);
            isWinning = DataStorage.GetInt(KEY_ISWINNING, 0) == 1;

            return true;
        }

        public static void Save(PileDeck pileDeck, PileWaste pileWaste, PileTable[] pileTable, PileSuit[] pileSuit, GameplayValues gameplayValues)
        {
            if (!savesEnabled)
            {
                // The closure holds the pile references, so when it finally runs it writes the
                // state at that moment, not at the time of this call.
                saveAction = () => Save(pileDeck, pileWaste, pileTable, pileSuit, gameplayValues);

                return;
            }

            // A save that runs clears any queued one, so Unlock will not repeat it.
            saveAction = null;

            List<Card> cards = pileDeck.GetCardList();
            StringBuilder str = new StringBuilder();

            foreach (Card card in cards)
            {
                // The flag argument already carries a colon, so each card ends in two colons; Load
                // discards the empty piece between them.
                str.AppendFormat("{0}.{1}:", card.GetCode(), card.opened ? "1:" : "0:");
            }

            DataStorage.SetString(KEY_PILEDECK, str.ToString());

            cards = pileWaste.GetCardList();
            str = new StringBuilder();

            foreach (Card card in cards)
            {
                str.AppendFormat("{0}.{1}:", card.GetCode(), card.opened ? "1:" : "0:");
            }

            DataStorage.SetString(KEY_PILEWASTE, str.ToString());

            str = new StringBuilder();

            foreach (PileSuit pile in pileSuit)
            {
                cards = pile.GetCardList();

                foreach (Card card in cards)
                {
                    str.AppendFormat("{0}.{1}:", card.GetCode(), card.opened ? "1:" : "0:");
                }

                // Each foundation ends with ';', even the last, so an empty pile still keeps its
                // place in the order.
                str.Append(";");
            }

            DataStorage.SetString(KEY_PILESUIT, str.ToString());

            str = new StringBuilder();

            foreach (PileTable pile in pileTable)
            {
                cards = pile.GetCardList();

                foreach (Card card in cards)
                {
                    str.AppendFormat("{0}.{1}:", card.GetCode(), card.opened ? "1:" : "0:");
                }

                str.Append(";");
            }

            DataStorage.SetString(KEY_PILETABLE, str.ToString());

            // Writing the deal code is what makes hasSavedState true.
            DataStorage.SetString(KEY_DECKCODE, PileDeck.deckcode);
            DataStorage.SetInt(KEY_SCORE, gameplayValues.score);
            DataStorage.SetInt(KEY_MOVES, gameplayValues.moves);
            DataStorage.SetInt(KEY_TIME, gameplayValues.time);
            DataStorage.SetInt(KEY_DECKPASSES, gameplayValues.deckPasses);
            DataStorage.SetInt(KEY_UNDOCOUNT, gameplayValues.undoCount);
            DataStorage.SetInt(KEY_HINTCOUNT, gameplayValues.hintCount);
            DataStorage.SetInt(KEY_ISWINNING, gameplayValues.isWinning ? 1 : 0);
            
            // All keys are written before a single DataStorage.Save call.
            DataStorage.Save();
        }

        public static void AddTransition(int curGameId, Transition transition)
        {
            // This is -1 when no game id has been stored yet.
            int oldGameId = DataStorage.GetInt(KEY_GAMEID, -1);

            string[] undoList = (DataStorage.GetString(KEY_UNDO_STATE, string.Empty))
                .Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);

            // A different game id, or a missing history key, starts a fresh list and discards the
            // old game's moves.
            List<string> list = oldGameId != curGameId || !DataStorage.HasKey(KEY_UNDO_STATE) ? new List<string>() : new List<string>(undoList);

            int index = list.Count;
            while (--index > -1)
            {
                if (string.IsNullOrEmpty(list[index]))
                {
                    list.RemoveAt(index);
                }
            }

            // Each transition is one JSON string. Entries are joined with ';' and the newest is
            // last.
            list.Add(JsonUtility.ToJson(transition));

            DataStorage.SetInt(KEY_GAMEID, curGameId);
            DataStorage.SetString(KEY_UNDO_STATE, string.Join(";", list.ToArray()));

            DataStorage.Save();
        }

        public static Transition GetTransition(int curGameId)
        {
            int oldGameId = DataStorage.GetInt(KEY_GAMEID, -1);
            // History from another game is never returned.
            if (oldGameId != curGameId || !DataStorage.HasKey(KEY_UNDO_STATE))
            {
                return null;
            }

            List<string> list = new List<string>(DataStorage.GetString(KEY_UNDO_STATE, string.Empty)
                .Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries));

            int index = list.Count;
            while (--index > -1)
            {
                if (string.IsNullOrEmpty(list[index]))
                {
                    list.RemoveAt(index);
                }
            }

            if (list.Count == 0)
            {
                return null;
            }

            // Takes the newest entry, so undo runs last-in first-out. The shortened list is saved
            // before the entry is returned.
            string transitionJson = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);

            DataStorage.SetString(KEY_UNDO_STATE, string.Join(";", list.ToArray()));
            DataStorage.Save();

            return JsonUtility.FromJson<Transition>(transitionJson);
        }

        /// <summary>
        /// One recorded move as kept in the undo history: card and pile identifiers as strings, the
        /// score change and the deck pass count.
        /// </summary>
        [System.Serializable]
        public class Transition
        {
            public string[] cards;
            public string pileFrom;
            public string pileTo;
            public string[] cardsOpened;
            public int scoreDiff;
            public int deckPasses;
        }
    }
}
