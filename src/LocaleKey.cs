/// <summary>
/// Keys for looking up localized text, each value equal to its constant name. They cover gameplay
/// labels such as score, moves, time, hint and undo. They also cover menu and settings actions:
/// play, random or winning deal, changing the background, card backs and card faces, viewing rules,
/// preview, cancel, set, later, done and auto complete. The win screen gets its title, description,
/// notes, new-game button and a you-versus-best comparison of score, moves and time. The rest are
/// rate-us with a URL key per store, and a notification title with one-, three- and seven-day
/// messages.
/// </summary>
public static class LocaleKey {

	public const string SCORE  = "SCORE";
	public const string MOVES = "MOVES";
	public const string TIME  = "TIME";
	public const string SETTINGS  = "SETTINGS";
	public const string PLAY  = "PLAY";
	public const string HINT  = "HINT";
	public const string UNDO  = "UNDO";
	public const string RANDOM  = "RANDOM";
	public const string WINNING  = "WINNING";
	public const string SCROLL_TO_SEE_MORE  = "SCROLL_TO_SEE_MORE";
	public const string DONE  = "DONE";
	public const string WIN_NOTE_01  = "WIN_NOTE_01";
	public const string WIN_NOTE_02  = "WIN_NOTE_02";
	public const string WIN_NOTE_03  = "WIN_NOTE_03";
	public const string WIN_NEW_GAME  = "WIN_NEW_GAME";
	public const string WIN_TITLE  = "WIN_TITLE";
	public const string WIN_DESCRIPTION  = "WIN_DESCRIPTION";
	public const string WIN_YOU  = "WIN_YOU";
	public const string WIN_BEST  = "WIN_BEST";
	public const string WIN_SCORE  = "WIN_SCORE";
	public const string WIN_MOVES  = "WIN_MOVES";
	public const string WIN_TIME  = "WIN_TIME";
	public const string WIN_NOTE_SCORE  = "WIN_NOTE_SCORE";
	public const string WIN_NOTE_MOVES  = "WIN_NOTE_MOVES";
	public const string WIN_NOTE_TIME  = "WIN_NOTE_TIME";
	public const string CANCEL  = "CANCEL";
	public const string CHANGE_BACKGROUND  = "CHANGE_BACKGROUND";
	public const string CHANGE_CARD_BACKS  = "CHANGE_CARD_BACKS";
	public const string CHANGE_CARD_FACES  = "CHANGE_CARD_FACES";
	public const string VIEW_RULES  = "VIEW_RULES";
	public const string PREVIEW  = "PREVIEW";
	public const string LATER  = "LATER";
	public const string AUTO_COMPLETE  = "AUTO_COMPLETE";
	public const string SET  = "SET";
	public const string RATE_US  = "RATE_US";
	public const string APPSTORE_URL  = "APPSTORE_URL";
	public const string PLAYSTORE_URL  = "PLAYSTORE_URL";
	public const string NOTIFICATION_TITLE  = "NOTIFICATION_TITLE";
	public const string NOTIFICATION_ONE_DAY_EVENT  = "NOTIFICATION_ONE_DAY_EVENT";
	public const string NOTIFICATION_THREE_DAY_EVENT  = "NOTIFICATION_THREE_DAY_EVENT";
	public const string NOTIFICATION_SEVEN_DAY_EVENT  = "NOTIFICATION_SEVEN_DAY_EVENT";

}
