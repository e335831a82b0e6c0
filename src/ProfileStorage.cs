/*
 * A static front over the DataStorage key-value store for saved progress, best results, chosen
 * skins and a per-session set of analytics counters. The static constructor takes a snapshot of
 * the stored game id and total gameplay time the first time the class is used, and the session
 * values are measured against that snapshot. Most setters write and then call DataStorage.Save at
 * once. The public counters live only in memory and are cleared each time SendUserSummary reports
 * them.
 */
using GaltaNo.Analytics;

using System.Collections.Generic;

using UnityEngine;

public static class ProfileStorage
{
	private	const	string GAME_ID 					= "ProfileStorage.GAME_ID";
	private	const	string SCORE 					= "ProfileStorage.SCORE";
	private	const	string TIME 					= "ProfileStorage.TIME";
	private	const	string MOVES 					= "ProfileStorage.MOVES";
	private	const	string TUTORIAL_COMPLETED 		= "ProfileStorage.KEY_TUTORIAL_COMPLETED";
	private	const	string BACKGROUND 				= "ProfileStorage.BACKGROUND";
	private	const	string FACE 					= "ProfileStorage.FACE";
	private	const	string BACK 					= "ProfileStorage.BACK";
	/// <summary>
	/// These four keys use a different prefix from the rest; the stored strings are what existing
	/// saves hold, so changing them would lose those values.
	/// </summary>
	private	const	string GAMEPLAY_TIME			= "PlayerStorage.gameplayTime";
	private	const	string GAMES_WON				= "PlayerStorage.gamesWon";
	private	const	string SCORE_LAST				= "PlayerStorage.scoreLast";
	private	const	string NOTIFICATIONS_CONFIG		= "PlayerStorage.NOTIFICATIONS_CONFIG";

	private	const	string SKIN_DEFAULT				= "Default";

	/// <summary>
	/// Session counters incremented by other code and reset to zero in SendUserSummary after their
	/// values are copied into the event.
	/// </summary>
	public	static	int		adsShows;
	public	static	int		adsClicks;
	public	static	int		gameStartRandom;
	public	static	int		gameStartWinning;
	public	static	int		socialSharesSent;
	public	static	int		gameOverRandom;
	public	static	int		gameSucessedRandom;
	public	static	int		gameOverWinning;
	public	static	int		gameSucessedWinning;
	public	static	int		gameRestartRandom;
	public	static	int		gameRestartWinning;
	public	static	int		hintUsed;
	public	static	int		undoUsed;

	private	static	SkinBackground		mSkinBackground;
	private	static	Assets.Scripts.SkinCardFace		mSkinCardFace;
	private	static	SkinCardBack		mSkinCardBack;

	private	static	float				mTimeGameplay;

	private	static	readonly	float	gameplayTimeTotalLast;
	private	static	readonly	int		gameIdOnStart;

	/// <summary>
	/// Runs once before the first member of the class is used, so the snapshots reflect the store
	/// at that moment, not at app launch if the class is first touched later.
	/// </summary>
	static ProfileStorage()
	{
		gameIdOnStart 			= DataStorage.GetInt(GAME_ID, 0);
		gameplayTimeTotalLast 	= DataStorage.GetFloat(GAMEPLAY_TIME, 0);
	}

	public	static string notificationsConfig	
	{
		get => DataStorage.GetString(NOTIFICATIONS_CONFIG, string.Empty);
		set
		{
			DataStorage.SetString(NOTIFICATIONS_CONFIG, value);
			DataStorage.Save();
		}
	}
	public	static int      scoreLast
	{
		get
		{
			return DataStorage.GetInt(SCORE_LAST, 0);
		}
		set
		{
			DataStorage.SetInt(SCORE_LAST, value);
		}
	}
	public	static int		gameId
	{
		get
		{
			return DataStorage.GetInt(GAME_ID, 0);
		}
		set
		{
			DataStorage.SetInt(GAME_ID, value);
			DataStorage.Save();
		}
	}
	/// <summary>
	/// Games started since the snapshot; for example, a stored id of 40 at start and 43 now gives
	/// 3.
	/// </summary>
	public	static int		gameIdSession => gameId - gameIdOnStart;
	public	static int		scoreBest
	{
		get
		{
			return DataStorage.GetInt(SCORE, 0);
		}
		set
		{
			// Keeps the higher score; the current value is replaced only when it is 0 or the new
			// value is larger. With 120 stored, 100 is ignored and 150 is saved.
			if (value <= scoreBest && scoreBest != 0)
				return;

			DataStorage.SetInt(SCORE, value);
			DataStorage.Save();
		}
	}
	public	static int		timeBest
	{
		get
		{
			// Defaults to int.MaxValue when no time is stored, so the first finished time is
			// always lower and is saved.
			return DataStorage.GetInt(TIME, int.MaxValue);
		}
		set
		{
			// Keeps the lower time; with 300 stored, 280 is saved and 320 is ignored.
			if (value >= timeBest && timeBest != 0)
				return;

			DataStorage.SetInt(TIME, value);
			DataStorage.Save();
		}
	}
	public	static int		movesBest
	{
		get
		{
			return DataStorage.GetInt(MOVES, int.MaxValue);
		}
		set
		{
			// Keeps the lower move count, by the same rule and default as timeBest.
			if (value >= movesBest && movesBest != 0)
				return;

			DataStorage.SetInt(MOVES, value);
			DataStorage.Save();
		}
	}
	public static bool 		tutorialCompleted
	{
		get
		{
			// Only the key's presence counts; the stored value is never read.
			return DataStorage.HasKey(TUTORIAL_COMPLETED);
		}
	}

