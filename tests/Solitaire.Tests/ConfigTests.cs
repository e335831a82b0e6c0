/*
 * Drives the remote config engine in-process. Load stores a config of profiles in DataStorage,
 * selects the default profile and reinitialises Antimony, then records the chosen result signals
 * while a test sends trigger signals. The {t4level} token reads the static level field, so a test
 * changes a condition's outcome by setting level between sends. The tests share static engine
 * state, so the InProcess collection runs them one at a time.
 */
using System.Collections.Generic;
using Xunit;

namespace Solitaire.Tests
{
    /// <summary>Antimony: conditions, steps and profiles of the remote config (in-process).</summary>
    [Collection("InProcess")]
    public class ConfigTests
    {
        private static int level;

        static ConfigTests()
        {
            // The getter reads level at each evaluation, not the value it had at registration.
            Antimony.AddDataGetter("{t4level}", () => level);
        }

        private static string Action(string ok, string no, string entrance, string steps)
        {
            return "{'signal_success':'" + ok + "','signal_fail':'" + no + "','strategies':[{'entarnce_signal':'" + entrance +
                   "','is_resettable':false,'steps':[" + steps + "]}]}";
        }

        // Loads a config of profiles (name → actions) as the game does at start, and records the given signals.
        private static List<string> Load(string profiles, params string[] signals)
        {
            // The single quotes of the test strings become double quotes, so the stored config is
            // valid JSON.
            DataStorage.SetString("RemoteAppConfig.config", ("{'version':'t4','profiles':[" + profiles + "]}").Replace('\'', '"'));
            DataStorage.SetString("RemoteAppConfig.profile", "default");
            Antimony.Init();
            var got = new List<string>();
            foreach (string signal in signals) Dispatcher.Subscribe(signal, s => got.Add(s));
            return got;
        }

        [Fact]
        public void ConditionsWithTokensAndAppearancesChooseSuccessOrFail()
        {
            List<string> got = Load("{'profile_name':'default','actions':[" +
                                    Action("T4_OK", "T4_NO", "T4_ASK", "{'showConditions':'{t4level} >= 2 && {#ofappearances} < 2'}") + "]}",
                                    "T4_OK", "T4_NO");
            // At level 1 the condition is false and the expected result is T4_NO. At level 2 the
            // next two sends, one carrying a query, each expect T4_OK. The last two sends add just
            // one T4_NO between them.
            level = 1;
            Dispatcher.SendSignal("T4_ASK");
            level = 2;
            Dispatcher.SendSignal("T4_ASK");
            Dispatcher.SendSignal("T4_ASK?x=1");
            Dispatcher.SendSignal("T4_ASK");
            Dispatcher.SendSignal("T4_ASK");
            Assert.Equal(new[] { "T4_NO", "T4_OK", "T4_OK", "T4_NO" }, got);
            // With level still 2, only the token is replaced and the rest of the expression stays
            // as written.
            Assert.Equal("2 > 1 && 1 < 2", Antimony.FillConditionsString("{t4level} > 1 && 1 < 2"));
        }

        [Fact]
        public void StepsAdvanceOnCompletionAndSetProfileSwitchesTheActions()
        {
            List<string> got = Load(
                "{'profile_name':'default','actions':[" + Action("T4_A", "T4_AF", "T4_GO",
                    "{'showConditions':'true','completionConditions':'{#ofappearances} >= 1'},{'showConditions':'{#ofappearances} < 1'}") + "]}," +
                "{'profile_name':'second','actions':[" + Action("T4_B", "T4_BF", "T4_GO", "{'showConditions':'true'}") + "]}",
                "T4_A", "T4_AF", "T4_B", "T4_BF", "CONFIG_UPDATED");
            // Three sends expect T4_A, T4_A, T4_AF. A SET_PROFILE that names an unknown profile,
            // or none, emits no CONFIG_UPDATED and leaves default active, so the next send still
            // gives T4_AF.
            for (int i = 0; i < 3; i++) Dispatcher.SendSignal("T4_GO");
            Dispatcher.SendSignal("SET_PROFILE?profile=missing");
            Dispatcher.SendSignal("SET_PROFILE");
            Dispatcher.SendSignal("T4_GO");
            Dispatcher.SendSignal("SET_PROFILE?profile=second");
            Dispatcher.SendSignal("T4_GO");
            Assert.Equal(new[] { "T4_A", "T4_A", "T4_AF", "T4_AF", "CONFIG_UPDATED", "T4_B" }, got);
            Assert.Equal("second", DataStorage.GetString("RemoteAppConfig.profile"));
        }
    }
}
