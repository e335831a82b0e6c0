/*
 * Result of a player-stats load, which adds access to PlayerStats.
 */
using Com.Google.Android.Gms.Common.Api;
using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats {
    public interface Stats_LoadPlayerStatsResult : Result {
        PlayerStats getPlayerStats();
    }

}
