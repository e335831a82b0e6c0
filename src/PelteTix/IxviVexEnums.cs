/*
 * Ad type and log level enums, with log levels running from OFF at 0 through ERROR at 1 up to
 * DEBUG at 5.
 */
namespace PelteTix
{
    public enum IxviVexAdType
    {
        Undefined = 0,
        Interstitial = 1,
        RewardedVideo = 2,
        Banner = 3,
        MRECT = 4,
        Leaderboard = 5,
        Skyscraper = 6
    }

    public enum IxviVexLogLevel
    {
        DEBUG = 5,
        LOG = 4,
        INFO = 3,
        WARNING = 2,
        ERROR = 1,
        OFF = 0
    }
}
