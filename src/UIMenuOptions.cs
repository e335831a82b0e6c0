/*
 * Runs the options screen: toggles for sounds, music, haptics, draw count and scoring, buttons
 * that open skin, rules and social screens, and a notice shown while a change needs a restart.
 * Awake wires every listener, sets the toggles from stored settings and subscribes to the
 * profile's scoring value so the panels follow it. Start then hides the object. Show records the
 * draw-3 and scoring state as a baseline, and CheckRestartRequirements compares later state
 * against it. Hide passes that comparison to the application root, saves the profile and
 * deactivates once the presenter's hide callback runs.
 */
using GaltaNo;
using GaltaNo.Localization;
using GaltaNo.Sound;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts;

public class UIMenuOptions : MonoBehaviour {
	[SerializeField]
	private Button buttonClose;

	[SerializeField]
	private UIToggle toggleSounds;

	[SerializeField]
	private UIToggle toggleHaptic;

	[SerializeField]
	private UIToggle toggleMusic;

	[SerializeField]
	private UIToggle toggleDraw3;

	[SerializeField]
	private GameObject notificationDraw3;

	[SerializeField]
	private Image imageBackground;

	[SerializeField]
	private Button buttonBackgrounds;

	[SerializeField]
	private UIBackgrounds uiBackgrounds;

	[SerializeField]
	private Image imageBack;

	[SerializeField]
	private Button buttonBacks;

	[SerializeField]
	private UIBacks uiBacks;

	[SerializeField]
	private Image imageFace;

	[SerializeField]
	private Button buttonFaces;

	[SerializeField]
	private UIFaces uiFaces;

	[SerializeField]
	private PresenterBehaviour presenter;

	[Header("Rules")]
	[SerializeField]
	private UIRules uiRules;

	[SerializeField]
	private Button buttonRules;

	[Header("Social")]
	[SerializeField]
	private Button buttonShare;

	[SerializeField]
	private Button buttonAchievements;

	[SerializeField]
	private Button buttonRateUs;

	[Header("Scoring settings")]
	[SerializeField]
	private GameObject panelRegularScoring;

	[SerializeField]
	private GameObject panelVegasScoring;

	[SerializeField]
	private GameObject panelCumulativeVegasScoring;

	[SerializeField]
	private UIToggle toggleScoring;

	[SerializeField]
	private UIToggle toggleVegas;

	[SerializeField]
	private UIToggle toggleRegular;

	[SerializeField]
	private UIToggle toggleVegasCumulative;

	/// <summary>
	/// Baseline draw-3 state taken in Show; a difference from it means a restart is needed.
	/// </summary>
	private bool toggleStateDraw3;

	/// <summary>
	/// Scoring flags as they were when Show ran, the other half of the restart baseline.
	/// </summary>
	private ScoringFlags initialScoringFlags;

	public static event System.Action onShow;

	public static event System.Action onHidden;

	public void Show()
	{
		// The haptic row's parent is hidden on every Show, even though Awake still sets and wires
		// its toggle.
		toggleHaptic.transform.parent.gameObject.SetActive(false);
		
		gameObject.SetActive(true);
		// Both baselines are taken before the first check, so the notice starts hidden on each
		// opening.
		toggleStateDraw3 = toggleDraw3.isOn;
		initialScoringFlags = SingletonMonoBehaviour<PlayerProfile>.instance.currentScoringFlags;
		CheckRestartRequirements(initialScoringFlags);
		OnSkinChanged();

		// Input stays locked until the presenter calls back at the end of its show.
		InputHelper.LockInput();

		presenter.Show(() => { InputHelper.UnlockInput(); });

		onShow.InvokeSafe();
	}

	public void Hide()
	{
		// The restart result is computed from the live flags and reported before the profile is
		// saved.
		SingletonMonoBehaviour<ApplicationRoot>.instance.SettingsClosed(CheckRestartRequirements(SingletonMonoBehaviour<PlayerProfile>.instance.currentScoringFlags));
		SingletonMonoBehaviour<PlayerProfile>.instance.Save();
		presenter.Hide(() => {
			gameObject.SetActive(false);
			onHidden.InvokeSafe();
		});
	}

