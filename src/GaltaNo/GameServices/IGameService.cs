/*
 * Game service contract that checks authentication and achievement loading, starts authentication,
 * reports scores and achievement progress as a double percentage, and shows the leaderboard and
 * achievements screens.
 */
using UnityEngine;

namespace GaltaNo.GameServices
{
    public interface IGameService
    {
		bool		IsAuthCompleted();
        bool		IsAuthenticated();
        bool		IsAchievementsLoaded();

        void		ReportScore(int score);
        void		Authenticate();
        void		ShowLeaderboardUI();
        void		ShowAchievementsUI();
        void		ReportAchievementProgress(string achievementID, double percentCompleted);
    }
}
