using UnityEngine;

namespace GaltaNo.GameServices
{
    /// <summary>
    /// Google Play Games through Unity's Social API. Inside GaltaNo.* the name Social is the
    /// GaltaNo.Social namespace, so the engine class is written in full.
    /// </summary>
    public class GameServiceGoogle : IGameService
    {
        private readonly string appId;
        private bool authCompleted;
        private bool achievementsLoaded;

        public GameServiceGoogle(string appId)
        {
            this.appId = appId;
        }

        public bool IsAuthCompleted()
        {
            return authCompleted;
        }

        public bool IsAuthenticated()
        {
            return UnityEngine.Social.localUser.authenticated;
        }

        public bool IsAchievementsLoaded()
        {
            return achievementsLoaded;
        }

        public void ReportScore(int score)
        {
            UnityEngine.Social.ReportScore(score, GPGSIds.leaderboard_top_players, success => { });
        }

        /// <summary>
        /// The achievements are loaded once sign-in succeeds; a failed sign-in still completes.
        /// </summary>
        public void Authenticate()
        {
            Debug.Log("GameServiceGoogle.Authenticate: " + appId);
            UnityEngine.Social.localUser.Authenticate(success =>
            {
                authCompleted = true;
                if (success)
                    UnityEngine.Social.LoadAchievements(achievements => achievementsLoaded = true);
            });
        }

        public void ShowLeaderboardUI()
        {
            UnityEngine.Social.ShowLeaderboardUI();
        }

        public void ShowAchievementsUI()
        {
            UnityEngine.Social.ShowAchievementsUI();
        }

        public void ReportAchievementProgress(string achievementID, double percentCompleted)
        {
            UnityEngine.Social.ReportProgress(achievementID, percentCompleted, success => { });
        }
    }
}
