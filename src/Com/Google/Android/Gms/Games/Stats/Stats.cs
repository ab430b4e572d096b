/*
 * Stats API contract: loadPlayerStats takes a GoogleApiClient and a boolean, and returns a
 * PendingResult of Stats_LoadPlayerStatsResultObject.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats
{
	public partial interface Stats 
	{
		Com.Google.Android.Gms.Common.Api.PendingResult<Com.Google.Android.Gms.Games.Stats.Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
	}
}
