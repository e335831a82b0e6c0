/// <summary>
/// Constant string ids for six achievements and one leaderboard. Code refers to them by name
/// instead of repeating the raw strings.
/// </summary>
public static class GPGSIds
{
	public const string achievement_lucky_7s = "<ACHIEVEMENT_LUCKY_7S_ID>";
	public const string leaderboard_top_players = "<LEADERBOARD_TOP_PLAYERS_ID>";
	public const string achievement_apprentice = "<ACHIEVEMENT_APPRENTICE_ID>";
	public const string achievement_beginner = "<ACHIEVEMENT_BEGINNER_ID>";
	public const string achievement_quick_draw = "<ACHIEVEMENT_QUICK_DRAW_ID>";
	public const string achievement_novice = "<ACHIEVEMENT_NOVICE_ID>";
	public const string achievement_showoff = "<ACHIEVEMENT_SHOWOFF_ID>";
}