	public static float 	timeGameplay
	{
		get
		{
			return mTimeGameplay;
		}

		// The value is this session's running gameplay time, not a delta: the persisted figure is
		// the start snapshot plus the value. For example, 500 stored at start and a set of 60
		// writes 560, which becomes the snapshot on the next run.
		set
		{
			mTimeGameplay = value;

			DataStorage.SetFloat(GAMEPLAY_TIME, timeGameplayTotal);
			DataStorage.Save();
		}
	}
	public	static float	timeGameplayTotal => gameplayTimeTotalLast + timeGameplay;
	public	static SkinBackground 	skinBackground
	{
		get
		{
			// The Unity object's boolean check reuses the cached skin only while it exists;
			// otherwise the saved name is loaded from Resources, and the default asset is loaded
			// when nothing with that name is found.
			var      skin = mSkinBackground
						? mSkinBackground
						: Resources.Load<SkinBackground>("Backgrounds/" + DataStorage.GetString(BACKGROUND, SKIN_DEFAULT))
						?? Resources.Load<SkinBackground>("Backgrounds/Default");

			mSkinBackground = skin;
			return skin;
		}

		set
		{
			mSkinBackground = value;
			// Choosing a background also marks it as used in its own persistent flag.
			mSkinBackground.wasUsed = true;

			DataStorage.SetString(BACKGROUND, value.name);
			DataStorage.Save();
		}
	}
	public	static Assets.Scripts.SkinCardFace 	skinFace
	{
		get
		{
			var      skin = mSkinCardFace
						? mSkinCardFace
						: Resources.Load<Assets.Scripts.SkinCardFace>("Faces/" + DataStorage.GetString(FACE, SKIN_DEFAULT))
						?? Resources.Load<Assets.Scripts.SkinCardFace>("Faces/Default");

			mSkinCardFace = skin;
			return skin;
		}

		set
		{
			mSkinCardFace = value;

			DataStorage.SetString(FACE, value.name);
			DataStorage.Save();
		}
	}
	public static SkinCardBack 		skinBack
	{
		get
		{
			// Card backs default to the asset named "Flat" instead of "Default".
			var      skin = mSkinCardBack
						? mSkinCardBack
						: Resources.Load<SkinCardBack>("Backs/" + DataStorage.GetString(BACK, "Flat"))
						?? Resources.Load<SkinCardBack>("Backs/Flat");

			mSkinCardBack = skin;
			return skin;
		}

		set
		{
			mSkinCardBack = value;

			DataStorage.SetString(BACK, value.name);
			DataStorage.Save();
		}
	}
	public	static int		gamesWon
	{
		get
		{
			return DataStorage.GetInt(GAMES_WON, 0);
		}
		set
		{
			DataStorage.SetInt(GAMES_WON, value);
			DataStorage.Save();
		}
	}

	public static void TutorialComplete()
	{
		DataStorage.SetInt(TUTORIAL_COMPLETED, 1);
		DataStorage.Save();
	}

	/// <summary>
	/// Copies every counter and the current skin names into the event, then clears the counters
	/// before sending. The ints are boxed into the dictionary, so clearing them does not change the
	/// event. Reading the skin properties may load assets if they are not yet cached.
	/// </summary>
	public	static void SendUserSummary(float sessionDeltaTime, int gameplayDeltaTime)
	{
		var      eventData = new Dictionary<string, object>
		{
			{"sessionTime", sessionDeltaTime},
			{"gameplayTime", gameplayDeltaTime},
			{"adsShows", adsShows},
			{"adsClicks", adsClicks},
			{"boost", EngagementConversionHelper.instance.category.ToString()},
			{"gameStartRandom", gameStartRandom},
			{"gameStartWinning", gameStartWinning},
			{"socialSharesSent", socialSharesSent},
			{"gameOverRandom", gameOverRandom},
			{"gameSucessedRandom", gameSucessedRandom},
			{"gameOverWinning", gameOverWinning},
			{"gameSucessedWinning", gameSucessedWinning},
			{"gameRestartRandom", gameRestartRandom},
			{"gameRestartWinning", gameRestartWinning},
			{"hintUsed", hintUsed},
			{"undoUsed", undoUsed},
			{"tutorialCompleted", tutorialCompleted},
			{"skinCardFace", skinFace.name},
			{"skinCardBack", skinBack.name},
			{"skinBackground", skinBackground.name},
		};

		adsShows = 0;
		adsClicks = 0;
		gameStartRandom = 0;
		gameStartWinning = 0;
		socialSharesSent = 0;
		gameOverRandom = 0;
		gameSucessedRandom = 0;
		gameOverWinning = 0;
		gameSucessedWinning = 0;
		gameRestartRandom = 0;
		gameRestartWinning = 0;
		hintUsed = 0;
		undoUsed = 0;

		Analytics.SendEvent("UserSummary", eventData, EnumPriority.High);
	}
}
