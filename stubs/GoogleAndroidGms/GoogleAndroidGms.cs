// Stand-in for the Google Play services JNI wrappers (Com.Google.Android.Gms): the type names used by the copied fragments.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    // No `where R : Result`: that interface is one of the game's copied files, which this assembly cannot see.
    public interface PendingResult<R>
    {
    }

    public class GoogleApiClient
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats
    {
    }

    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
