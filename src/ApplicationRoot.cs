/*
 * Acts as the app-wide hub: gameplay and UI code call its public methods, which either raise the
 * matching C# event for listeners or send Dispatcher signals, and Awake maps incoming signals back
 * onto those events. Starting, restarting or dealing a winnable game happens in two phases. The
 * request method stores success and failure callbacks and sends a *_REQUEST signal, TryShowAds
 * later consumes at most one of them after an ad attempt, and that callback sends the real action
 * signal. Start reports screen changes, deals or loads the first game and reports achievements
 * after sign-in; OnApplicationPause sends session summaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts;
using GaltaNo;
using GaltaNo.Ads;
using GaltaNo.Analytics;
using GaltaNo.Social;
using GaltaNo.Sound;
using UnityEngine;

public class ApplicationRoot : SingletonMonoBehaviour<ApplicationRoot>
{
	public const string BANNER_GAMEPLAY = "BANNER_GAMEPLAY";

	public const string BANNER_PLAY_MENU = "BANNER_PLAY_MENU";

	public const string BANNER_SETTINGS = "BANNER_SETTIGNS";

	private const string HapticBundleSettingsKey = "haptic_enabled";
	private const string SHARING_TEXT = "Try Best Solitaire!";

	private const string SHARING_URL = "http://game-share.example/g/";
	private const string SHARE_TYPE_SELECT = "Select";
	private const string SHARE_TYPE_SENT = "Sent";

	/// <summary>
	/// Baselines for session summaries: timeLast is the realtime of the last pause or resume,
	/// gameplayTimeLast the gameplay time at the last resume, gameplayTime the latest value from
	/// TimeChanged.
	/// </summary>
	private static float timeLast;

	private static int gameplayTime;

	private static int gameplayTimeLast;

	private bool paused;

	/// <summary>
	/// Handle of the first-deal coroutine, checked so Start launches it at most once.
	/// </summary>
	private Coroutine waitFirstDeal;

	/// <summary>
	/// Pending continuation for the current request, set by the request methods, consumed by
	/// TryShowAds and cleared when any action signal fires.
	/// </summary>
	private Action onAdSuccess;
	private Action onAdFailure;

	public event Action eventApplicationStarted;
	public event Action eventGameStartRandom;
	public event Action eventGameStartWinning;
	public event Action eventGameRestart;
	public event Action eventWinAnimationStarted;
	public event Action<GameplayValues> eventGameWin;
	public event Action eventGameLoad;
	public event Action<int> eventScoreChanged;
	public event Action<int> eventTimeChanged;
	public event Action<int> eventMovesChanged;
	public event Action eventHintRequested;
	public event Action eventHintStopRequested;
	public event Action eventUndoRequested;
	public event Action eventSkinChanged;
	public event Action eventSocialSharing;
	public event Action eventStopAllAnimations;
	public event Action<bool> eventAutoCompleteEnable;
	public event Action eventAutoCompleteRequested;
	public event Action eventAchievementsRequested;
	public event Action<Action> eventLoadingShow;
	public event Action eventLoadingHide;

	public void GameStartRandom()
	{
		// Only the success path resets the Antimony session timer; both paths send START_RANDOM,
		// so the game starts whether or not an ad plays.
		onAdSuccess = () =>
		{
			Antimony.ResetRepeatingSessionTimer();
			Dispatcher.SendSignal("START_RANDOM");
		};
		onAdFailure = () => { Dispatcher.SendSignal("START_RANDOM"); };
		Dispatcher.SendSignal("START_RANDOM_REQUEST");
	}

	public void GameStartWinning()
	{
		onAdSuccess = () =>
		{
			Antimony.ResetRepeatingSessionTimer();
			Dispatcher.SendSignal("START_WINNING");
		};
		onAdFailure = () => { Dispatcher.SendSignal("START_WINNING"); };
		Dispatcher.SendSignal("START_WINNING_REQUEST");
	}

	public void GameRestart()
	{
		onAdSuccess = () =>
		{
			Antimony.ResetRepeatingSessionTimer();
			Dispatcher.SendSignal("RESTART");
		};
		onAdFailure = () => { Dispatcher.SendSignal("RESTART"); };
		Dispatcher.SendSignal("RESTART_REQUEST");
	}

	public void WaitConfigLoad()
	{
		// Neither callback touches the session timer here; Awake maps SIGNAL_WAITING_CONFIG_LOAD
		// onto eventGameStartRandom.
		onAdSuccess = () =>
		{
			Dispatcher.SendSignal("SIGNAL_WAITING_CONFIG_LOAD");
		};
		onAdFailure = () => { Dispatcher.SendSignal("SIGNAL_WAITING_CONFIG_LOAD"); };
		Dispatcher.SendSignal("SIGNAL_WAITING_CONFIG_LOAD_REQUEST");
	}

	public void SettingsClosed(bool withRestart)
	{
		// The analytics event is sent from inside the actualScoring.Get callback; the restart
		// request below is made independently of it.
		PlayerProfile.instance.actualScoring.Get(scoringType =>
		{
			// scoreType combines the flags: IsVegas alone gives "Vegas", IsVegas with
			// IsVegasCumulative gives "VegasCumulative", and no IsVegas gives "Classic" (plus
			// "Cumulative" if that bit alone is set).
			Analytics.SendEvent("SettingsClosed", new Dictionary<string, object>()
			{
				["gameID"] = ProfileStorage.gameId,
				["skinCardFace"] = ProfileStorage.skinFace.name,
				["skinCardBack"] = ProfileStorage.skinBack.name,
				["skinBackground"] = ProfileStorage.skinBackground.name,
				["scoreType"] = ((scoringType & ScoringFlags.IsVegas) == ScoringFlags.IsVegas ? "Vegas" : "Classic") +
				                ((scoringType & ScoringFlags.IsVegasCumulative) > 0 ? "Cumulative" : string.Empty),
				["sounds"] = SoundManager.volumeSounds > 0 ? "on" : "off",
				["draw3"] = GameplayManager.cardsToDraw == 3 ? "on" : "off"
			}, EnumPriority.High);
		});
		if (withRestart)
		{
			GameRestart();
		}
	}

	public void WinAnimationStarted()
	{
		eventWinAnimationStarted.InvokeSafe();
	}

	public void GameWin(GameplayValues gameplayValues)
	{
		ProfileStorage.scoreBest = gameplayValues.score;
		ProfileStorage.scoreLast = gameplayValues.score;
		ProfileStorage.timeBest = gameplayValues.time;
		ProfileStorage.movesBest = gameplayValues.moves;
		Dispatcher.SendSignal("GAME_OVER");
		eventGameWin.InvokeSafe(gameplayValues);
	}

	public void AutoCompleteEnable(bool enable)
	{
		eventAutoCompleteEnable.InvokeSafe(enable);
	}

	public void AutoCompleteRequested()
	{
		eventAutoCompleteRequested.InvokeSafe();
	}

	public void ScoreChanged(int score)
	{
		eventScoreChanged.InvokeSafe(score);
	}

	public void TimeChanged(int time)
	{
		gameplayTime = time;
		// A drop in time means the clock started over, so the baseline is lowered to keep
		// gameplayTime - gameplayTimeLast non-negative in OnApplicationPause; e.g. baseline 300
		// and new value 5 makes the baseline 5.
		if (gameplayTime < gameplayTimeLast)
		{
			gameplayTimeLast = gameplayTime;
		}

		eventTimeChanged.InvokeSafe(time);
	}

	public void MovesChanged(int moves)
	{
		eventMovesChanged.InvokeSafe(moves);
	}

	public void HintRequested()
	{
		eventHintRequested.InvokeSafe();
	}

	public void InterruptAllHints()
	{
		eventHintStopRequested.InvokeSafe();
	}

	public void UndoRequested()
	{
		eventUndoRequested.InvokeSafe();
	}

	public void SkinChanged()
	{
		eventSkinChanged.InvokeSafe();
	}

	public void SocialSharingRequested()
	{
		Analytics.SendEvent("SocialShare", new Dictionary<string, object>()
		{
			["gameID"] = ProfileStorage.gameId,
			["shareType"] = SHARE_TYPE_SELECT,
		}, EnumPriority.High);
		// The Select event is logged before sharing starts; the Sent event comes from
		// SocialSharingDone through ReceiverFacade.shareCallback.
		Sharing.Share(SHARING_TEXT, SHARING_URL, SHARING_TEXT);
	}

	public void SocialSharingDone()
	{
		Analytics.SendEvent("SocialShare", new Dictionary<string, object>()
		{
			["gameID"] = ProfileStorage.gameId,
			["shareType"] = SHARE_TYPE_SENT,
		}, EnumPriority.High);
		eventSocialSharing.InvokeSafe();
		// The counter grows only on completed shares, after eventSocialSharing listeners have run.
		ProfileStorage.socialSharesSent++;
	}

	public void AchievementsRequested()
	{
		eventAchievementsRequested.InvokeSafe();
	}

	private void Awake()
	{
		gameObject.AddComponent<Engagement>();
		InterstitialOffline interstitialOffline = FindObjectOfType<InterstitialOffline>();
		// With no InterstitialOffline in the scene Awake returns here, so none of the signal
		// subscriptions or the share callback below get registered.
		if (interstitialOffline == null)
		{
			return;
		}

		interstitialOffline.gameObject.SetActive(false);
		Ads.Add(interstitialOffline);
		ReceiverFacade.shareCallback += SocialSharingDone;
		Dispatcher.Subscribe("SIGNAL_WAITING_CONFIG_LOAD", s => eventGameStartRandom.InvokeSafe());
		Dispatcher.Subscribe("START_RANDOM", s => eventGameStartRandom.InvokeSafe());
		Dispatcher.Subscribe("RESTART", s => eventGameRestart.InvokeSafe());
		Dispatcher.Subscribe("START_WINNING", s =>
		{
			Antimony.ResetRepeatingSessionTimer();
			eventGameStartWinning.InvokeSafe();
		});
		// Both ad signals pick an impression from Ads and run it through TryShowAds, which
		// resolves the pending callbacks.
		Dispatcher.Subscribe("REWARDED_VIDEO", s => { TryShowAds(Ads.GetRewardedVideo()); });
		Dispatcher.Subscribe("INTERSTITIAL", s => { TryShowAds(Ads.GetInterstitial()); });
		Dispatcher.SendSignal("PREROLL");
		// Every action signal also drops callbacks still pending, including when that signal
		// arrives without passing through TryShowAds.
		Dispatcher.Subscribe("RESTART", s => { ClearSignalCallbacks(); });
		Dispatcher.Subscribe("START_RANDOM", s => { ClearSignalCallbacks(); });
		Dispatcher.Subscribe("START_WINNING", s => { ClearSignalCallbacks(); });
		Dispatcher.Subscribe("SIGNAL_WAITING_CONFIG_LOAD", s => { ClearSignalCallbacks(); });
		Dispatcher.Subscribe("RATE_US", s => { RateUsDialog.Show(); });
	}

	private IEnumerator Start()
	{
		eventApplicationStarted.InvokeSafe();
		Dispatcher.SendSignal("GAMEPLAY_OPENED");
		// Each menu's show and hide swaps the GAMEPLAY signals with MENU or SETTINGS ones, so
		// gameplay is reported closed while a menu is open.
		UIMenuPlay.onShow += () =>
		{
			Dispatcher.SendSignal("GAMEPLAY_CLOSED");
			Dispatcher.SendSignal("MENU_OPENED");
		};
		UIMenuPlay.onHidden += () =>
		{
			Dispatcher.SendSignal("MENU_CLOSED");
			Dispatcher.SendSignal("GAMEPLAY_OPENED");
		};
		UIMenuOptions.onShow += () =>
		{
			Dispatcher.SendSignal("GAMEPLAY_CLOSED");
			Dispatcher.SendSignal("SETTINGS_OPENED");
		};
		UIMenuOptions.onHidden += () =>
		{
			Dispatcher.SendSignal("SETTINGS_CLOSED");
			Dispatcher.SendSignal("GAMEPLAY_OPENED");
		};
		// With no saved state a random game is dealt after 2 s by WaitForDeal; otherwise
		// eventGameLoad restores the saved one.
		if (GameplayState.hasSavedState == false)
		{
			if (waitFirstDeal == null)
			{
				waitFirstDeal = StartCoroutine(WaitForDeal());
			}
		}
		else
		{
			eventGameLoad.InvokeSafe();
		}

		// Any exception from the iOS settings or achievement setup is caught and ignored, so the
		// coroutine still reaches the sign-in wait.
		try
		{
			IOSBundleSettings.RegisterDefaultsFromSettingsBundle();
			PlayerProfile.instance.IOSHapticEnabled = IOSBundleSettings.GetBool(HapticBundleSettingsKey);
			Achievement.Init();
		}
		catch (Exception)
		{
		}

		// Polls once a second for as long as the local user stays unauthenticated; achievements
		// are reported only after sign-in.
		while (Social.localUser.authenticated == false)
		{
			yield return new WaitForSeconds(1);
		}

		Achievement.ReportAll();
	}

	private IEnumerator WaitForDeal()
	{
		// Raises eventGameStartRandom directly, bypassing the ad request path of GameStartRandom.
		yield return new WaitForSeconds(2);
		eventGameStartRandom.InvokeSafe();
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// The haptic setting is reread on every call, before the duplicate-status check.
		PlayerProfile.instance.IOSHapticEnabled = IOSBundleSettings.GetBool(HapticBundleSettingsKey);
		// Repeated calls with the same status are ignored, so a summary is not sent twice.
		if (paused == pauseStatus)
		{
			return;
		}

		paused = pauseStatus;
		if (pauseStatus == false)
		{
			// On resume, record the baselines for the next summary.
			gameplayTimeLast = gameplayTime;
			timeLast = Time.realtimeSinceStartup;
		}
		else
		{
			Analytics.SendEvent("AppPause", new Dictionary<string, object>()
			{
				["version"] = Application.version,
				["sessionTime"] = Time.realtimeSinceStartup,
			}, EnumPriority.High);
			// Sends real and gameplay seconds since the baselines; e.g. resumed at 100 s with
			// gameplay 40, paused at 160 s with gameplay 70, sends 60 and 30.
			ProfileStorage.SendUserSummary(Time.realtimeSinceStartup - timeLast, gameplayTime - gameplayTimeLast);

			timeLast = Time.realtimeSinceStartup;

			Analytics.Flush();
			// timeInApp grows by the realtime elapsed since the stored sessionTime, which is then
			// set to now and saved.
			var lastSessionTime = DataStorage.GetFloat("sessionTime");
			ApplicationValues.timeInApp += Time.realtimeSinceStartup - lastSessionTime;
			DataStorage.SetFloat("sessionTime", Time.realtimeSinceStartup);
			DataStorage.Save();

			System.GC.Collect();
		}
	}

	private void Update()
	{
		// On Android the back button arrives as Escape; it minimizes the app through AndroidTools.
		if (Input.GetKeyDown(KeyCode.Escape) == false)
		{
			return;
		}

		AndroidTools.MinimizeApp();
	}

	private void ClearSignalCallbacks()
	{
		onAdSuccess = null;
		onAdFailure = null;
	}

	private void TryShowAds(IImpression impression)
	{
		// Animations stop and the loading overlay is requested; the ad starts only when a handler
		// of eventLoadingShow calls the action it receives.
		if (impression.available)
		{
			eventStopAllAnimations.InvokeSafe();
			eventLoadingShow.InvokeSafe(() =>
			{
				impression.OnCompleted(() =>
				{
					eventLoadingHide.InvokeSafe();
					// The callback is copied and both fields cleared before invoking, so it runs
					// at most once and callbacks set during its run are not wiped.
					var tempCallback = onAdSuccess;
					onAdSuccess = null;
					onAdFailure = null;
					tempCallback.InvokeSafe();
				}).OnFailed(() =>
				{
					eventLoadingHide.InvokeSafe();
					var tempCallback = onAdFailure;
					onAdSuccess = null;
					onAdFailure = null;
					tempCallback.InvokeSafe();
				}).Start();
			});
		}
		else
		{
			// With no ad available the failure path runs at once, so the requested game action
			// still proceeds.
			var tempCallback = onAdFailure;
			onAdSuccess = null;
			onAdFailure = null;
			tempCallback.InvokeSafe();
		}
	}
}
