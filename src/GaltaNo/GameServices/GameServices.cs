/*
 * Keeps a static list of game services and forwards each call to every one of them, in the order
 * they were connected.
 */
using System.Collections.Generic;

namespace GaltaNo.GameServices
{
    /// <summary>
    /// Fans every call out to the connected game services, in the order they were connected.
    /// </summary>
    public static class GameServices
    {
        private static readonly List<IGameService> services = new List<IGameService>();

        public static void Connect(IGameService service)
        {
            // There is no duplicate check: a service connected twice gets every call twice, and a
            // service connected after Authenticate is not signed in by that earlier call.
            services.Add(service);
        }

        public static void Authenticate()
        {
            foreach (var service in services)
                service.Authenticate();
        }

        /// <summary>
        /// Each service gets the same score; none is skipped when another has not signed in.
        /// </summary>
        public static void ReportScore(int score)
        {
            foreach (var service in services)
                service.ReportScore(score);
        }

        public static void ReportAchievementProgress(string achievementID, double percentCompleted)
        {
            foreach (var service in services)
                service.ReportAchievementProgress(achievementID, percentCompleted);
        }

        public static void ShowAchievementsUI()
        {
            foreach (var service in services)
                service.ShowAchievementsUI();
        }

        public static void ShowLeaderboardUI()
        {
            foreach (var service in services)
                service.ShowLeaderboardUI();
        }
    }
}
