using Xunit;

namespace Solitaire.Tests
{
    /// <summary>Which moves the hint finds and when it stops suggesting the deck, through the host.</summary>
    public class HintTests
    {
        [Fact]
        public void CountsEachMovableCardOnceAndSkipsPointlessMoves()
        {
            // The ace fits four foundations and the waste six two columns (one move each); a king at the bottom of
            // its column and the three that would only swap the fours are not moves.
            using var game = RulesTests.Game("|0_6+|/ / / | /3_7+/2_7+/3_13+/3_4+ 0_3+/2_4+/1_10 2_1+");
            string output = game.Play("click ButtonHint", "show HintText", "show PileTable7", "wait 1.5", "show HintText", "show PileWaste");
            Assert.Contains("HintText \"Move 1 / 2\"", output);
            Assert.Contains("HintText \"Move 2 / 2\"", output);
            Assert.Matches("Spade_Ace\n.*\n.*\n *Highlight", output);
            Assert.Matches("Diamond_Six\n.*\n.*\n *Highlight", output);
        }

        [Fact]
        public void DrawHintRunsOutAfterOnePerStockCardAndNeedsAPassLeftForTheWaste()
        {
            using var classic = RulesTests.Game("2_4||/ / / |1_10 0_10+/ / / / / / ");
            string output = classic.Play("click ButtonHint", "show HintText", "wait 2", "click ButtonHint", "show HintText");
            Assert.Matches("HintText \"Draw From Deck\"[^\"]*HintText \"No More Moves\"", output);

            using var vegas = RulesTests.Game("|0_5+ 2_4+|/ / / |1_10 0_10+/ / / / / / ", "PlayerProfile.ScoringType=3");
            output = vegas.Play("click ButtonHint", "show HintText");
            Assert.Contains("HintText \"No More Moves\"", output);
        }
    }
}
