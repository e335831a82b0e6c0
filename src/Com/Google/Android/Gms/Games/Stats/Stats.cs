/*
 * Declares a stats loader returning a pending player-stats result, given an API client and a bool
 * flag.
 */
using Com.Google.Android.Gms.Common.Api;
using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats {
    public interface Stats {
        PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }
}
