/*
 * Plays whole game sessions through GameHost, a host driven by text commands such as click, wait,
 * show and send, and checks both the printed log and the JSON save file. Game builds an offline
 * host from seeded int and string settings, and NearWin seeds it with a classic position one move
 * from a win. Each test feeds commands to Run or Play and inspects the returned text. Saved reads
 * one key from a named dictionary of the save file, and Line picks out a single log line, so a
 * check can be limited to one analytics event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Solitaire.Tests
{
    /// <summary>Jobs J11–J20 (PLAN §1) played through the example host.</summary>
    public class SessionJobTests
    {
        /// <summary>
        /// Expected store-page log line; the rate test requires it on both sides of the rate
        /// dialog, once from the settings button and once from the dialog's own rate button.
        /// </summary>
        private const string StoreUrl = "[url] https://play.google.com/store/apps/details?id=com.example.solitaire";

        // An offline host; analytics consent given (GDPR.state Accepted) so events are printed.
        private static GameHost Game(Dictionary<string, int> ints = null, Dictionary<string, string> strings = null)
        {
            var game = new GameHost();
            game.environment["UNITY_OFFLINE"] = "1";
            ints = ints ?? new Dictionary<string, int>();
            // Set after the caller's dictionary is taken, so consent is given even when a caller
            // passes its own GDPR.state; a dictionary passed in is changed in place.
            ints["GDPR.state"] = 1;
            game.Seed(ints, strings);
            return game;
        }

        // Face-up cards suit_from..suit_to in the save format.
        private static string Run(int suit, int from, int to)
        {
            // Range takes a start and a count, so to - from + 1 makes the run inclusive: Run(2, 3,
            // 5) gives "2_3.1:2_4.1:2_5.1:", each card ending in .1 and a colon with nothing else
            // between cards.
            return string.Concat(Enumerable.Range(from, to - from + 1).Select(rank => suit + "_" + rank + ".1:"));
        }

        // A classic game one move before the win: 51 cards on the foundations, the King of Clubs in the waste,
        // score 100 after 50 s and 60 moves.
        private static GameHost NearWin(Dictionary<string, int> ints = null)
        {
            ints = ints ?? new Dictionary<string, int>();
            ints["GameplayState.KEY_SCORE"] = 100;
            ints["GameplayState.KEY_TIME"] = 50;
            ints["GameplayState.KEY_MOVES"] = 60;
            // Four foundation strings joined by ';' with a trailing ';': suits 0 to 2 run from 1
            // to 13 and suit 3 stops at 12, so the only card left is 3_13 in the waste, the
            // Club_King the tests click.
            return Game(ints, new Dictionary<string, string>
            {
                ["GameplayState.KEY_DECKCODE"] = "seeded",
                ["GameplayState.KEY_PILESUIT"] = Run(0, 1, 13) + ";" + Run(1, 1, 13) + ";" + Run(2, 1, 13) + ";" + Run(3, 1, 12) + ";",
                ["GameplayState.KEY_PILEWASTE"] = "3_13.1:"
            });
        }

        private static JToken Saved(GameHost game, string dictionary, string key)
        {
            // Json.NET's JObject indexer yields null for an absent key, which the NotNull check on
            // UINewTheme.shown relies on; an absent dictionary makes the second index throw
            // instead.
            return JObject.Parse(game.SaveFile)[dictionary][key];
        }

        private static string Line(string output, string start)
        {
            // Ordinal prefix match on each log line; First throws if no line matches, so a missing
            // event fails the test rather than handing an empty string to Contains.
            return output.Split('\n').First(line => line.StartsWith(start, StringComparison.Ordinal));
        }

        [Fact]
        public void WinAddsTheTimeBonusSavesTheRecordAndReportsIt()
        {
            using var game = NearWin();
            string output = game.Run("click Club_King", "wait 3", "show TextScore");
            // 100 + 10 for the foundation + the time bonus 700000 / 50 s.
            Assert.Contains("TextScore \"Score: 14110\"", output);
            Assert.Contains("\"gameSucessed\":true", Line(output, "[unity-analytics] GameOver "));
            Assert.Contains("[social] ReportProgress ACHIEVEMENT_ID_BEGINNER 100", output);
            Assert.Equal(14110, (int)Saved(game, "dictionaryInt", "ProfileStorage.SCORE"));
            // The 60 seeded moves plus the winning click.
            Assert.Equal(61, (int)Saved(game, "dictionaryInt", "ProfileStorage.MOVES"));
            // NearWin leaves gamesWon unset, so this one win makes it 1.
            Assert.Equal(1, (int)Saved(game, "dictionaryInt", "PlayerStorage.gamesWon"));
        }

        // Fault: the first move after a resume saves while GameplayState.savesEnabled is still false (it starts
        // false and only an animation's Unlock sets it), so the save is deferred; the winning card's fly animation
        // then replays it after the win's GameplayState.Clear, writing the won position back. The next start
        // reloads it and wins again (the time bonus is added a second time).
        [Fact]
        public void WonGameIsNotResumedOnTheNextStart()
        {
            using var game = NearWin();
            game.Run("click Club_King", "wait 3");
            // The second Run is the next start; a King of Clubs in PileSuit4 there would mean the
            // won position was loaded again.
            Assert.DoesNotContain("Club_King", game.Run("show PileSuit4"));
        }

        [Fact]
        public void HudShowsClassicAndVegasScores()
        {
            using var classic = Game();
            // The tutorial deal: the Ace of Clubs goes up (+10) and turns the King of Spades (+5).
            Assert.Contains("TextScore \"Score: 15\"", classic.Run("wait 2", "click Club_Ace", "show TextScore"));

            // ScoringType 3 is the value the settings test finds saved after ToggleVegas.
            using var vegas = Game(new Dictionary<string, int> { ["PlayerProfile.ScoringType"] = 3 });
            // No card is moved: the -52 is already on the HUD right after the deal.
            Assert.Contains("TextScore \"Score: -52\"", vegas.Run("wait 2", "show TextScore"));
        }

        [Fact]
        public void SettingsTogglesShowTheNoticeAndRestartTheDealOnClose()
        {
            using var game = Game();
            string output = game.Run("wait 2", "click Club_Ace", "click ButtonSettings", "show PanelCumulative",
                "click ToggleVegas", "click ToggleSound", "show Settings", "click ButtonCloseSettings", "wait 1",
                "show Hud", "show PileTable2");
            // Cut the output at the Settings block so the later checks cannot match the earlier
            // PanelCumulative query; if the block is missing, IndexOf gives -1 and Substring
            // throws.
            string settings = output.Substring(output.IndexOf("\nSettings\n", StringComparison.Ordinal));
            // Before ToggleVegas the cumulative panel does not exist; after it the Settings block
            // lists it.
            Assert.Contains("[host] unknown object: PanelCumulative", output);
            Assert.Contains("PanelVegas\n    ToggleVegas\n      Checkmark", settings);
            Assert.Contains("PanelCumulative\n    ToggleVegasCumulative", settings);
            Assert.Contains("NoticeRestart \"The changes apply to a new deal\"", settings);
            Assert.Contains("ToggleSound\n    Label", settings);
            // Closed with changes: the same deal again, now with the Vegas entry fee.
            Assert.Contains("TextScore \"Score: -52\"\n  TextTime \"Time: 0:00\"\n  TextMoves \"Moves: 0\"", output);
            // Club_Ace had gone to a foundation, so finding it after the last PileTable2 shows the
            // deal was restarted from its beginning.
            Assert.Contains("Club_Ace", output.Substring(output.LastIndexOf("PileTable2", StringComparison.Ordinal)));
            Assert.Equal(3, (int)Saved(game, "dictionaryInt", "PlayerProfile.ScoringType"));
            // Toggling sound off stores a sound volume of 0.
            Assert.Equal(0f, (float)Saved(game, "dictionaryFloat", "SoundManager.volumeSounds"));
        }

        [Fact]
        public void ChosenCardBackShowsOnTheCardsAndAfterARestart()
        {
            using var game = Game();
            // Each skin screen clears the placeholder from its list first (with Destroy deferred, as in Unity).
            string output = game.Run("wait 2", "click ButtonSettings", "click ButtonBackgrounds", "click ButtonBackgroundsDone",
                "click ButtonFaces", "click ButtonFacesDone", "click ButtonBacks", "show BacksList", "click BacksList/Red",
                "show PreviewBack", "click ButtonPreviewDone", "show ImageBack", "show PileTable7");
            // Flat must be the list's first child once the placeholder has been removed.
            Assert.Contains("BacksList\n  Flat", output);
            Assert.DoesNotContain("Placeholder", output);
            Assert.Contains("PreviewBack (Back_Red)", output);
            Assert.Contains("ImageBack (Back_Red)", output);
            Assert.Contains("      Back (Back_Red)", output);
            // Only the text after the last PileTable7 is checked, so the dealt cards, not just the
            // preview and the settings image, must show the red back.
            Assert.DoesNotContain("Back_Flat)", output.Substring(output.LastIndexOf("PileTable7", StringComparison.Ordinal)));

            // A new Run is a restart; the red back must come back from storage.
            output = game.Run("show PileTable7");
            Assert.Contains("      Back (Back_Red)", output);
            Assert.DoesNotContain("(Back_Flat)", output);
        }

        [Fact]
        public void WinOffersANewBackgroundToPreviewOrLeaveForLater()
        {
            // Default counts as used, so Green is the background offered.
            using var game = NearWin(new Dictionary<string, int> { ["SkinBackground.Default_used"] = 0 });
            string output = game.Run("click Club_King", "wait 3", "show NewThemePreview", "click ButtonNewThemePreview",
                "show PreviewBackground", "click ButtonPreviewCancel", "click ButtonLater", "show NewTheme");
            Assert.Contains("NewThemePreview (Background_Green)", output);
            Assert.Contains("PreviewBackground (Background_Green)", output);
            Assert.Contains("[host] unknown object: NewTheme", output);
            // Leaving with Later still records that the offer was shown.
            Assert.NotNull(Saved(game, "dictionaryInt", "UINewTheme.shown"));

            // The last offer's time was stored under another region setting than the device's now.
            using var german = NearWin(new Dictionary<string, int> { ["SkinBackground.Default_used"] = 0 });
            JObject save = JObject.Parse(german.SaveFile);
            // The stored offer time is replaced with a month/day/year text before the host
            // switches to a German locale, so the offer must still appear when that text is read
            // under another culture.
            save["dictionaryString"]["UINewTheme.time"] = "03/14/2024 17:05:06";
            // Overwrites the save file in the host's cache folder that the next Play loads.
            File.WriteAllText(Path.Combine(german.cache, "data.ds"), save.ToString());
            german.environment["LANG"] = "de_DE.UTF-8";
            Assert.Contains("NewThemePreview (Background_Green)", german.Play("click Club_King", "wait 3", "show NewThemePreview"));
        }

        [Fact]
        public void RulesOpenFromSettingsAndCloseWithDone()
        {
            using var game = Game();
            string output = game.Run("wait 2", "click ButtonSettings", "click ButtonRules", "show Rules",
                "click ButtonRulesDone", "show Rules", "show ButtonRules");
            Assert.Contains("RulesText \"Build the four foundations", output);
            // After Done the Rules panel is gone while the settings button that opens it remains.
            Assert.Contains("[host] unknown object: Rules", output);
            Assert.Contains("ButtonRules\n  Label \"Rules\"", output);
        }

        [Fact]
        public void ShareCallsTheAndroidShareAndItsCallbackSetsShowOff()
        {
            using var game = Game();
            string output = game.Run("wait 2", "click ButtonSettings", "click ButtonShare");
            Assert.Contains("[android] com.unity3d.player.UnityPlayer.currentActivity.share.shareContent(\"Try Best Solitaire!\"", output);
            // Sharing only calls out to Android; the achievement waits for the callback.
            Assert.DoesNotContain("ACHIEVEMENT_ID_SHOW_OFF 100", output);

            // send delivers the share result to AndroidReceiver as the native side would, which
            // reports the SocialShare event and the achievement.
            output = game.Run("send AndroidReceiver CallbackHandler share");
            Assert.Contains("\"shareType\":\"Sent\"", Line(output, "[unity-analytics] SocialShare "));
            Assert.Contains("[social] ReportProgress ACHIEVEMENT_ID_SHOW_OFF 100", output);
        }

        [Fact]
        public void AchievementsAreReportedOnStartAndShownFromSettings()
        {
            // 25 games played is half of the Novice achievement; the first deal then makes it 26.
            using var game = Game(new Dictionary<string, int> { ["ProfileStorage.GAME_ID"] = 25 });
            string output = game.Run("wait 2", "click ButtonSettings", "click ButtonAchievements");
            Assert.Contains("[social] Authenticate", output);
            int start = output.IndexOf("[social] ReportProgress ACHIEVEMENT_ID_NOVICE 50\n", StringComparison.Ordinal);
            // The 50 report must come before the GameStart sound, so it is sent at start-up and
            // not by the deal; IndexOf gives -1 when it is absent.
            Assert.True(start >= 0 && start < output.IndexOf("[audio] GameStart", StringComparison.Ordinal));
            // 25 giving 50 and 26 giving 52 fit a target of 50 games played.
            Assert.Contains("[social] ReportProgress ACHIEVEMENT_ID_NOVICE 52\n", output);
            Assert.Contains("[social] ShowAchievementsUI", output);
        }

        [Fact]
        public void RateUsOpensTheStoreAndTheThirdWinShowsTheRateDialog()
        {
            // Both backgrounds used: no new theme offer over the dialog.
            using var game = NearWin(new Dictionary<string, int>
            {
                ["PlayerStorage.gamesWon"] = 2, ["SkinBackground.Default_used"] = 0, ["SkinBackground.Green_used"] = 0
            });
            // Rate Us is pressed before the win; with gamesWon seeded at 2 the winning click is
            // the third win.
            string output = game.Run("click ButtonSettings", "click ButtonRateUs", "click ButtonCloseSettings",
                "click Club_King", "wait 3", "show RateDialog", "click ButtonRate", "show RateDialog");
            // Splitting on the dialog header gives exactly two parts only if the dialog was shown
            // once; the store line must then appear before it and after it, and the second show
            // must find the dialog closed.
            string[] parts = output.Split("RateDialog\n  TextRateTitle \"Rate us\"");
            Assert.Equal(2, parts.Length);
            Assert.Contains(StoreUrl, parts[0]);
            Assert.Contains(StoreUrl, parts[1]);
            Assert.Contains("[host] unknown object: RateDialog", parts[1]);
        }

        [Fact]
        public void QuitAndResumeKeepThePositionAndACorruptSaveIsDropped()
        {
            using var game = Game();
            string before = game.Run("wait 2", "click Club_Ace", "wait 3", "show Hud", "show PileSuit1", "show PileTable2");
            string after = game.Run("show Hud", "show PileSuit1", "show PileTable2");
            // Keep the shown blocks from Hud up to and including the newline before the next log
            // line that starts with '[', so the resumed session can be compared against the same
            // text.
            string shown = before.Substring(before.IndexOf("Hud\n", StringComparison.Ordinal));
            shown = shown.Substring(0, shown.IndexOf("\n[", StringComparison.Ordinal) + 1);
            Assert.Contains("TextMoves \"Moves: 1\"", shown);
            Assert.Contains("Club_Ace", shown);
            // The second Run is a fresh start, so matching HUD and piles mean the move, the move
            // count and the foundation were saved and reloaded.
            Assert.Contains(shown, after);

            using var corrupt = Game(null, new Dictionary<string, string>
            {
                ["GameplayState.KEY_DECKCODE"] = "seeded", ["GameplayState.KEY_PILETABLE"] = "0_1"
            });
            corrupt.Run();
            // The position cannot be restored, so the saved deck code is cleared to "" and a new
            // game is dealt.
            Assert.Equal("", (string)Saved(corrupt, "dictionaryString", "GameplayState.KEY_DECKCODE"));
            string fresh = corrupt.Run("wait 1", "show TextMoves", "show PileTable7");
            Assert.Contains("TextMoves \"Moves: 0\"\n", fresh);
            // The new deal shows card faces with the default skin.
            Assert.Contains("Front (Default_diamondJack)", fresh);

            // A save file cut short (the app killed while writing it): the game starts afresh and saves again.
            using var cut = Game();
            // Only the first 20 characters of the save are kept, so the JSON cannot be parsed;
            // GAME_ID 1 afterwards shows a new game was counted and saved.
            File.WriteAllText(Path.Combine(cut.cache, "data.ds"), cut.SaveFile.Substring(0, 20));
            Assert.Contains("TextMoves \"Moves: 0\"\n", cut.Run("wait 2", "show TextMoves"));
            Assert.Equal(1, (int)Saved(cut, "dictionaryInt", "ProfileStorage.GAME_ID"));
        }
    }
}
