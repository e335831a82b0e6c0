/*
 * Constant event names logged when an ad is shown or clicked, one show and one click name for each
 * of the Rv, Bn and Int suffixes.
 */
namespace GaltaNo.Ads
{
    internal static class AnalyticsEvents
    {
        public const string ADS_SHOW_RV    = "AdsShowRv";
        public const string ADS_SHOW_BN    = "AdsShowBn";
        public const string ADS_SHOW_INT   = "AdsShowInt";
        public const string ADS_CLICK_RV   = "AdsClickRv";
        public const string ADS_CLICK_BN   = "AdsClickBn";
        public const string ADS_CLICK_INT  = "AdsClickInt";
    }
}
