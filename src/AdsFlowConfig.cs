/*
 * Data shapes for per-strategy ad settings, one set for each of the three strategies, read and
 * written as JSON through Unity's JsonUtility.
 */
using System;
using UnityEngine;

[Serializable]
public class AdsStrategyConfig
{
    public bool prerollEnabled;
    public bool interstitialEnabled;
    public bool continueVideoEnabled;
    public AdsStrategyType strategyForced;
    public float interstitialCooldown;
    public float interstitialCooldown2_7;
    public float interstitialCooldown8;
    public float minScoreToShow;
    public float averageScoreToShow;
}

[Serializable]
public class AdsFlowConfig
{
    public AdsStrategyConfig basic;
    public AdsStrategyConfig medium;
    public AdsStrategyConfig agressive;

    public AdsFlowConfig()
    {
    }

    public AdsFlowConfig(AdsStrategyConfig basic, AdsStrategyConfig medium, AdsStrategyConfig agressive)
    {
        this.basic = basic;
        this.medium = medium;
        this.agressive = agressive;
    }

    /// <summary>
    /// Basic, Medium and Aggressive map to their fields; None or any other value yields null.
    /// </summary>
    public AdsStrategyConfig this[AdsStrategyType type]
    {
        get
        {
            switch (type)
            {
                case AdsStrategyType.Basic: return basic;
                case AdsStrategyType.Medium: return medium;
                case AdsStrategyType.Aggressive: return agressive;
                default: return null;
            }
        }
    }

    /// <summary>
    /// A new object is built on every read, so changing one copy never alters another; only the
    /// three switches are on, and every cooldown and score threshold stays 0.
    /// </summary>
    public static AdsStrategyConfig DefaultStrategyConfig => new AdsStrategyConfig
    {
        prerollEnabled = true,
        interstitialEnabled = true,
        continueVideoEnabled = true
    };

    /// <summary>
    /// JsonUtility writes the public fields by name, so the key for the aggressive set is
    /// "agressive" as spelled.
    /// </summary>
    public string ToJsonString()
    {
        return JsonUtility.ToJson(this);
    }

    public static AdsFlowConfig ParseCurrentConfig(string configString)
    {
        return JsonUtility.FromJson<AdsFlowConfig>(configString);
    }
}
