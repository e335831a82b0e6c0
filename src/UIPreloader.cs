/*
 * Drives app startup from the preloader scene. Awake connects the Antimony hooks to Dispatcher and
 * starts the timer, notifications and ads. It registers value getters under brace-delimited keys
 * and starts loading remote sheet config, then applies the ads and notification config right away
 * and again on every load completion. Showing the splash leads to HandleShown, which sets up
 * services and additively loads Main. Once Main is loaded, the splash and black presenters are
 * hidden in turn and the Preloader scene is unloaded. Start separately launches analytics and
 * reports AppStart.
 */
using System.Collections;
using System.Collections.Generic;
using GaltaNo.Ads;
using GaltaNo.Analytics;
using GaltaNo.GameServices;
using GaltaNo.Localization;
using GaltaNo.Social;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class UIPreloader : MonoBehaviour
{
    //сплеш логотип Solitaire Tripeaks Match Relaxing Card Games
    [SerializeField] private PresenterTweened m_PresenterSplash;
    /// <summary>
    /// Hidden after the splash has finished hiding, as the step just before the Preloader scene is
    /// unloaded.
    /// </summary>
    [SerializeField] private PresenterTweened m_PresenterBlack;

    /// <summary>
    /// JSON in GoogleSheetValues form, used as the default retention notifications config; when
    /// left unassigned, null is passed as the default.
    /// </summary>
    [SerializeField] private TextAsset notificationsConfig;
    
    private void Awake()
    {
        Debug.Log("GDPR state:" + GDPR.state);
        
        try
        {
            // Any exception from evaluating this fixed expression is swallowed, so startup carries
            // on either way.
            GameDevWare.Dynamic.Expressions.CSharp.CSharpExpression.Evaluate<bool>("1==0&&1>=0&&0<=1||1>0&&0<1||true!=false||false==false");
        }
        catch
        {
            
        }
        
        if (Application.isPlaying)
        {
            DataStorage.Save();
        }

        // Time
        Timer.Init();

        // Dispatcher
        Antimony.sendSignal += Dispatcher.SendSignal;
        // The three hooks are attached before Antimony.Init and AdsManager.Init are called.
        Antimony.subscribe += Dispatcher.Subscribe;
        Antimony.unsubscribe += Dispatcher.Unsubscribe;

        // Notifications
        Antimony.Init();

        // Ads
        AdsManager.Init();

        Antimony.AddDataGetter(
            "{score}",
            () => ProfileStorage.scoreLast);

        Antimony.AddDataGetter(
            "{highscore}",
            () => ProfileStorage.scoreBest);

        // Reports gameId minus one, e.g. a gameId of 5 is reported as 4 games played.
        Antimony.AddDataGetter(
            "{#ofgamesplayed}",
            () => ProfileStorage.gameId - 1);

        Antimony.AddDataGetter(
            "{#ofsessionsplayed}",
            () => GaltaNo.ApplicationValues.sessionId);

        Antimony.AddDataGetter(
            "{#ofgamesinsession}",
            () => ProfileStorage.gameIdSession);

        // Seconds since startup are truncated to an int, e.g. 75.9 becomes 75.
        Antimony.AddDataGetter(
            "{sessiontime}",
            () => (int) Time.realtimeSinceStartup);

        Antimony.AddDataGetter(
            "{gameplaytime}",
            () => (int) ProfileStorage.timeGameplay);

        Antimony.AddDataGetter(
            "{timebest}",
            () => ProfileStorage.timeBest);

        Antimony.AddDataGetter(
            "{movesbest}",
            () => ProfileStorage.movesBest);

        // The flag is reported as 1 or 0.
        Antimony.AddDataGetter(
            "{tutorialcompleted}",
            () => ProfileStorage.tutorialCompleted ? 1 : 0);

        Antimony.AddDataGetter(
            "{timegameplaytotal}",
            () => (int) ProfileStorage.timeGameplayTotal);

        Antimony.AddDataGetter(
            "{gameswon}",
            () => ProfileStorage.gamesWon);

        Antimony.AddDataGetter(
            "{fullscreenadstimer}",
            () => (int) Ads.fullscreenAdsTimer);

        // One batchGet request fetches several ranges; the range strings later passed to
        // GetValues, "ADS!A1:E1000" and "NOTIFICATIONS", match ranges listed here.
        GoogleSheetsLoader.Load(
            "https://sheets.googleapis.com/v4/spreadsheets/YOUR_SPREADSHEET_ID/values:batchGet?key=YOUR_GOOGLE_API_KEY&alt=json&ranges=BOOST_1.0.0!B2:Z1000&ranges=ENGAGEMENT_1.0.0!B1:B10&ranges=MIXPANEL_EVENTS!A1:B1000&ranges=ADS!A1:E1000&ranges=NOTIFICATIONS&ranges=BALANCE_RANDOM!A1:B1000&ranges=BALANCE_WINNING!A1:B1000");
        
        ReinstallDetector.SetUrl("https://reinstall-detector.example/CPE");
        // The ids are supplied as delegates, so UserIdentifiers' static constructor runs when
        // ReinstallDetector first calls them, not at this point.
        ReinstallDetector.getInstallId = () => GaltaNo.UserIdentifiers.installId;
        ReinstallDetector.getUserId = () => GaltaNo.UserIdentifiers.userId;

        void LoadAdsConfig()
        {
            var values = GoogleSheetsLoader.GetValues("ADS!A1:E1000");
            Antimony.SetConfig(values);
        }

        // Applied now with whatever GetValues currently returns, then again on each onLoadDone, so
        // newly loaded sheet data replaces the earlier config.
        LoadAdsConfig();
        GoogleSheetsLoader.onLoadDone += LoadAdsConfig;

        // The default is set first, before ApplyConfig receives the sheet's NOTIFICATIONS values
        // below, which follow the same apply-now and apply-on-load pattern.
        RetentionNotificationsManager.SetDefaultConfig(
            notificationsConfig != null
                ? JsonConvert.DeserializeObject<GoogleSheetsLoader.GoogleSheetValues>(notificationsConfig.text)
                : null);

        void LoadNotificationsConfig()
        {
            var values = GoogleSheetsLoader.GetValues("NOTIFICATIONS");

            RetentionNotificationsManager.ApplyConfig(values);
        }

        LoadNotificationsConfig();
        GoogleSheetsLoader.onLoadDone += LoadNotificationsConfig;

        // Notifications
        UnityEventsHelper.OnApplicationPaused += RetentionNotificationsManager.OnApplicationPause;

        // The rest of startup depends on this callback: HandleShown leads on to loading Main and
        // hiding both presenters.
        m_PresenterSplash.Show(HandleShown);

        Input.multiTouchEnabled = false;
    }

    /// <summary>
    /// Runs as a coroutine after Awake. Analytics starts one frame later and the AppStart event is
    /// sent a frame after that; sessionTime is read from storage with 0 as the default.
    /// </summary>
    private IEnumerator Start()
    {
        yield return null;

        AnalyticsTool.Start();

        yield return null;

        Analytics.SendEvent("AppStart", new Dictionary<string, object>()
        {
            {"version", Application.version},
            {"sessionTime", DataStorage.GetFloat("sessionTime", 0)}
        }, EnumPriority.High);

        Analytics.Flush();
    }

    private void HandleShown()
    {
        
        new GameObject("WinningDealLoader").AddComponent<WinningDealsLoader>();
        
        LocaleAsset.Locale locale = Resources.Load<LocaleAsset>("LocaleDefault").GetLocale();
        Localizer.AddLocale(locale);

        Sharing.Setup(new SharingProviderAndroid());  

        new GameObject("GameServicesLoader").AddComponent<ParallelSetup>();

        StartCoroutine(LoadMainScene());
    }

    /// <summary>
    /// Kept alive across scene loads by DontDestroyOnLoad. It connects game services and registers
    /// the ad units in its Start, then destroys itself, so the setup runs once per created object.
    /// </summary>
    private class ParallelSetup : MonoBehaviour
    {
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            // Connect is called before Authenticate, with the Google service passed to Connect.
            GameServices.Connect(new GameServiceGoogle("YOUR_GOOGLE_PLAY_GAMES_ID"));
            GameServices.Authenticate();

            Ads.Add(FractionalMediaHelper.GetBanner("YOUR_FRACTIONAL_MEDIA_BANNER_ID"));
            Ads.Add(FractionalMediaHelper.GetInterstitial("YOUR_FRACTIONAL_MEDIA_INTERSTITIAL_ID"));
            Ads.Add(FractionalMediaHelper.GetRewardedVideo("YOUR_FRACTIONAL_MEDIA_REWARDED_ID"));

            Ads.Add(MopubHelper.GetInterstitial("YOUR_MOPUB_INTERSTITIAL_ID"));
            Ads.Add(MopubHelper.GetRewardedVideo("YOUR_MOPUB_REWARDED_ID"));
            Ads.Add(MopubHelper.GetBanner("YOUR_MOPUB_BANNER_ID", MoPubBase.AdPosition.TopCenter));
            
            Destroy(gameObject);
        }
    }

    private IEnumerator LoadMainScene()
    {
        // The additive load leaves the preloader scene and its splash in place while Main loads;
        // the splash starts hiding only after loading completes.
        yield return SceneManager.LoadSceneAsync("Main", LoadSceneMode.Additive);
        m_PresenterSplash.Hide(HandleSplashHidden);
    }

    private void HandleSplashHidden()
    {
        m_PresenterBlack.Hide(HandleHidden);
    }

    private void HandleHidden()
    {
        // Last link of the chain: splash shown, Main loaded, splash hidden, black hidden, then the
        // Preloader scene is unloaded.
        SceneManager.UnloadSceneAsync("Preloader");
    }
}
