/*
 * Keeps achievement progress on the game services in step with play. Init hooks application
 * events: a win increments a stored completed-game counter, sharing stores a flag, and restarts or
 * new games only resubmit. ReportAll rebuilds all six achievements from stored and profile values,
 * so it can be called any number of times. Init adds handlers with +=, so calling it twice doubles
 * every report.
 */
using System;
using GaltaNo;
using GaltaNo.GameServices;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public static class Achievement
{
	public static void Init()
	{
		ApplicationRoot.instance.eventGameWin += OnGameWin;
		ApplicationRoot.instance.eventGameRestart += ReportAll;
		ApplicationRoot.instance.eventGameStartRandom += ReportAll;
		ApplicationRoot.instance.eventGameStartWinning += ReportAll;
		ApplicationRoot.instance.eventSocialSharing += OnSocialSharing;
		ApplicationRoot.instance.eventAchievementsRequested += OnShowAchievements;
	}

	public static void ReportAll()
	{
		// Skipped reports aren't lost, because progress is recomputed from stored values on the
		// next call.
		if (!Social.localUser.authenticated)
		{
			return;
		}

		var completedGames = DataStorage.GetInt(KEY_COMPLETED_GAMES, 0);
		// Progress is min(value, target) / target * 100; for NOVICE, gameId 25 gives 50 and
		// anything above 50 caps at 100.
		GameServices.ReportAchievementProgress(BEGINNER, Math.Min(completedGames, 1d) / 1d * 100d);
		GameServices.ReportAchievementProgress(NOVICE, Math.Min(ProfileStorage.gameId, 50d) / 50d * 100d);
		GameServices.ReportAchievementProgress(APPRENTICE, Math.Min(ProfileStorage.gameId, 500d) / 500d * 100d);
		GameServices.ReportAchievementProgress(LUCKY_7S, Math.Min(ProfileStorage.gameId, 777d) / 777d * 100d);
		// All-or-nothing: 100 when the best time is below 120, otherwise 0.
		GameServices.ReportAchievementProgress(QUICK_DRAW, ProfileStorage.timeBest < 120 ? 100 : 0);
		GameServices.ReportAchievementProgress(SHOW_OFF, DataStorage.HasKey(KEY_SHARING) ? 100 : 0);
	}

	#region Internal
	private static void OnGameWin(GameplayValues values)
	{
		var completedGames = DataStorage.GetInt(KEY_COMPLETED_GAMES, 0);
		completedGames++;
		DataStorage.SetInt(KEY_COMPLETED_GAMES, completedGames);
		// The counter is saved before reporting, so it persists even when the report is skipped.
		DataStorage.Save();
		ReportAll();
	}

	private static void OnSocialSharing()
	{
		// Only the key's presence is checked later, not its value.
		DataStorage.SetInt(KEY_SHARING, 1);
		DataStorage.Save();
		ReportAll();
	}

	private static void OnShowAchievements()
	{
		GameServices.ShowAchievementsUI();
	}
	#endregion Internal

	#region ID's
	private const string KEY_COMPLETED_GAMES = "Achievement.KEY_COMPLETED_GAMES";
	private const string KEY_SHARING = "Achievement.KEY_SHARING";

	// Those are not keys. Those are achievement id's.
	public const string BEGINNER = "ACHIEVEMENT_ID_BEGINNER";
	public const string NOVICE = "ACHIEVEMENT_ID_NOVICE";
	public const string APPRENTICE = "ACHIEVEMENT_ID_APPRENTICE";
	public const string LUCKY_7S = "ACHIEVEMENT_ID_LUCKY_7S";
	public const string SHOW_OFF = "ACHIEVEMENT_ID_SHOW_OFF";
	public const string QUICK_DRAW = "ACHIEVEMENT_ID_QUICK_DRAW";
	#endregion ID's
}
