/*
 * Sends one analytics event per milestone the first time a current value meets its Config
 * threshold: time since startup, ApplicationValues.sessionId, and the ProfileStorage best score
 * (three thresholds), gameId, total gameplay time and games won (three thresholds). Awake skips
 * all work when all ten milestone flags are already 1; otherwise it reads thresholds from the
 * sheet now and after each load. Start registers a check for each milestone whose flag is still 0,
 * and a coroutine polls them once a second, dropping each one that fires.
 */
using System.Collections;
using System.Collections.Generic;
using GaltaNo;
using GaltaNo.Analytics;
using UnityEngine;

public class Engagement : MonoBehaviour
{
    #region Config

    /// <summary>
    /// Defaults of 9999 keep most milestones from firing until sheet values arrive; the three
    /// games-won thresholds default to 3.
    /// </summary>
    [System.Serializable]
    class Config
    {
        public float sessionTime = 9999;

        public float gameplayTime = 9999;

        public int gameplayNumber = 9999;

        public int sessionNumber = 9999;

        public int scoreLow = 9999;

        public int scoreMedium = 9999;

        public int scoreHigh = 9999;
        
        public int gamesWon1 = 3;
        
        public int gamesWon2 = 3;
        
        public int gamesWon3 = 3;
        
    }

    #endregion

    #region Checks

    /// <summary>
    /// EngagementCheck is the wrapper built by AddEngagementCheck that also sets the flag and sends
    /// the event; EngagementConditionCheck is only the threshold test.
    /// </summary>
    private delegate bool EngagementCheck();

    private delegate bool EngagementConditionCheck();

    #endregion
    
    
    /// <summary>
    /// Ten rows of column B, read in order into the ten Config fields by readConfig.
    /// </summary>
    public const string RANGE = "ENGAGEMENT_1.0.0!B1:B10";
    
    private Config config = new Config();

    #region Keys

    #region EngagementCheckKeys

    private const string KEY = "Engagement.key";

    #endregion
    
    #region AnalyticsPrefsKeys

    private const string ENGAGEMENT_SESSION_TIME = "EngagementSessionTime";

    private const string ENGAGEMENT_GAMEPLAY_TIME = "EngagementGameplayTime";

    private const string ENGAGEMENT_SCORE_LOW = "EngagementScoreLow";

    private const string ENGAGEMENT_SCORE_MEDIUM = "EngagementScoreMedium";

    private const string ENGAGEMENT_SCORE_HIGH = "EngagementScoreHigh";

    private const string ENGAGEMENT_SESSION_NUMBER = "EngagementSessionNumber";

    private const string ENGAGEMENT_GAMEPLAY_NUMBER = "EngagementGameplayNumber";
    
    private const string ENGAGEMENT_GAMES_WON_1 = "EngagementGamesWon1";
    
    private const string ENGAGEMENT_GAMES_WON_2 = "EngagementGamesWon2";
    
    private const string ENGAGEMENT_GAMES_WON_3 = "EngagementGamesWon3";

    #endregion

    #region EngagementCheck

    /// <summary>
    /// Milestone flags in DataStorage, set to 1 once their event is sent; a nonzero flag keeps the
    /// milestone from being registered again.
    /// </summary>
    private const string KEY_SESSION_TIME = "Engagement.SessionTime";

    private const string KEY_GAMEPLAY_TIME = "Engagement.GameplayTime";

    private const string KEY_SCORE_LOW = "Engagement.ScoreLow";

    private const string KEY_SCORE_MEDIUM = "Engagement.ScoreMedium";

    private const string KEY_SCORE_HIGH = "Engagement.ScoreHigh";

    private const string KEY_SESSION_NUMBER = "Engagement.SessionNumber";

    private const string KEY_GAMEPLAY_NUMBER = "Engagement.GameplayNumber";

    public const string KEY_GAMES_WON_1 = "Engagement.GamesWon";
    
    public const string KEY_GAMES_WON_2 = "Engagement.GamesWon2";
    
    public const string KEY_GAMES_WON_3 = "Engagement.GamesWon3";
    

    #endregion

    #endregion

    private List<EngagementCheck> listOfEngagementChecks;

    /// <summary>
    /// Set in Awake only when all ten flags are 1; Start then registers no checks and starts no
    /// coroutine.
    /// </summary>
    private bool eventsWasSent;

