/*
 * A Result that, besides its inherited status, exposes the loaded PlayerStats through
 * getPlayerStats.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats
{
	public partial interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
	{
		Com.Google.Android.Gms.Games.Stats.PlayerStats getPlayerStats();

	}
}
