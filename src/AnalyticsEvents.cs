/*
 * Holds the event name strings sent to analytics, covering app start and pause, game start,
 * restart and over, winning deals, social sharing, closing settings and the user summary.
 */
using UnityEngine;

public static class AnalyticsEvents {

	public const string APP_START = "AppStart";
	public const string APP_PAUSE = "AppPause";
	public const string GAME_START = "GameStart";
	public const string GAME_RESTART = "GameRestart";
	public const string GAME_OVER = "GameOver";
	public const string WINNING_DEAL = "WinningDeal";
	public const string SOCIAL_SHARE = "SocialShare";

	public const string SETTINGS_CLOSED = "SettingsClosed";
	public const string USER_SUMMARY = "UserSummary";

}
