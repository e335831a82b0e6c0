/// <summary>
/// Holds two kinds of constants. SIGNAL_ names cover ad and reward placements: between-games and
/// incentivized modes, preroll, skin or currency rewards for ad banners, rewarded video and
/// interstitial with their request variants, keep going, game over, setting a profile, and showing
/// or hiding the banner. CONDITION_ values are brace-wrapped tokens such as {score} or
/// {#ofgamesplayed}. They name player metrics: score and high score, session and gameplay times,
/// counts of games and sessions, a repeating in-session timer, number of appearances and average
/// score percent.
/// </summary>
public static class RemoteAppConfigConst {

	public const string SIGNAL_BETWEEN_GAMES_MODE_1 = "BETWEEN_GAMES_MODE_1";
	public const string SIGNAL_BETWEEN_GAMES_MODE_2 = "BETWEEN_GAMES_MODE_2";
	public const string SIGNAL_INCENTIVIZED_MODE_1 = "INCENTIVIZED_MODE_1";
	public const string SIGNAL_INCENTIVIZED_MODE_2 = "INCENTIVIZED_MODE_2";
	public const string SIGNAL_PREROLL = "PREROLL";
	public const string SIGNAL_SKIN_FOR_AD_BANNER = "SKIN_FOR_AD_BANNER";
	public const string SIGNAL_CURRENCY_FOR_AD_BANNER = "CURRENCY_FOR_AD_BANNER";
	public const string SIGNAL_DOUBLE_CURRENCY_FOR_AD_BANNER = "DOUBLE_CURRENCY_FOR_AD_BANNER";
	public const string SIGNAL_REWARDED_VIDEO = "REWARDED_VIDEO";
	public const string SIGNAL_REWARDED_VIDEO_REQUEST = "REWARDED_VIDEO_REQUEST";
	public const string SIGNAL_INTERSTITIAL = "INTERSTITIAL";
	public const string SIGNAL_INTERSTITIAL_REQUEST = "INTERSTITIAL_REQUEST";
	public const string SIGNAL_KEEP_GOING = "KEEP_GOING";
	public const string SIGNAL_GAME_OVER = "GAME_OVER";	
	public const string SIGNAL_SET_PROFILE = "SET_PROFILE";

	public const string SIGNAL_BANNER_SHOW = "BANNER_SHOW";
	public const string SIGNAL_BANNER_HIDE = "BANNER_HIDE";

	public const string CONDITION_SCORE = "{score}";
	public const string CONDITION_HIGH_SCORE = "{highscore}";
	public const string CONDITION_SESSION_TIME = "{sessiontime}";
	public const string CONDITION_GAMEPLAY_TIME = "{gameplaytime}";
	public const string CONDITION_GAMEPLAY_TIME_LAST = "{gameplaytimelast}";
	public const string CONDITION_GAMEPLAY_NUMBER = "{#ofgamesplayed}";
	public const string CONDITION_SESSION_NUMBER = "{#ofsessionsplayed}";
	public const string CONDITION_GAMEPLAY_NUMBER_IN_SESSION = "{#ofgamesinsession}";
	public const string CONDITION_TIMER = "{repeatingtimeinsession}";
	public const string CONDITION_APPEARANCES = "{#ofappearances}";
	public const string CONDITION_SCORE_AVERAGE_PERCENT = "{scoreaveragepercent}";

}
