/*
 * Declares the result contract: a result object reports its status through getStatus.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api
{
	public partial interface Result 
	{
		Com.Google.Android.Gms.Common.Api.Status getStatus();

	}
}