	private void Awake()
	{
		buttonClose.onClick.AddListener(Hide);
		buttonBackgrounds.onClick.AddListener(uiBackgrounds.Show);
		buttonBacks.onClick.AddListener(uiBacks.Show);
		buttonFaces.onClick.AddListener(uiFaces.Show);
		buttonRules.onClick.AddListener(uiRules.Show);
		buttonShare.onClick.AddListener(SingletonMonoBehaviour<ApplicationRoot>.instance.SocialSharingRequested);
		buttonAchievements.onClick.AddListener(SingletonMonoBehaviour<ApplicationRoot>.instance.AchievementsRequested);
		buttonRateUs.onClick.AddListener(() => {
            Application.OpenURL(Localizer.Get("PLAYSTORE_URL"));
		});

		toggleSounds.isOn = SoundManager.volumeSounds > 0;
		toggleHaptic.isOn = SingletonMonoBehaviour<PlayerProfile>.instance.HapticEnabled;
		toggleMusic.isOn = SoundManager.volumeAmbient > 0;
		toggleDraw3.isOn = GameplayManager.cardsToDraw == 3;

		toggleSounds.eventValueChanged += OnToggleSounds;
		toggleHaptic.eventValueChanged += OnToggleHaptic;
		toggleMusic.eventValueChanged += OnToggleMusic;
		toggleDraw3.eventValueChanged += OnToggleDraw;

		toggleScoring.eventValueChanged += SingletonMonoBehaviour<PlayerProfile>.instance.ToggleScoring;
		toggleVegas.eventValueChanged += SingletonMonoBehaviour<PlayerProfile>.instance.ToggleVegasScoring;
		toggleRegular.eventValueChanged += SingletonMonoBehaviour<PlayerProfile>.instance.ToggleRegularScoring;
		toggleVegasCumulative.eventValueChanged += SingletonMonoBehaviour<PlayerProfile>.instance.ToggleVegasCumulativeScoring;

		// Each delivered flag value updates the restart notice and the panels. For example,
		// ScoringEnabled set with IsVegas clear shows the regular and Vegas panels, hides the
		// cumulative panel, turns toggleRegular on and toggleVegas off.
		SingletonMonoBehaviour<PlayerProfile>.instance.actualScoring.Get(currentScoringFlags => {
			CheckRestartRequirements(currentScoringFlags);

			bool scoringEnabled = ( currentScoringFlags & ScoringFlags.ScoringEnabled ) == ScoringFlags.ScoringEnabled;
			bool vegasEnabled = ( currentScoringFlags & ScoringFlags.IsVegas ) == ScoringFlags.IsVegas;
			panelRegularScoring.SetActive(scoringEnabled);
			panelVegasScoring.SetActive(scoringEnabled);
			panelCumulativeVegasScoring.SetActive(vegasEnabled && scoringEnabled);
			toggleScoring.isOn = (((int)currentScoringFlags & (int)ScoringFlags.ScoringEnabled) > 0);
			toggleRegular.isOn = (currentScoringFlags & ScoringFlags.IsVegas) == 0;
			toggleVegas.isOn = (((int)currentScoringFlags & (int)ScoringFlags.IsVegas) > 0);
			toggleVegasCumulative.isOn = (((int)currentScoringFlags & (int)ScoringFlags.IsVegasCumulative) > 0);
		});

		SingletonMonoBehaviour<ApplicationRoot>.instance.eventSkinChanged += OnSkinChanged;
	}

	private void Start()
	{
		// Runs after Awake, so all listeners stay subscribed while the screen is hidden.
		gameObject.SetActive(false);
	}

	private void OnToggleSounds(bool isOn)
	{
		// Volume is stored as only 1 or 0; Awake counts any positive volume as on.
		SoundManager.volumeSounds = isOn ? 1 : 0;
		SoundManager.SaveVolumes();
	}

	private void OnToggleMusic(bool isOn)
	{
		SoundManager.volumeAmbient = isOn ? 1 : 0;
		SoundManager.SaveVolumes();
	}

	private void OnToggleHaptic(bool isOn)
	{
		SingletonMonoBehaviour<PlayerProfile>.instance.HapticEnabled = isOn;
	}

	private void OnToggleDraw(bool isOn)
	{
		// The draw count changes at once. Turning draw-3 on and then off again returns to the
		// baseline, which hides the notice unless scoring also changed.
		GameplayManager.cardsToDraw = isOn ? 3 : 1;
		CheckRestartRequirements(SingletonMonoBehaviour<PlayerProfile>.instance.currentScoringFlags);
	}

	private bool CheckRestartRequirements(ScoringFlags flags)
	{
		// Either a changed draw count or any difference in scoring flags is enough to need a
		// restart.
		bool requiresRestart = (toggleStateDraw3 != toggleDraw3.isOn) || (initialScoringFlags != flags);

		notificationDraw3.SetActive(requiresRestart);
		return requiresRestart;
	}

	private void OnSkinChanged()
	{
		imageBackground.overrideSprite = ProfileStorage.skinBackground.sprite;
		imageBack.overrideSprite = ProfileStorage.skinBack.sprite;
		// The king of spades is used as the preview of the chosen face skin.
		imageFace.overrideSprite = ProfileStorage.skinFace.GetFace(Card.Suit.Spade, Card.Rank.King);
	}
}
