// Stands in for the Google Play services Java bindings (namespace Com.Google.Android.Gms.*) that the in-tree
// src/Com/** interfaces name but do not declare. Types only: no game code calls them.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class GoogleApiClient
    {
    }

    public abstract class PendingResult<R> where R : Result
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats
    {
    }

    /// <summary>The result of Stats.loadPlayerStats; implements the in-tree Result through Stats_LoadPlayerStatsResult.</summary>
    public class Stats_LoadPlayerStatsResultObject : Stats_LoadPlayerStatsResult
    {
        public Com.Google.Android.Gms.Common.Api.Status getStatus()
        {
            return null;
        }

        public PlayerStats getPlayerStats()
        {
            return null;
        }
    }
}