    private void Awake()
    {
        if (
            DataStorage.GetInt(KEY_SESSION_TIME) == 1 
            && DataStorage.GetInt(KEY_GAMEPLAY_TIME) == 1 
            && DataStorage.GetInt(KEY_SCORE_LOW) == 1 
            && DataStorage.GetInt(KEY_SCORE_MEDIUM) == 1 
            && DataStorage.GetInt(KEY_SCORE_HIGH) == 1 
            && DataStorage.GetInt(KEY_SESSION_NUMBER) == 1 
            && DataStorage.GetInt(KEY_GAMEPLAY_NUMBER) == 1
            && DataStorage.GetInt(KEY_GAMES_WON_1) == 1
            && DataStorage.GetInt(KEY_GAMES_WON_2) == 1
            && DataStorage.GetInt(KEY_GAMES_WON_3) == 1
        )
        {
            eventsWasSent = true;
        }
        else
        {
            System.Action readConfig = () =>
            {
                GoogleSheetsLoader.GoogleSheetValues googleSheetValues = GoogleSheetsLoader.GetValues(RANGE);
                // Without sheet data, every threshold returns to its Config default. With data,
                // the first ten rows must each hold an integer in their first cell, or int.Parse
                // throws; the time thresholds therefore take whole numbers too.
                if (googleSheetValues == null)
                {
                    config=new Config();
                    return;
                }

                config = new Config()
                {
                    sessionTime = int.Parse(googleSheetValues.values[0][0]),
                    gameplayTime = int.Parse(googleSheetValues.values[1][0]),
                    gameplayNumber = int.Parse(googleSheetValues.values[2][0]),
                    sessionNumber = int.Parse(googleSheetValues.values[3][0]),
                    scoreLow = int.Parse(googleSheetValues.values[4][0]),
                    scoreMedium = int.Parse(googleSheetValues.values[5][0]),
                    scoreHigh = int.Parse(googleSheetValues.values[6][0]),
                    gamesWon1 = int.Parse(googleSheetValues.values[7][0]),
                    gamesWon2 = int.Parse(googleSheetValues.values[8][0]),
                    gamesWon3 = int.Parse(googleSheetValues.values[9][0])
                };
            };
            readConfig();
            GoogleSheetsLoader.onLoadDone += readConfig;
            
        }
    }

    private void Start()
    {
        if (eventsWasSent) return;
        // Conditions read config when polled, not when registered, so thresholds from a later
        // sheet load apply to checks already waiting. Time.realtimeSinceStartup counts seconds
        // from application start, unaffected by time scale.
        AddEngagementCheck(KEY_SESSION_TIME, ENGAGEMENT_SESSION_TIME, () => Time.realtimeSinceStartup >= config.sessionTime);
        AddEngagementCheck(KEY_SESSION_NUMBER, ENGAGEMENT_SESSION_NUMBER, () => ApplicationValues.sessionId>=config.sessionNumber);
        
        AddEngagementCheck(KEY_SCORE_LOW, ENGAGEMENT_SCORE_LOW, () => ProfileStorage.scoreBest >= config.scoreLow);
        AddEngagementCheck(KEY_SCORE_MEDIUM, ENGAGEMENT_SCORE_MEDIUM , () => ProfileStorage.scoreBest >= config.scoreMedium);
        AddEngagementCheck(KEY_SCORE_HIGH, ENGAGEMENT_SCORE_HIGH , () => ProfileStorage.scoreBest >= config.scoreHigh);

        AddEngagementCheck(KEY_GAMEPLAY_NUMBER, ENGAGEMENT_GAMEPLAY_NUMBER, () => ProfileStorage.gameId >= config.gameplayNumber);
        AddEngagementCheck(KEY_GAMEPLAY_TIME, ENGAGEMENT_GAMEPLAY_TIME, () => ProfileStorage.timeGameplayTotal >= config.gameplayTime);

        AddEngagementCheck(KEY_GAMES_WON_1, ENGAGEMENT_GAMES_WON_1, () => ProfileStorage.gamesWon >= config.gamesWon1);
        AddEngagementCheck(KEY_GAMES_WON_2, ENGAGEMENT_GAMES_WON_2, () => ProfileStorage.gamesWon >= config.gamesWon2);
        AddEngagementCheck(KEY_GAMES_WON_3, ENGAGEMENT_GAMES_WON_3, () => ProfileStorage.gamesWon >= config.gamesWon3);


        StartCoroutine(CheckEngagementValues());
    }

    /// <summary>
    /// Registers nothing for a milestone whose flag is already nonzero. The wrapper fires only when
    /// the condition holds and ReinstallDetector.IsOk() returns true; then it sets the flag to 1,
    /// sends analyticsKey at medium priority and returns true so the poller removes it. Otherwise
    /// it stays for the next poll.
    /// </summary>
    private void AddEngagementCheck(string prefsKey, string analyticsKey, EngagementConditionCheck conditionCheck)
    {
        if (DataStorage.GetInt(prefsKey) != 0) return;
        if (listOfEngagementChecks == null) listOfEngagementChecks = new List<EngagementCheck>();

        listOfEngagementChecks.Add(() =>
        {
            if (conditionCheck() && ReinstallDetector.IsOk())
            {
                DataStorage.SetInt(prefsKey,1);
                Analytics.SendEvent(analyticsKey, EnumPriority.Medium);
                return true;
            }

            return false;
        });
    }

    IEnumerator CheckEngagementValues()
    {
        while (listOfEngagementChecks.Count != 0)
        {
            // Runs backwards so RemoveAt does not shift checks not yet visited; with three checks,
            // i takes 2, 1, 0.
            for (int i = listOfEngagementChecks.Count; --i > -1;)
            {
                EngagementCheck check = listOfEngagementChecks[i];
                if (check != null && check()) listOfEngagementChecks.RemoveAt(i);
            }

            // WaitForSeconds uses scaled time; the loop, and the coroutine with it, ends once the
            // list is empty.
            yield return new WaitForSeconds(1);
        }
    }
}
