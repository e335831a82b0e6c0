/*
 * Decides from a JSON config of profiles whether a signal-triggered action succeeds or fails, and
 * answers with that action's success or fail signal. Init loads the stored or bundled config and
 * selects the saved profile. SetProfile subscribes OnSignalReceived to the entrance signal of each
 * strategy in that profile, and OnSignalReceived asks each matching strategy whether it can
 * appear. SetConfig swaps in a config chosen by app version, and the registered data getters feed
 * values into strategy conditions through FillConditionsString. Init must run before a SET_PROFILE
 * signal or SetConfig, because both read mainConfig.
 */
using System;
using System.Collections.Generic;
using GameDevWare.Dynamic.Expressions.CSharp;
using Newtonsoft.Json;
using UnityEngine;

public static class Antimony
{
    public const string SIGNAL_CONFIG_UPDATED = "CONFIG_UPDATED";

    private const string CONFIG = "RemoteAppConfig.config";
    private const string PROFILE = "RemoteAppConfig.profile";

    public delegate int GetValueI();
    
    /// <summary>
    /// SetProfile and OnSignalReceived invoke sendSignal, subscribe and unsubscribe without a null
    /// check, so handlers must be attached before Init.
    /// </summary>
    public static event Action<string> sendSignal;
    public static event Action<string, Action<string>> subscribe;
    public static event Action<string, Action<string>> unsubscribe;
    
    /// <summary>
    /// Maps placeholder tokens such as "{repeatingtimeinsession}" to functions that return their
    /// current integer value.
    /// </summary>
    private static readonly Dictionary<string, GetValueI>
        dataDictionary = new Dictionary<string, GetValueI>();
    
    private static float repeatingSessionTimeStart;

    private static GaltaNo.Config.Config mainConfig;
    private static GaltaNo.Config.Profile currentProfile;
    
    static Antimony()
    {
        // Parses signals like "SET_PROFILE?profile=name&x=y". Each pair with key "profile" calls
        // SetProfile, so when there are several, the last one naming an existing profile wins.
        Dispatcher.Subscribe("SET_PROFILE", signal =>
        {
            string[] allSignalsParams = signal.SafeSplit(new[] {'?'}, StringSplitOptions.RemoveEmptyEntries);
            if (allSignalsParams.Length != 2)
            {
                return;
            }

            string[] allParams = allSignalsParams[1].SafeSplit(new[] {'&'}, StringSplitOptions.RemoveEmptyEntries);

            foreach (string singleParam in allParams)
            {
                string[] keyValue = singleParam.SafeSplit(new[] {'='}, StringSplitOptions.RemoveEmptyEntries);
                if (keyValue.Length != 2)
                {
                    continue;
                }

                if (keyValue[0] == "profile")
                {
                    SetProfile(keyValue[1]);
                }
            }
        });
        
        // Whole seconds since the last ResetRepeatingSessionTimer call, truncated: 75.9 s gives
        // 75.
        AddDataGetter("{repeatingtimeinsession}", () => (int)(Time.realtimeSinceStartup - repeatingSessionTimeStart));
    }

