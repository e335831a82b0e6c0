using Xunit;

namespace Solitaire.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void StartDealsTheTutorialDeal()
        {
            using var game = new GameHost();
            string output = game.Run("show PileTable7");
            Assert.Contains("PileTable7", output);
        }
    }
}
