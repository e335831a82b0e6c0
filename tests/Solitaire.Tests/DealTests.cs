/*
 * Exercises the deal lists in-process. DataStorage keys set the draw mode, the saved indexes and
 * the player category, and each GetWinningDeal or GetDeal result is checked against the bundled
 * Resources lists and the index it stores. Category switches the player category through GamesWon
 * and an optional signal, and Boosts samples that category repeatedly. Sheets are supplied by
 * writing a batchGet-shaped JSON file to the cache folder, loading it by file URI and running the
 * engine briefly.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Solitaire.Tests
{
    /// <summary>DealsContainer: winning lists, boost lists and the difficulty schedule (in-process).</summary>
    [Collection("InProcess")]
    public class DealTests
    {
        private static string[] Lines(string name)
        {
            // Blank lines are dropped, so an index into the result counts deals only.
            return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", name + ".txt")).Where(l => l != "").ToArray();
        }

        private static void Category(string signal)
        {
            DataStorage.SetInt("Engagement.GamesWon", signal == null ? 1 : 0);
            if (signal != null) Dispatcher.SendSignal(signal);
            Assert.NotNull(EngagementConversionHelper.instance);
        }

        [Fact]
        public void WinningDealsServeBundledThenDownloadedAndWaitWhenUsedUp()
        {
            Category(null);
            DataStorage.SetInt("GameplayManager.cardsToDraw", 1);
            DataStorage.SetInt("DealsContainer.dealIndex", 8);
            Assert.Equal(Lines("winningDeals")[9], DealsContainer.GetWinningDeal());
            DealsContainer.Update("dl0\ndl1\n");
            Assert.Equal("dl0", DealsContainer.GetWinningDeal());
            Assert.Equal("dl1", DealsContainer.GetWinningDeal());
            // The two downloaded deals come in order, then an empty string once none is left.
            // After these three deals, served from index 8, the index is 11.
            Assert.Equal("", DealsContainer.GetWinningDeal());
            Assert.Equal(11, DataStorage.GetInt("DealsContainer.dealIndex"));
            // A longer download serves dl2, the one line not yet served.
            DealsContainer.Update("dl0\ndl1\ndl2");
            Assert.Equal("dl2", DealsContainer.GetWinningDeal());

            DataStorage.SetInt("GameplayManager.cardsToDraw", 3);
            DataStorage.DeleteKey("DealsContainer.dealIndex3draw");
            Assert.Equal(Lines("winningDeals3Draw")[0], DealsContainer.GetWinningDeal());
        }

        [Fact]
        public void BoostedPlayersGetTheirOwnListWithoutAdvancingTheIndex()
        {
            DataStorage.SetInt("GameplayManager.cardsToDraw", 1);
            DataStorage.SetInt("DealsContainer.dealIndex", 3);
            Category("BOOST_ACTION");
            Assert.Contains(DealsContainer.GetWinningDeal(), Lines("boostDeals"));
            Category("ANTIBOOST_ACTION");
            Assert.Contains(DealsContainer.GetWinningDeal(), Lines("antiboostDeals"));
            Assert.Equal(3, DataStorage.GetInt("DealsContainer.dealIndex"));
            Category(null);
        }

        // Of 40 category reads after a roll, how many give Boost.
        private static int Boosts(Action roll)
        {
            DataStorage.SetInt("Engagement.GamesWon", 0);
            return Enumerable.Range(0, 40).Count(_ =>
            {
                roll();
                return EngagementConversionHelper.instance.category == EngagementConversionHelper.Category.Boost;
            });
        }

        [Fact]
        public void BoostChancesAreWholePercentagesInTheSignalAndMayBeFractionalInTheSheet()
        {
            // A 1 % boost by signal and a 12.5 % boost in the sheet stay rare.
            Assert.InRange(Boosts(() => Dispatcher.SendSignal("BOOST_CHANCE?boost=1&antiboost=99")), 0, 20);

            string sheet = Path.Combine(Environment.GetEnvironmentVariable("UNITY_CACHE_PATH"), "boost.json");
            // One row for tracker t4, which is set below, with 12.5 and 87.5 in the chance
            // columns.
            File.WriteAllText(sheet, "{\"valueRanges\":[{\"values\":[[\"t4\",\"default\",\"12.5\",\"87.5\",\"\"]]}]}");
            DataStorage.SetString("attribution_tracker_id", "t4");
            GoogleSheetsLoader.Load(new Uri(sheet) + "?ranges=" + EngagementConversionHelper.RANGE);
            // Runs the engine for 0.1 s so the load can finish before the category is read.
            UnityEngine.EngineHost.Run(0.1f);
            // Deleting the boosted key before each read makes the category roll again from the
            // sheet's 12.5 %. About 5 boosts in 40 are expected, well under the bound of 20.
            Assert.InRange(Boosts(() => DataStorage.DeleteKey("EngagementConversionHelper.boosted")), 0, 20);
            DataStorage.DeleteKey("attribution_tracker_id");
            Category(null);
        }

        [Fact]
        public void ScheduleWalksTheDifficultyPoolsWrapsAndFollowsTheBalanceSheet()
        {
            DataStorage.SetInt("GameplayManager.cardsToDraw", 1);
            string[] deals = new string[28];
            int[] next = new int[28];
            for (int i = 0; i < 28; i++)
            {
                deals[i] = DealsContainer.GetDeal(false);
                next[i] = DataStorage.GetInt("DealsContainer.dealRandomItemIndex");
            }
            // After each of the 28 calls the saved index runs 1 to 27 and then goes back to 22
            // rather than 0, so the schedule wraps to a later point.
            Assert.Equal(Enumerable.Range(1, 27).Append(22), next);
            // A pool serves each of its five deals once (its first included), in an order kept across launches.
            Assert.Equal(Lines("d1ef").Order(), new[] { deals[0], deals[2], deals[6], deals[10], deals[14] }.Order());
            Assert.True(DataStorage.HasKey("DealsContent.random"));
            Assert.Contains(deals[1], Lines("d1es"));
            Assert.Contains(deals[3], Lines("d1ms"));
            Assert.Contains(deals[27], Lines("d1ds"));
            Assert.Equal("", deals[25]);  // a used-up pool serves nothing, the schedule moves on

            // The winning schedule (es ef mf df) wraps to its start.
            DataStorage.SetInt("GameplayManager.cardsToDraw", 3);
            // Five calls walk es, ef, mf, df and then es again, leaving the winning index at 1.
            string[] winning = Enumerable.Range(0, 5).Select(_ => DealsContainer.GetDeal(true)).ToArray();
            Assert.Contains(winning[0], Lines("d3es"));
            Assert.Contains(winning[1], Lines("d3ef"));
            Assert.Contains(winning[4], Lines("d3es"));
            Assert.Equal(1, DataStorage.GetInt("DealsContainer.dealWinningItemIndex"));

            // A loaded BALANCE_RANDOM sheet replaces the schedule: rows of classification and next index; a header
            // row and a row without an index are skipped.
            string sheet = Path.Combine(Environment.GetEnvironmentVariable("UNITY_CACHE_PATH"), "balance.json");
            File.WriteAllText(sheet, "{\"valueRanges\":[{\"values\":[[\"class\",\"next\"],[\"ef\"]," + string.Join(",", Enumerable.Repeat("[\"ms\",\"5\"]", 30)) + "]}]}");
            GoogleSheetsLoader.Load(new Uri(sheet) + "?ranges=BALANCE_RANDOM!A1:B1000");
            UnityEngine.EngineHost.Run(0.1f);
            DataStorage.SetInt("GameplayManager.cardsToDraw", 1);
            Assert.Contains(DealsContainer.GetDeal(false), Lines("d1ms"));
            // Every data row is ms with next 5, so whatever row the saved index picks serves a
            // d1ms deal and stores 5.
            Assert.Equal(5, DataStorage.GetInt("DealsContainer.dealRandomItemIndex"));
        }
    }
}
