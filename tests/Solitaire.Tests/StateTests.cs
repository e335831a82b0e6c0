/*
 * Drives GameplayState and DataStorage directly inside the test process, checking how moves are
 * kept for undo and how piles and score are saved. The InProcess collection runs these tests one
 * after another with one shared cache folder and Dispatcher wired to Antimony's delegates, because
 * GameplayState keeps its data in static storage. That is why the undo test clears the state first
 * and the Clear test sets the keys it reads. Move builds a one-card waste-to-table transition with
 * a chosen score change.
 */
using System;
using System.IO;
using Assets.Scripts;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Solitaire.Tests
{
    /// <summary>GameplayState: the saved piles and the undo stack in DataStorage.</summary>
    [Collection("InProcess")]
    public class StateTests
    {
        /// <summary>The game keeps static state: in-process tests run one at a time on one fresh cache folder.</summary>
        [CollectionDefinition("InProcess", DisableParallelization = true)]
        public class InProcess : ICollectionFixture<InProcess>, IDisposable
        {
            /// <summary>
            /// Created a single time for the whole collection, since xUnit builds a collection
            /// fixture once.
            /// </summary>
            private readonly string cache = Directory.CreateTempSubdirectory("solitaire-inproc-").FullName;

            public InProcess()
            {
                // Set in the constructor, ahead of every test in the collection.
                Environment.SetEnvironmentVariable("UNITY_CACHE_PATH", cache);
                // Added once here; a second subscription of the same handler would deliver each
                // signal twice.
                Antimony.sendSignal += Dispatcher.SendSignal;
                Antimony.subscribe += Dispatcher.Subscribe;
                Antimony.unsubscribe += Dispatcher.Unsubscribe;
            }

            public void Dispose()
            {
                // Recursive delete; an IOException, such as a file still open, is swallowed so
                // teardown cannot fail the run.
                try { Directory.Delete(cache, true); } catch (IOException) { }
            }
        }

        private static GameplayState.Transition Move(string card, int scoreDiff = 0)
        {
            return new GameplayState.Transition { cards = new[] { card }, pileFrom = "PileWaste", pileTo = "PileTable1", scoreDiff = scoreDiff };
        }

        [Fact]
        public void UndoStackBelongsToOneGameAndPopsNewestFirst()
        {
            // Static storage may still hold an earlier test's data, so the stack is cleared before
            // expecting null.
            GameplayState.Clear();
            Assert.Null(GameplayState.GetTransition(7));
            GameplayState.AddTransition(7, Move("0_1", 10));
            GameplayState.AddTransition(7, Move("1_2", -15));
            // Records are joined with ';' in push order, so the second entry is the 1_2 move.
            string[] stored = DataStorage.GetString("GameplayState.UNDO_STATE").Split(';');
            Assert.Equal(2, stored.Length);
            Assert.Contains("\"1_2\"", stored[1]);

            // Asking with another game id returns null without dropping game 7's stack, as the
            // next pop shows.
            Assert.Null(GameplayState.GetTransition(8));
            // Pops newest first: the 1_2 move with -15 comes back before 0_1.
            GameplayState.Transition last = GameplayState.GetTransition(7);
            Assert.Equal(new[] { "1_2" }, last.cards);
            Assert.Equal(-15, last.scoreDiff);
            Assert.Equal("PileTable1", last.pileTo);

            // A transition recorded for another game drops the old stack.
            GameplayState.AddTransition(9, Move("2_3"));
            // Popping the only record empties game 9's stack, and game 7's records stay gone.
            Assert.Equal("2_3", GameplayState.GetTransition(9).cards[0]);
            Assert.Null(GameplayState.GetTransition(9));
            Assert.Null(GameplayState.GetTransition(7));
        }

        [Fact]
        public void AMoveSavesThePilesAndPushesItsRecordWithTheScoreAndTheTurnedCard()
        {
            // A deck-to-waste record already on the stack; the new records must be appended after
            // it, not replace it.
            const string old = "{\"cards\":[\"0_4\"],\"pileFrom\":\"PileDeck\",\"pileTo\":\"PileWaste\",\"cardsOpened\":null,\"scoreDiff\":0,\"deckPasses\":0}";
            using var game = RulesTests.Game("2_9|1_6+|2_1-2/ / / |3_7+/1_9 2_3+/1_10 0_10+/ / / / ", "SCORE=10", old);
            game.Play("click Spade_Three", "click PileDeck");
            var saved = JObject.Parse(game.SaveFile);
            // The foundation move scores 15 and lists 1_9 as turned; the deck click scores 0, so
            // 10 + 15 + 0 gives the saved 25.
            Assert.Equal(old + ";{\"cards\":[\"2_3\"],\"pileFrom\":\"PileTable2\",\"pileTo\":\"PileSuit1\",\"cardsOpened\":[\"1_9\"],\"scoreDiff\":15,\"deckPasses\":0}" +
                         ";{\"cards\":[\"2_9\"],\"pileFrom\":\"PileDeck\",\"pileTo\":\"PileWaste\",\"cardsOpened\":null,\"scoreDiff\":0,\"deckPasses\":0}",
                (string)saved["dictionaryString"]["GameplayState.UNDO_STATE"]);
            Assert.Equal("2_1.1::2_2.1::2_3.1::;;;;", (string)saved["dictionaryString"]["GameplayState.KEY_PILESUIT"]);
            // 1_9 now ends in .1 as a face-up card, while 1_10 under 0_10 keeps .0.
            Assert.Equal("3_7.1::;1_9.1::;1_10.0::0_10.1::;;;;;", (string)saved["dictionaryString"]["GameplayState.KEY_PILETABLE"]);
            Assert.Equal("1_6.1::2_9.1::", (string)saved["dictionaryString"]["GameplayState.KEY_PILEWASTE"]);
            Assert.Equal(25, (int)saved["dictionaryInt"]["GameplayState.KEY_SCORE"]);
        }

        [Fact]
        public void ClearDropsTheSavedGameAndItsUndoStack()
        {
            DataStorage.SetString("GameplayState.KEY_DECKCODE", "0_1;");
            GameplayState.AddTransition(3, Move("0_1"));
            // A deck code alone makes hasSavedState true.
            Assert.True(GameplayState.hasSavedState);
            GameplayState.Clear();
            Assert.False(GameplayState.hasSavedState);
            // Clear also removes the undo stack pushed for game 3.
            Assert.Null(GameplayState.GetTransition(3));
        }
    }
}
