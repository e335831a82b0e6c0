/// <summary>
/// Parameter key strings attached to analytics events. They are grouped as app version and session
/// time, per-game result fields such as game id, success, score and whether the high score was
/// beaten, and game settings such as deck code, cards to draw, card face, back and background
/// skins, shuffle type, hint and undo use, moves done, score and share type, and the sounds and
/// draw-three toggles.
/// </summary>
public static class AnalyticsEventsKeys {

	public const string VERSION  = "version";
	
	public const string SESSION_TIME = "sessionTime";
	
	public const string GAME_ID = "gameID";
	public const string GAME_SUCESSED = "gameSucessed";
	public const string SCORE = "score";
	public const string HIGH_SCORE_BESTED = "highScoreBested";
	
	public const string TIME_SPENT = "timeSpent";
	public const string IS_ONLINE = "isOnline";
	public const string IS_TUTORIAL = "isTutorial";
	public const string DECK_CODE = "deckcode";
	public const string CARDS_TO_DRAW = "cardsToDraw";
	public const string SKIN_CARD_FACE = "skinCardFace";
	public const string SKIN_CARD_BACK = "skinCardBack";
	public const string SKIN_BACKGROUND = "skinBackground";
	public const string SHUFFLE_TYPE = "shuffleType";
	public const string HINT_USED = "hintUsed";
	public const string UNDO_USED = "undoUsed";
	public const string MOVES_DONE = "movesDone";	
	public const string SCORE_TYPE = "scoreType";
	public const string SHARE_TYPE = "shareType";

	public const string SOUNDS = "sounds";
	public const string DRAW3 = "draw3";
}
