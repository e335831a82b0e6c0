// Stand-in for the Google Play Games plugin for Unity: the type names used by the copied IClientImpl (nothing calls them).
namespace GooglePlayGames
{
    public interface TokenClient
    {
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
    }

    public enum CommonStatusCodes
    {
        Success = 0
    }

    public class PlayerStats
    {
    }

    public enum Gravity
    {
        TOP = 48,
        BOTTOM = 80
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration
    {
    }
}
