/*
 * Picks one ads strategy per install and caches a single instance per run. With no stored type, a
 * random one of three is drawn, saved and kept on later launches; the matching strategy is built
 * and its name is sent to analytics.
 */
using UnityEngine;

public static class AdsFlow
{
    private const string KEY = "adsFlow.Strategy";

    private static IAdsFlowStrategy strategy;

    public static IAdsFlowStrategy GetStrategy()
    {
        if (strategy != null)
        {
            return strategy;
        }

        var types = new[] {AdsStrategyType.Basic, AdsStrategyType.Medium, AdsStrategyType.Aggressive};
        // Unity's integer Range excludes its upper bound, so the draw is 0, 1 or 2; it is only the
        // default, as a stored value wins.
        var value = types[UnityEngine.Random.Range(0, types.Length)];
        var type = (AdsStrategyType)DataStorage.GetInt(KEY, (int)value);

        DataStorage.SetInt(KEY, (int)type);
        DataStorage.Save();

        switch (type)
        {
            case AdsStrategyType.Basic:
                strategy = new AdsFlowStrategyBasic();
                break;
            case AdsStrategyType.Medium:
                strategy = new AdsFlowStrategyMedium();
                break;
            case AdsStrategyType.Aggressive:
                strategy = new AdsFlowStrategyAggressive();
                break;
            case AdsStrategyType.None:
                break;
            default: throw new System.ArgumentOutOfRangeException("type", type, null);
        }

        GaltaNo.Analytics.Analytics.AddParameter(KEY, strategy.ToString());

        return strategy;
    }
}
