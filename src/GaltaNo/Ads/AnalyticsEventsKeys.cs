/*
 * Constant parameter keys for ad analytics events, for the ads provider and game id.
 */
namespace GaltaNo.Ads
{
    internal static class AnalyticsEventsKeys
    {
        public const string ADS_PROVIDER = "adsProvider";
        public const string GAME_ID      = "gameID";
    }
}
