using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Solitaire.Tests
{
    /// <summary>Scoring, deck-pass and placement rules, played through the host from seeded positions.</summary>
    public class RulesTests
    {
        // An offline host with a saved game "deck|waste|suit1/…/suit4|table1/…/table7" (bottom to top): cards are
        // suit_rank, "+" when face up, "s_a-b" the face-up ranks a..b of suit s; unnamed cards are left out.
        // values: "KEY=n …", a bare KEY meaning GameplayState.KEY_<KEY>; undo: the stored undo stack of game 5.
        internal static GameHost Game(string piles, string values = "", string undo = "")
        {
            string Cards(string pile) => string.Concat(pile.Split(' ', System.StringSplitOptions.RemoveEmptyEntries).SelectMany(card =>
            {
                Match run = Regex.Match(card, @"^(\d)_(\d+)-(\d+)$");
                return run.Success
                    ? Enumerable.Range(int.Parse(run.Groups[2].Value), int.Parse(run.Groups[3].Value) - int.Parse(run.Groups[2].Value) + 1)
                        .Select(rank => run.Groups[1].Value + "_" + rank + ".1::")
                    : new[] { card.TrimEnd('+') + (card.EndsWith("+") ? ".1::" : ".0::") };
            }));
            string[] p = piles.Split('|');
            var strings = new Dictionary<string, string>
            {
                ["GameplayState.KEY_PILEDECK"] = Cards(p[0]), ["GameplayState.KEY_PILEWASTE"] = Cards(p[1]),
                ["GameplayState.KEY_PILESUIT"] = string.Concat(p[2].Split('/').Select(s => Cards(s) + ";")),
                ["GameplayState.KEY_PILETABLE"] = string.Concat(p[3].Split('/').Select(s => Cards(s) + ";")),
                ["GameplayState.KEY_DECKCODE"] = "seeded", ["GameplayState.UNDO_STATE"] = undo
            };
            var ints = new Dictionary<string, int> { ["ProfileStorage.GAME_ID"] = 5, ["GameplayState.KEY_GAMEID"] = 5 };
            foreach (string[] pair in values.Split(' ', System.StringSplitOptions.RemoveEmptyEntries).Select(v => v.Split('=')))
                ints[pair[0].Contains('.') ? pair[0] : "GameplayState.KEY_" + pair[0]] = int.Parse(pair[1]);
            var game = new GameHost();
            game.environment["UNITY_OFFLINE"] = "1";
            game.Seed(ints, strings);
            return game;
        }

        // Every value shown by "show TextScore" / "show Hud", in order.
        internal static int[] Scores(string output)
        {
            return Regex.Matches(output, "TextScore \"Score: (-?\\d+)\"").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
        }

        // The cards of the first shown block of that pile, bottom to top, "-" before a face-down one.
        internal static string Pile(string output, string pile)
        {
            var blocks = Regex.Matches(output, "^(?<i> *)" + pile + @"( \(.*\))?\n(?<c>(\k<i>  .*\n)*)", RegexOptions.Multiline);
            return string.Join(" ", Regex.Matches(blocks[0].Groups["c"].Value, @"(\w+_\w+)\n *Content\n *(Back|Front)")
                .Select(m => (m.Groups[2].Value == "Back" ? "-" : "") + m.Groups[1].Value));
        }

        [Fact]
        public void ClassicScoresFromFoundationWasteAndRunsAndUndoesTheClampedDiff()
        {
            using var game = Game("|1_6+|2_1-2/ / / |3_7+/0_3+/1_9 0_10+/3_13+/1_12+ 2_11+/ / ", "SCORE=10");
            string output = game.Play("drag Spade_Two Diamond_Three", "show TextScore", "click ButtonUndo", "show TextScore",
                "click Heart_Six", "show TextScore", "drag Heart_Queen Club_King", "show Hud", "show PileSuit1", "show PileTable4");
            // -15 stops at 0 and records -10; the undo gives back 10 less 2; waste to column +5; a run scores nothing.
            Assert.Equal(new[] { 0, 8, 13, 13 }, Scores(output));
            Assert.Equal("Spade_Ace Spade_Two", Pile(output, "PileSuit1"));
            Assert.Equal("Club_King Heart_Queen Spade_Jack", Pile(output, "PileTable4"));
            Assert.Contains("TextMoves \"Moves: 4\"", output);
        }

        [Fact]
        public void VegasScoresFoundationMovesOnlyAndUndoesWithoutPenalty()
        {
            using var game = Game("|1_6+|2_1-2/ / / |3_7+/0_3+/1_9 2_3+/1_10 0_10+/ / / ", "SCORE=-52 PlayerProfile.ScoringType=3");
            string output = game.Play("drag Spade_Two Diamond_Three", "show TextScore", "click ButtonUndo", "show TextScore",
                "click Heart_Six", "show TextScore", "click Spade_Three", "show TextScore", "show PileTable3");
            Assert.Equal(new[] { -57, -52, -52, -47 }, Scores(output));
            Assert.Equal("Heart_Nine", Pile(output, "PileTable3"));

            // Cumulative: an undo takes the running total back too, and each deal charges 52 to it. With the winning
            // list used up (offline), each deal is shuffled.
            using var cumulative = Game("|1_6+|2_1-2/ / / |3_7+/0_3+/1_9 2_3+/1_10 0_10+/ / / ",
                "SCORE=-52 PlayerProfile.ScoringType=7 GameplayRulesVegas.cumulativeScoreVegas=-52 DealsContainer.dealIndex=9");
            output = cumulative.Play("drag Spade_Two Diamond_Three", "click ButtonUndo", "drag Spade_Two Diamond_Three", "click ButtonUndo",
                "click ButtonPlay", "click ButtonRandom", "wait 2", "show Hud", "show PileTable7",
                "click ButtonPlay", "click ButtonRandom", "wait 2", "show PileTable7");
            Assert.Equal(new[] { -104 }, Scores(output));
            Assert.NotEqual(Pile(output, "PileTable7"), Pile(output.Substring(output.LastIndexOf("\nPileTable7")), "PileTable7"));
        }

        [Fact]
        public void DeckPassesAreFreeUntilTheThirdInDrawThreeAndLimitedInVegas()
        {
            const string waste = "|0_5+|/ / / |1_10 0_10+/ / / / / / ";
            using var classic = Game(waste, "SCORE=50 DECKPASSES=1 GameplayManager.cardsToDraw=3");
            // Free pass, its undo restores the pass count (so the next pass is free again), then the third costs 20.
            string output = classic.Play("click PileDeck", "show TextScore", "click ButtonUndo", "show TextScore", "show PileWaste",
                "click PileDeck", "show TextScore", "click PileDeck", "click PileDeck", "show TextScore");
            Assert.Equal(new[] { 50, 48, 48, 28 }, Scores(output));
            Assert.Equal("Diamond_Five", Pile(output, "PileWaste"));

            using var vegas1 = Game(waste, "SCORE=-52 PlayerProfile.ScoringType=3");
            output = vegas1.Play("click PileDeck", "show PileDeck", "show PileWaste");
            Assert.Contains("ResetIcon (DeckResetBlocked)", output);
            Assert.Equal("Diamond_Five", Pile(output, "PileWaste"));

            using var vegas3 = Game(waste, "SCORE=-52 DECKPASSES=1 PlayerProfile.ScoringType=3 GameplayManager.cardsToDraw=3");
            output = vegas3.Play("show PileDeck", "click PileDeck", "click PileDeck", "click PileDeck", "show PileDeck", "show PileWaste");
            Assert.Contains("ResetIcon (DeckReset)\n", output);
            Assert.Contains("ResetIcon (DeckResetBlocked)", output);
            Assert.Equal("Diamond_Five", Pile(output, "PileWaste"));
        }

        [Fact]
        public void ClassicTimeCosts2Per10SecondsOnceACardIsTouchedAndAQuickWinGetsTheCappedBonus()
        {
            using var game = Game("||0_1-13/1_1-13/2_1-13/3_1-11|3_13+/3_12+/ / / / / ", "SCORE=50");
            // Every column is face up, so the Play menu offers auto-complete at load; it is closed first.
            string output = game.Play("click ButtonCancel", "wait 10", "show TextScore", "click Club_Queen", "wait 20",
                "show Hud", "click Club_King", "show TextScore");
            // No time runs before the first touch; +10, then -2 twice in 21 s; +10 and 700000 / 25 for a win under 25 s.
            Assert.Equal(new[] { 50, 56, 28066 }, Scores(output));
            Assert.Contains("TextTime \"Time: 0:21\"", output);
        }

        [Fact]
        public void ColumnsTakeAlternateColoursOneRankDownAndKingsOnEmptyFoundationsTakeTheSuitUp()
        {
            using var game = Game("||2_1+/ / / |3_7+/2_6+/1_5+/1_9 0_13+ 2_12+/ /1_2+/1_10 0_10+");
            string output = game.Play("drag Spade_Six Club_Seven", "drag Heart_Five Club_Seven", "drag Spade_Six PileTable5",
                "drag Heart_Five PileSuit2", "drag Heart_Two PileSuit1", "drag Diamond_King PileTable5", "drag Spade_Queen PileSuit1",
                "show GameplayManager");
            Assert.Equal("Club_Seven", Pile(output, "PileTable1"));
            Assert.Equal("Spade_Six", Pile(output, "PileTable2"));
            Assert.Equal("Heart_Five", Pile(output, "PileTable3"));
            Assert.Equal("Heart_Nine", Pile(output, "PileTable4"));
            Assert.Equal("Diamond_King Spade_Queen", Pile(output, "PileTable5"));
            Assert.Equal("Heart_Two", Pile(output, "PileTable6"));
            Assert.Equal("Spade_Ace", Pile(output, "PileSuit1"));
            Assert.Equal("", Pile(output, "PileSuit2"));
        }
    }
}