    public static void Init()
    {
        string configString = DataStorage.GetString(CONFIG, string.Empty);
        string profileName = DataStorage.GetString(PROFILE, "default");
        
        if (string.IsNullOrEmpty(configString))
        {
            // Falls back to the "config" TextAsset in Resources when SetConfig has stored nothing
            // yet.
            configString = Resources.Load<TextAsset>("config").text;
        }

        mainConfig = JsonConvert.DeserializeObject<GaltaNo.Config.Config>(configString);

        ResetRepeatingSessionTimer();
        SetProfile(profileName);
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so each token can be registered only once.
    /// </summary>
    public static void AddDataGetter(string key, GetValueI getValue)
    {
        dataDictionary.Add(key, getValue);
    }
    
    /// <summary>
    /// Replaces each registered token with its current value: with 75 s elapsed,
    /// "{repeatingtimeinsession} &gt; 60" becomes "75 &gt; 60". Every getter is invoked on each
    /// call, even when its token is absent.
    /// </summary>
    public static string FillConditionsString(string conditionsString)
    {
        foreach (var keyValue in dataDictionary)
        {
            var key = keyValue.Key;
            var value = keyValue.Value.Invoke();
            conditionsString = conditionsString.Replace(key, value.ToString());
        }

        return conditionsString;
    }

    private static void OnSignalReceived(string signal)
    {
        if (currentProfile == null)
        {
            return;
        }

        // Each strategy whose entrance signal matches answers separately, so one signal can send
        // several success or fail signals.
        foreach (var action in currentProfile.actions)
        {
            foreach (var strategy in action.strategies)
            {
                if (strategy.entranceSignal != signal)
                {
                    continue;
                }

                // CanAppear may move the strategy to its next step. Only a success counts an
                // appearance.
                if (strategy.CanAppear())
                {
                    strategy.IncrementAppearance();
                    sendSignal(action.signalSuccess);
                }
                else
                {
                    sendSignal(action.signalFail);
                }
            }
        }
    }

    private static void SetProfile(string profileName)
    {
        // An unknown name leaves both the current profile and the stored name untouched.
        var profileToSwitch = Array.Find(mainConfig.profiles, profile => profile.name == profileName);
        
        if (profileToSwitch == null)
        {
            return;
        }
        
        // The name is stored even when that profile is already current, so the choice survives
        // restarts.
        DataStorage.SetString(PROFILE, profileName);
        
        // This is a reference comparison. After SetConfig the profiles are new objects, so the
        // same name still resubscribes.
        if (currentProfile == profileToSwitch)
        {
            return;
        }
        
        if (currentProfile != null)
        {
            foreach (var action in currentProfile.actions)
            {
                foreach (var strategy in action.strategies)
                {
                    unsubscribe(strategy.entranceSignal, OnSignalReceived);
                }
            }
        }

        currentProfile = profileToSwitch;
        foreach (var action in currentProfile.actions)
        {
            foreach (var strategy in action.strategies)
            {
                // The hash keys the strategy's saved counters in DataStorage, so it has to be set
                // before any counter is read. Strategies with equal profile name and signals share
                // counters.
                strategy.hash = currentProfile.name + action.signalFail + action.signalSuccess + strategy.entranceSignal;
                subscribe(strategy.entranceSignal, OnSignalReceived);

                // Resettable strategies go back to their first step each time their profile
                // becomes current.
                if (strategy.isResettable)
                {
                    strategy.Reset();
                }
            }
        }
        
        DataStorage.Save();
        
        sendSignal.InvokeSafe(SIGNAL_CONFIG_UPDATED);
    }

    public static void SetConfig(GoogleSheetsLoader.GoogleSheetValues sheets)
    {
        string configJson = string.Empty;

        if (sheets == null || sheets.values == null)
        {
            return;
        }

        // Each row is read as [app version, config JSON]. The first row whose first cell equals
        // Application.version is used.
        foreach (string[] values in sheets.values)
        {
            if (values[0] != Application.version)
            {
                continue;
            }

            configJson = values[1];
            break;
        }

        // If no row matches, configJson stays empty and deserializes to null. The throw below then
        // rejects it, and the current config stays in place.
        GaltaNo.Config.Config newConfig = null;

        try
        {
            newConfig = JsonConvert.DeserializeObject<GaltaNo.Config.Config>(configJson);

            if (newConfig == null)
            {
                throw new Exception("Wrong fromat");
            }
            
            // Only a changed version wipes saved strategy progress and persists the new JSON for
            // the next Init. An equal version replaces the config in memory only.
            if (newConfig.version != mainConfig.version)
            {
                ResetSavedState();
                DataStorage.SetString(CONFIG, configJson);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return;
        }
        
        // Handlers are removed for every strategy of the old config before it is dropped.
        // SetProfile then subscribes the new profile's strategies.
        foreach (var profile in mainConfig.profiles)
        {
            foreach (var action in profile.actions)
            {
                foreach (var strategy in action.strategies)
                {
                    unsubscribe(strategy.entranceSignal, OnSignalReceived);

                    if (newConfig.version != mainConfig.version)
                    {
                        strategy.Reset();
                    }
                }
            }
        }
        
        mainConfig = newConfig;
        DataStorage.Save();
        
        GaltaNo.Analytics.Analytics.AddParameter("ads_config_version", "# " + newConfig.version);
        
        // Re-selects the stored profile by name within the new config.
        var profileName = DataStorage.GetString(PROFILE, "default");
        SetProfile(profileName);
    }
    
    public static void ResetRepeatingSessionTimer()
    {
        repeatingSessionTimeStart = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Deletes the saved counters of every strategy in the current config and starts a save.
    /// </summary>
    private static void ResetSavedState()
    {
        foreach (var profile in mainConfig.profiles)
        {
            foreach (var action in profile.actions)
            {
                foreach (var strategy in action.strategies)
                {
                    strategy.Reset();
                }
            }
        }
        
        DataStorage.Save();
    }
}
