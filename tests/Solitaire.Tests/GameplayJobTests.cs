/*
 * Plays the gameplay jobs end to end through the host process. Each test makes a GameHost with its
 * own cache and seeds its save file: Game gives a fresh offline start with analytics consent, and
 * SeedGame gives a chosen position. The test then types commands such as wait, click, drag and
 * show and reads the printed text back. Pile and Top parse the blocks that show prints, and other
 * lines give score, moves, audio and analytics events. A second Play on the same GameHost starts
 * from the save the first run left, unless Seed rewrites it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Solitaire.Tests
{
    /// <summary>Jobs J1–J10 (PLAN §1), played through the example host.</summary>
    public class GameplayJobTests
    {
        // The tutorial deal as dealt: PileTable7 from bottom to top (only the top face up); the stock's top card is
        // the Five of Hearts, then the Eight of Hearts and the Seven of Clubs.
        private const string TutorialTable7 = "-Heart_Six -Heart_Three -Diamond_Nine -Club_Ten -Club_Jack -Club_Five Diamond_Jack";

        // An offline host with no saved game; analytics consent given, so events are printed.
        private static GameHost Game()
        {
            var game = new GameHost();
            game.environment["UNITY_OFFLINE"] = "1";
            game.Seed(new Dictionary<string, int> { ["GDPR.state"] = 1 });
            return game;
        }

        private static IEnumerable<string> Expand(string token)
        {
            // Turns a run such as "0_1-3" into 0_1+, 0_2+, 0_3+, with the suit a single digit. Any
            // other token is returned as it stands.
            Match run = Regex.Match(token, @"^(\d)_(\d+)-(\d+)$");
            if (!run.Success) return new[] { token };
            int from = int.Parse(run.Groups[2].Value), to = int.Parse(run.Groups[3].Value);
            return Enumerable.Range(from, to - from + 1).Select(rank => run.Groups[1].Value + "_" + rank + "+");
        }

        // Seeds a saved classic game. A pile lists card codes from bottom to top, "+" for face up; "s_a-b" is the
        // face-up run of ranks a..b of suit s; "*" is every card named nowhere else, face down (the stock by default).
        private static void SeedGame(GameHost game, string[] table, string[] suits = null, string waste = "",
            string deck = "*", Dictionary<string, int> ints = null)
        {
            suits = suits ?? new string[4];
            // Codes are suit_rank, suit 0 to 3 and rank 1 to 13, in that order. The assertions
            // show 0 as Diamond, 1 Heart, 2 Spade and 3 Club, so 2_13 is the Spade King and 3_13,
            // the last code, is the Club King.
            var all = Enumerable.Range(0, 52).Select(i => i / 13 + "_" + (i % 13 + 1)).ToList();
            var specs = table.Concat(suits).Append(waste).Append(deck).Select(s => (s ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries));
            // Collects every card written anywhere, with runs expanded and "+" removed, so "*"
            // hands out exactly the cards left.
            var named = specs.SelectMany(s => s).SelectMany(Expand).Select(c => c.TrimEnd('+')).ToHashSet();
            bool restGiven = false;
            string Pile(string spec)
            {
                var cards = new List<string>();
                foreach (string token in (spec ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries))
                    if (token != "*") cards.AddRange(Expand(token));
                    else if (!restGiven) cards.AddRange(all.Where(c => !named.Contains(c)));
                // Only the first pile holding "*" gets the rest. The initializer below builds the
                // table before the deck, so a "*" in a table pile leaves the default deck empty.
                restGiven |= (spec ?? "").Contains('*');
                // Each card becomes code.1: when face up and code.0: when face down, so "3_1+"
                // gives 3_1.1:.
                return string.Concat(cards.Select(c => c.TrimEnd('+') + (c.EndsWith("+") ? ".1:" : ".0:")));
            }
            const string key = "GameplayState.KEY_";
            // Each table and foundation pile ends with ";", and DECKCODE lists all 52 codes in
            // order.
            var strings = new Dictionary<string, string>
            {
                [key + "PILETABLE"] = string.Concat(table.Select(p => Pile(p) + ";")),
                [key + "PILESUIT"] = string.Concat(suits.Select(p => Pile(p) + ";")),
                [key + "PILEWASTE"] = Pile(waste),
                [key + "PILEDECK"] = Pile(deck),
                [key + "DECKCODE"] = string.Concat(all.Select(c => c + ";"))
            };
            ints = ints ?? new Dictionary<string, int>();
            // Analytics consent is set whatever ints the test passes.
            ints["GDPR.state"] = 1;
            game.Seed(ints, strings);
        }

        // The cards of the n-th shown block of that pile, bottom to top, face-down ones marked "-", "!" after a
        // highlighted one.
        private static string Pile(string output, string pile, int occurrence = 0)
        {
            // A block is the pile name at a line start, maybe followed by a note in parentheses,
            // then the lines indented by two spaces. Carriage returns are removed first so Windows
            // line ends match too.
            var blocks = Regex.Matches(output.Replace("\r", ""), "^" + pile + @"( \(.*\))?\n((  .*\n)*)", RegexOptions.Multiline);
            Assert.True(blocks.Count > occurrence, pile + " not shown:\n" + output);
            // A card entry is its name, a Content line and a Back or Front line, and then an
            // optional Highlight line. An empty pile gives "".
            return string.Join(" ", Regex.Matches(blocks[occurrence].Groups[2].Value,
                    @"^  (\w+_\w+)\n    Content\n      (Back|Front).*\n(      Highlight)?", RegexOptions.Multiline)
                .Select(m => (m.Groups[2].Value == "Back" ? "-" : "") + m.Groups[1].Value + (m.Groups[3].Success ? "!" : "")));
        }

        private static string Top(string output, string pile, int occurrence = 0)
        {
            // Splitting "" gives one empty item, so the top of an empty pile is "" as well.
            return Pile(output, pile, occurrence).Split(' ').Last();
        }

        [Fact]
        public void J1_StartDealsTheTutorialDealOrResumesTheSavedGame()
        {
            using var game = Game();
            // The tutorial deal leaves Club_Four alone in PileTable1. Tapping the stock draws the
            // Heart_Five, so the next start has a move to resume.
            string first = game.Play("wait 2", "show PileTable7", "show PileTable1", "click PileDeck");
            Assert.Equal(TutorialTable7, Pile(first, "PileTable7"));
            Assert.Equal("Club_Four", Pile(first, "PileTable1"));
            Assert.Contains("[unity-analytics] GameStart {\"gameID\":1,", first);

            // The next start loads the saved game (the card drawn stays drawn) and deals nothing.
            string second = game.Play("wait 3", "show PileWaste", "show PileTable7", "show Hud");
            Assert.DoesNotContain("[audio] GameStart", second);
            Assert.Equal("Heart_Five", Pile(second, "PileWaste"));
            Assert.Equal(TutorialTable7, Pile(second, "PileTable7"));
            Assert.Contains("TextMoves \"Moves: 1\"", second);
        }

        [Fact]
        public void J2_RandomDealsANewGame()
        {
            using var game = Game();
            string output = game.Play("wait 2", "click ButtonPlay", "show MenuPlay", "click ButtonRandom", "wait 2",
                "show PileTable1", "show PileTable7");
            // Offline the Play menu offers no winnable deal (J3).
            Assert.Contains("ButtonRandom", output);
            Assert.DoesNotContain("ButtonWinning", output);
            // The tutorial start was game 1, so the first random deal is game 2.
            Assert.Contains("[unity-analytics] GameStart {\"gameID\":2,", output);
            Assert.Matches("GameStart \\{[^\n]*\"shuffleType\":\"Random\",\"isTutorial\":false", output);
            Assert.NotEqual("Club_Four", Pile(output, "PileTable1"));
            string[] table7 = Pile(output, "PileTable7").Split(' ');
            Assert.Equal(7, table7.Length);
            Assert.Equal(6, table7.Count(card => card.StartsWith("-")));
            Assert.NotEqual(TutorialTable7, string.Join(" ", table7));
        }

        [Fact]
        public void J3_WinningDealsTheFirstWinningListDealUnlessVegas()
        {
            using var web = new WebServices();
            using var game = new GameHost();
            game.environment["UNITY_URL_MAP"] = web.urlMap;
            game.Seed(new Dictionary<string, int> { ["PlayerProfile.ScoringType"] = 3 }); // Vegas
            string vegas = game.Play("wait 2", "click ButtonPlay", "show MenuPlay");
            Assert.Contains("ButtonRandom", vegas);
            Assert.DoesNotContain("ButtonWinning", vegas);

            // Seeding again replaces the save, so this run starts with no saved settings and no
            // Vegas scoring.
            game.Seed(new Dictionary<string, int>());
            string output = game.Play("wait 2", "click ButtonPlay", "click ButtonWinning", "wait 2", "show PileTable1", "show PileTable7");
            Assert.Matches("GameStart \\{\"gameID\":2,[^\n]*\"shuffleType\":\"Winning\"", output);
            // winningDeals.txt line 1 ends "…;0_5;3_7;2_10;": the Ten of Spades is dealt first.
            Assert.Equal("Spade_Ten", Pile(output, "PileTable1"));
            Assert.Equal("Heart_Two", Top(output, "PileTable7"));
        }

        [Fact]
        public void J4_RestartDealsTheSameCardsAgain()
        {
            using var game = Game();
            string output = game.Play("wait 2", "click PileDeck", "click Club_Ace", "show PileSuit1",
                "click ButtonPlay", "click ButtonRestart", "wait 2",
                "show PileTable2", "show PileSuit1", "show PileWaste", "show PileTable7", "show Hud");
            // PileSuit1 is shown twice: it holds the ace before the restart and nothing after it.
            // The restart puts the ace back on PileTable2 over the face-down Spade_King and resets
            // the moves to 0.
            Assert.Equal("Club_Ace", Pile(output, "PileSuit1"));
            Assert.Equal("-Spade_King Club_Ace", Pile(output, "PileTable2"));
            Assert.Equal("", Pile(output, "PileSuit1", 1));
            Assert.Equal("", Pile(output, "PileWaste"));
            Assert.Equal(TutorialTable7, Pile(output, "PileTable7"));
            Assert.Contains("TextMoves \"Moves: 0\"", output);
        }

        [Fact]
        public void J5_StockDrawsOneOrThreeAndTurnsBackWithThePassPenalty()
        {
            using var game = new GameHost();
            game.environment["UNITY_OFFLINE"] = "1";
            // One pile takes every unnamed card face down, with the Spade King face up on top. The
            // named waste and stock cards stay out of it.
            string[] table = { "* 2_13+" };
            // Draw one: every pass costs 100.
            SeedGame(game, table, waste: "1_5+ 3_7+", deck: "1_8", ints: new Dictionary<string, int> { ["GameplayState.KEY_SCORE"] = 150 });
            // The stock holds only Heart_Eight, and the first tap draws it. The second tap finds
            // the stock empty and turns the waste back, so 150 - 100 = 50. The third tap draws
            // Heart_Five.
            string one = game.Play("click PileDeck", "show PileWaste", "click PileDeck", "show PileWaste", "show Hud",
                "click PileDeck", "show PileWaste");
            Assert.Equal("Club_Seven Heart_Eight", Pile(one, "PileWaste"));
            Assert.Equal("", Pile(one, "PileWaste", 1));
            Assert.Contains("TextScore \"Score: 50\"", one);
            Assert.Equal("Heart_Five", Pile(one, "PileWaste", 2)); // the stock is in its first order again

            // Draw three: three cards per tap; the third pass and later cost 20.
            SeedGame(game, table, waste: "1_5+ 3_7+", deck: "1_8 0_9 2_10", ints: new Dictionary<string, int>
            {
                ["GameplayState.KEY_SCORE"] = 150, ["GameplayState.KEY_DECKPASSES"] = 2, ["GameplayManager.cardsToDraw"] = 3
            });
            // The stock holds Heart_Eight, Diamond_Nine and Spade_Ten from bottom to top, so one
            // tap moves all three, the top one first. The second tap is the third pass: 150 - 20 =
            // 130.
            string three = game.Play("click PileDeck", "show PileWaste", "click PileDeck", "show PileWaste", "show Hud");
            Assert.Equal("Club_Seven Spade_Ten Diamond_Nine Heart_Eight", Pile(three, "PileWaste"));
            Assert.Equal("", Pile(three, "PileWaste", 1));
            Assert.Contains("TextScore \"Score: 130\"", three);
        }

        [Fact]
        public void J6_DragToAFoundationAndAColumnAndAnIllegalDropGoesBack()
        {
            using var game = Game();
            // Club_Ace leaves PileTable2 and Club_Two leaves PileTable4, and Diamond_Jack goes
            // from PileTable7 onto Club_Queen. Diamond_Ten cannot go on Club_Four and returns to
            // PileTable5. The turned cards are Spade_King, Club_Queen and Club_Five.
            string output = game.Play("wait 2", "drag Club_Ace PileSuit1", "drag Diamond_Ten PileTable1",
                "drag Club_Two PileSuit1", "drag Diamond_Jack PileTable4",
                "show PileSuit1", "show PileTable1", "show PileTable2", "show PileTable4", "show PileTable5", "show PileTable7", "show Hud");
            Assert.Equal("Club_Ace Club_Two", Pile(output, "PileSuit1"));
            Assert.Equal("Spade_King", Pile(output, "PileTable2")); // turned when the ace left
            Assert.Equal("Club_Four", Pile(output, "PileTable1"));
            Assert.Equal("-Heart_Jack -Heart_King -Club_King -Club_Six Diamond_Ten", Pile(output, "PileTable5"));
            Assert.Contains("[audio] CardDropped", output);
            Assert.Equal("-Spade_Nine -Spade_Two Club_Queen Diamond_Jack", Pile(output, "PileTable4"));
            Assert.Equal("Club_Five", Top(output, "PileTable7"));
            // +10 +10 to the foundation, +5 for each of the three turned cards; three moves.
            Assert.Contains("TextScore \"Score: 35\"", output);
            Assert.Contains("TextMoves \"Moves: 3\"", output);
        }

        [Fact]
        public void J7_TapMovesACardShakesABlockedOneAndTurnsAFaceDownTop()
        {
            using var game = new GameHost();
            game.environment["UNITY_OFFLINE"] = "1";
            // PileTable1 takes the 48 unnamed cards face down under Club_Ace, so the face-down
            // card below it is Club_King (3_13). Spade_King lies alone and face down in
            // PileTable2, and the stock is empty.
            SeedGame(game, new[] { "* 3_1+", "2_13", "1_9+", "3_8+" }, deck: "");
            // Heart_Nine has no legal move and is only shaken, then Club_Eight goes onto it. The
            // ace goes to a foundation, which turns Club_King, and clicking the face-down
            // Spade_King turns it.
            string output = game.Play("click Heart_Nine", "show PileTable3", "click Club_Eight", "click Club_Ace",
                "click Spade_King", "show PileTable1", "show PileTable2", "show PileTable3", "show PileTable4", "show PileSuit1", "show Hud");
            Assert.Equal("Heart_Nine", Pile(output, "PileTable3"));
            Assert.Contains("[audio] CardDropped", output);
            Assert.Equal("Heart_Nine Club_Eight", Pile(output, "PileTable3", 1));
            Assert.Equal("", Pile(output, "PileTable4"));
            Assert.Equal("Club_Ace", Pile(output, "PileSuit1"));
            Assert.Equal("Club_King", Top(output, "PileTable1"));
            Assert.Equal("Spade_King", Pile(output, "PileTable2"));
            // +10 to the foundation, +5 for each turned card; the column move and the turn are moves, the shake is not.
            Assert.Contains("TextScore \"Score: 20\"", output);
            Assert.Contains("TextMoves \"Moves: 3\"", output);
        }

        [Fact]
        public void J8_UndoPutsTheCardsBackClosesTheTurnedCardAndCosts2()
        {
            using var game = Game();
            // The two taps send Club_Ace and Club_Two to PileSuit1 and turn Spade_King and
            // Club_Queen: 10 + 5 + 10 + 5 = 30. The undo puts Club_Two back on PileTable4 and
            // turns Club_Queen face down again.
            string output = game.Play("wait 2", "click Club_Ace", "click Club_Two", "show Hud", "click ButtonUndo",
                "show PileSuit1", "show PileTable4", "show Hud", "click Club_Two", "show PileSuit1");
            Assert.Contains("TextScore \"Score: 30\"", output);
            Assert.Equal("Club_Ace", Pile(output, "PileSuit1"));
            Assert.Equal("-Spade_Nine -Spade_Two -Club_Queen Club_Two", Pile(output, "PileTable4"));
            // 30 - 15 (the move and the turn) - 2; the undo counts as a move.
            Assert.Contains("TextScore \"Score: 13\"", output);
            Assert.Contains("TextMoves \"Moves: 3\"", output);
            // Input is free again after an undo that closed a card (Play fails on "[host] input dropped").
            Assert.Equal("Club_Ace Club_Two", Pile(output, "PileSuit1", 1));
        }

        [Fact]
        public void J9_HintHighlightsAMoveElseDrawFromDeckElseNoMoreMoves()
        {
            using var game = new GameHost();
            game.environment["UNITY_OFFLINE"] = "1";
            // PileTable1 holds Club_Ace alone, and PileTable2 has Heart_Ace face down under
            // Spade_Five. The stock gets every other card face down.
            SeedGame(game, new[] { "3_1+", "1_1 2_5+" }); // a face-down card, so no auto-complete offer
            // Once the ace is on its foundation, the only help left is the stock. Its top card,
            // Club_King (3_13, the last unnamed code), is highlighted while still face down.
            string output = game.Play("click ButtonHint", "show HintController", "show PileTable1",
                "wait 2", "click Club_Ace", "click ButtonHint", "show HintController", "show PileDeck",
                "wait 0.6", "click ButtonHint", "show PileDeck");
            Assert.Contains("HintText \"Move 1 / 1\"", output);
            Assert.Equal("Club_Ace!", Pile(output, "PileTable1"));
            Assert.Contains("HintText \"Draw From Deck\"", output);
            Assert.Equal("-Club_King!", Top(output, "PileDeck"));
            // Asked again while the last highlight fades out: the same card is highlighted again.
            Assert.Equal("-Club_King!", Top(output, "PileDeck", 1));

            // One pile takes every unnamed card face down under Spade_Five and the stock is empty,
            // so no move is left.
            SeedGame(game, new[] { "* 2_5+" }, deck: "");
            string none = game.Play("click ButtonHint", "show HintController");
            Assert.Contains("HintText \"No More Moves\"", none);
        }

        [Fact]
        public void J10_AutoCompleteFromAnAllFaceUpPositionEndsInAWin()
        {
            using var game = new GameHost();
            game.environment["UNITY_OFFLINE"] = "1";
            // Every tableau card face up: the Play menu opens with the offer at load.
            SeedGame(game, new[] { "0_13+ 3_12+", "1_13+ 2_12+", "2_13+", "3_13+" },
                new[] { "0_1-12", "1_1-12", "2_1-11", "3_1-11" });
            // The tableau holds the four kings and two queens and the foundations hold the other
            // 46 cards, so every card is named and the stock is empty. Auto-complete needs six
            // moves, one per card.
            string output = game.Play("show MenuPlay", "click ButtonAutoComplete", "wait 6",
                "show PileSuit1", "show PileSuit2", "show PileSuit3", "show PileSuit4", "show PileTable1");
            Assert.Contains("ButtonAutoComplete", output);
            string[] suits = { "Diamond", "Heart", "Spade", "Club" };
            // Each foundation must hold 13 cards of its suit, ending with the King. PileSuit1 to
            // PileSuit4 hold Diamond, Heart, Spade and Club, the suits of codes 0 to 3.
            for (int i = 0; i < 4; i++)
                Assert.Matches("^(" + suits[i] + "_\\w+ ){12}" + suits[i] + "_King$", Pile(output, "PileSuit" + (i + 1)));
            Assert.Equal("", Pile(output, "PileTable1"));
            Assert.Matches("GameOver \\{[^\n]*\"gameSucessed\":true", output);
            // After the win the saved deck code is empty. Spaces are removed so the match does not
            // depend on how the save file is formatted.
            Assert.Contains("\"GameplayState.KEY_DECKCODE\":\"\"", game.SaveFile.Replace(" ", ""));
        }
    }
}
