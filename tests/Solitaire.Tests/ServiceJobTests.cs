/*
 * Drives the app through GameHost one scenario per test, covering the back key, interstitial and
 * banner ads, remote sheet values, consent-gated analytics, the engagement milestone, boosted and
 * downloaded winning deals, pause notifications and sound. Each test builds a host with Game,
 * optionally seeds saved ints and strings, runs scripted commands, then checks the returned log
 * text or the save file. Helpers read that text and JSON: Count tallies occurrences, Line picks
 * the first line with a prefix, and Saved indexes the parsed save file. Web traffic is sent either
 * to a WebServices instance's URL map or to a URL that refuses connections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Solitaire.Tests
{
    /// <summary>
    /// Jobs J21–J29 through the host: back key, ads, remote config sheet, analytics consent, engagement milestones,
    /// boost deals, retention notifications, downloaded winning deals, sound.
    /// </summary>
    public class ServiceJobTests
    {
        /// <summary>
        /// Target for service prefixes when no WebServices is given, so requests fail at once
        /// instead of waiting on a timeout.
        /// </summary>
        private const string Refused = "http://127.0.0.1:1/";

        /// <summary>Online unless offline; without the web services stand-in every web request is refused at once.</summary>
        private static GameHost Game(bool offline = false, WebServices web = null)
        {
            var game = new GameHost();
            // UNITY_URL_MAP is a semicolon-separated list of prefix=replacement pairs; without
            // web, the sheet, reinstall-detector and deals prefixes all point at Refused.
            game.environment["UNITY_URL_MAP"] = web?.urlMap ?? "https://sheets.googleapis.com/=" + Refused +
                ";https://reinstall-detector.example/=" + Refused + ";https://deals.example/=" + Refused;
            if (offline) game.environment["UNITY_OFFLINE"] = "1";
            return game;
        }

        /// <summary>
        /// Re-parses the whole save file on every call, so it always reflects the state after the
        /// latest Run.
        /// </summary>
        private static JToken Saved(GameHost game, string dictionary, string key) => JObject.Parse(game.SaveFile)[dictionary][key];

        private static string Deck(GameHost game) => (string) Saved(game, "dictionaryString", "GameplayState.KEY_DECKCODE");

        /// <summary>
        /// Paths are relative to the test output directory, and blank lines are dropped so Length
        /// is the number of entries.
        /// </summary>
        private static string[] Lines(params string[] path) =>
            File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, Path.Combine(path))).Where(l => l != "").ToArray();

        /// <summary>
        /// Counts non-overlapping matches by how much text removing them takes away: "abab" with
        /// "ab" gives (4 - 0) / 2 = 2.
        /// </summary>
        private static int Count(string text, string part) => (text.Length - text.Replace(part, "").Length) / part.Length;

        /// <summary>
        /// Returns "" instead of null when no line matches, so Assert.Contains fails with a
        /// readable message.
        /// </summary>
        private static string Line(string output, string start) => output.Split('\n').FirstOrDefault(l => l.StartsWith(start)) ?? "";

        [Fact]
        public void EscapeMovesTheAppToTheBack()
        {
            using var game = Game(offline: true);
            Assert.Contains("[android] com.unity3d.player.UnityPlayer.currentActivity.moveTaskToBack(true)", game.Run("key Escape"));
        }

        [Fact]
        public void InterstitialBetweenGamesOfflinePromotionAndGameplayBanner()
        {
            var played = new Dictionary<string, int> { ["ProfileStorage.GAME_ID"] = 4 };
            using (var game = Game())
            {
                game.Seed(played);
                // Enough games played, but the first Random comes before 60 s since start: no ad.
                string output = game.Run("wait 2", "click ButtonPlay", "click ButtonRandom", "wait 61", "click ButtonPlay", "click ButtonRandom");
                // The interstitial's position is kept so the deal start can be checked to come
                // after it.
                int ad = output.IndexOf("[ixvivex] ShowAd(YOUR_FRACTIONAL_MEDIA_INTERSTITIAL_ID)");
                Assert.Equal(1, Count(output, "[ixvivex] ShowAd("));
                Assert.Contains("\"adsProvider\":\"FractionalMedia\"", Line(output, "[unity-analytics] AdsShowInt "));
                // One GameStart from the first deal at launch plus one from each Random click.
                Assert.Equal(3, Count(output, "[audio] GameStart"));
                Assert.True(ad > 0 && output.LastIndexOf("[audio] GameStart") > ad, "the deal starts after the interstitial");
                Assert.Contains("\"adUnitKey\":\"BANNER_GAMEPLAY\",\"adsProvider\":\"FractionalMedia\"", Line(output, "[unity-analytics] AdsShowBn "));
            }

            using (var game = Game(offline: true))
            {
                game.Seed(played);
                string output = game.Run("wait 61", "click ButtonPlay", "click ButtonRandom", "show InterstitialOffline",
                    "click PromoBanner", "click ButtonPromoClose", "show InterstitialOffline");
                // Offline, the promotion banner replaces the network interstitial, so an object
                // shown at this indent means it is open.
                Assert.Contains("\n  PromoBanner (", output);
                int url = output.IndexOf("[url] https://");
                Assert.Equal(2, Count(output, "[audio] GameStart"));
                Assert.True(url > 0 && output.LastIndexOf("[audio] GameStart") > url, "the deal starts when the promotion closes");
                // Once the promotion is closed its object is gone, so the second show reports it
                // as unknown.
                Assert.Contains("[host] unknown object: InterstitialOffline", output);
            }
        }

        [Fact]
        public void SheetValuesAreApplied()
        {
            using var web = new WebServices();
            using var game = Game(web: web);
            // The attribution message carries the tracker id that the sheet's BOOST row matches;
            // pause is what triggers notification scheduling.
            string output = game.Run("wait 2", "send KochavaListener KochavaAttributionListener {\"tracker_id\":\"boosttracker\",\"site\":\"default\"}",
                "click ButtonPlay", "click ButtonRandom", "click ButtonSettings", "click ButtonCloseSettings", "pause");
            // NOTIFICATIONS: two rows, the first after 12 h (the bundled config has three, the first after 24 h).
            Assert.Contains("scheduleNotification(0, 43200, ", output);
            // 259200 is the second row's delay in seconds, and the absence of index 2 shows the
            // sheet's two rows replaced the bundled three.
            Assert.Contains("scheduleNotification(1, 259200, ", output);
            Assert.DoesNotContain("scheduleNotification(2, ", output);
            // MIXPANEL_EVENTS: SettingsClosed is off for Mixpanel only.
            Assert.Contains("[unity-analytics] SettingsClosed ", output);
            Assert.DoesNotContain("[mixpanel] Track SettingsClosed", output);
            // ADS: this version's config is taken; BOOST: the tracker's row boosts and sets its profile;
            // BALANCE_RANDOM: a boosted random deal follows the sheet's schedule (es first, the bundled one starts with ef).
            Assert.Contains("\"version\":\"sheet-1\"", (string) Saved(game, "dictionaryString", "RemoteAppConfig.config"));
            Assert.Equal("boosted", (string) Saved(game, "dictionaryString", "RemoteAppConfig.profile"));
            Assert.Contains("\"boost\":\"Boost\"", Line(output, "[unity-analytics] GameStart {\"gameID\":2,"));
            Assert.Equal(0, (int) Saved(game, "dictionaryInt", "DealsContentd1es")); // its first deal served
        }

        [Fact]
        public void AnalyticsEventsFlowAfterConsent()
        {
            using var game = Game();
            string output = game.Run("wait 1");
            // Consent is the index where the consent query's answer lets the tracker start; events
            // before it must not reach the second logger.
            int asked = output.IndexOf("[ixvivex] IsGDPRRequired()"), consent = output.IndexOf("[kochava] Initialize KOCHAVA_APP_GUID");
            Assert.True(asked > 0 && consent > asked, "Kochava starts after the consent answer");
            Assert.DoesNotContain("[mixpanel] Track ", output.Substring(0, consent));
            foreach (string line in new[] { "[unity-analytics] GameStart {", "[mixpanel] Track GameStart {", "[kochava] SendEvent GameStart {" })
                Assert.Contains(line, output.Substring(consent));
            // The saved consent state shows the answer persisted.
            Assert.Equal(1, (int) Saved(game, "dictionaryInt", "GDPR.state"));
        }

        [Fact]
        public void EngagementMilestoneIsSentOncePerInstall()
        {
            using var web = new WebServices();
            using var game = Game(web: web);
            // Two separate runs of 5 seconds each, so a second send would appear if the milestone
            // were not remembered.
            string output = game.Run("wait 5") + game.Run("wait 5");
            Assert.Equal(1, Count(output, "[unity-analytics] EngagementSessionTime "));
            // The saved flag is what stops a repeat in later sessions.
            Assert.Equal(1, (int) Saved(game, "dictionaryInt", "FirebaseCPE.IS_CPE_AVAILABLE"));
        }

        [Fact]
        public void BoostedPlayerGetsBoostDeals()
        {
            using var game = Game();
            // Boost category stored; the bundled winning difficulty schedule (4 steps) is used up.
            game.Seed(new Dictionary<string, int> { ["EngagementConversionHelper.category"] = 1, ["DealsContainer.dealWinningItemIndex"] = 4 },
                new Dictionary<string, string> { ["EngagementConversionHelper.boosted"] = "Boost" });
            game.Run("wait 2", "click ButtonPlay", "click ButtonWinning", "wait 2");
            // The served deal code must be one of the lines of the bundled boost deals file.
            Assert.Contains(Deck(game), Lines("Resources", "boostDeals.txt"));
        }

        [Fact]
        public void NotificationsScheduledOnPauseCancelledOnResume()
        {
            using var game = Game(offline: true);
            string output = game.Run("pause", "resume");
            // Resume's first cancel marks the boundary; all three schedules must appear before it.
            int resume = output.IndexOf("[android] com.galtano.notifications.Notifications.cancelNotification(0)");
            Assert.Contains("[android] com.galtano.notifications.Notifications.scheduleNotification(0, 86400, \"Solitaire\", " +
                            "\"A new deal is waiting for you. Come back and play!\")", output);
            for (int i = 0; i < 3; i++)
            {
                // InRange with a lower bound of 0 also fails when the schedule is missing, since
                // IndexOf then returns -1.
                Assert.InRange(output.IndexOf($"scheduleNotification({i}, "), 0, resume);
                Assert.Contains($"cancelNotification({i})", output);
            }
        }

        [Fact]
        public void DownloadedWinningDealsFollowTheBundledOnes()
        {
            using var web = new WebServices();
            using var game = Game(web: web);
            // Seeding the last bundled index makes the next winning deal come from the downloaded
            // list, whose first line is expected.
            game.Seed(new Dictionary<string, int> { ["DealsContainer.dealIndex"] = Lines("Resources", "winningDeals.txt").Length - 1 });
            game.Run("wait 2", "click ButtonPlay", "click ButtonWinning", "wait 2");
            Assert.Equal(Lines("data", "deals", "winningDeals.txt")[0], Deck(game));
        }

        [Fact]
        public void TapPlaysSoundUnlessMutedAndMusicFollowsItsToggle()
        {
            using var game = Game(offline: true);
            string output = game.Run("wait 2", "click PileDeck", "click ButtonSettings", "click ToggleSound",
                "click ToggleMusic", "click ToggleMusic", "click ToggleMusic", "click ButtonCloseSettings", "click PileDeck", "show PileWaste");
            // The second deck tap happens after sound is toggled off, so only one tap sound is
            // logged.
            Assert.Equal(1, Count(output, "[audio] DeckTapped"));
            // Both taps still turned a card face up, so the mute only affected sound.
            Assert.Equal(2, Count(output, "\n      Front ("));
            Assert.Equal(new[] { "", " volume 0", " volume 1", " volume 0" }, Music(output));
            // A later run restarts music and applies volume 0 again, so the last toggle state
            // holds.
            Assert.Equal(new[] { "", " volume 0" }, Music(game.Run("wait 1")));
        }

        /// <summary>
        /// "[audio] Music" is 13 characters long, so Substring(13) keeps only what follows it, such
        /// as " volume 0" or "" for a bare music line.
        /// </summary>
        private static string[] Music(string output) =>
            output.Split('\n').Where(l => l.StartsWith("[audio] Music")).Select(l => l.Substring(13)).ToArray();
    }
}
