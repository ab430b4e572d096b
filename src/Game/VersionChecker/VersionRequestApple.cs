/*
 * Asks the iTunes lookup endpoint for the app by bundle ID and reads the version field of the
 * first result from the JSON reply.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace Game.VersionChecker
{
	public class VersionRequestApple : VersionRequest
	{
		public const string ITUNSE_API_FIND_ID_BLANK = "http://itunes.apple.com/lookup?bundleId=";

		public VersionRequestApple(string bundleId) : base(bundleId) { }

		public override string GetVersionString()
		{
			if (isDone)
			{
				var jsObject = JsonConvert.DeserializeObject<Dictionary<string, object>>(downloadHandler.text);

				// Json.NET deserializes integers as long, so resultCount is cast to long.
				var count = (long) jsObject["resultCount"];
				Debug.Log(count.GetType().Name);

				// No results gives null. Results or a first entry of an unexpected shape give
				// "UNKNOWN" instead.
				if (count < 1)
					return null;

				var resultsArr = jsObject["results"] as Array;

				if (resultsArr == null)
					return "UNKNOWN";

				var result = resultsArr.GetValue(0) as IDictionary<string, object>;

				return result != null ? (string) result["version"] : "UNKNOWN";
			}

			// Calling before the request completes throws, so read only after SendWebRequest has
			// finished.
			throw new Exception("Request not done");
		}

		protected override string BuildURL(string bundleId)
		{
			var text = ITUNSE_API_FIND_ID_BLANK + bundleId;
			Debug.Log(text);
			return text;
		}
	}
}
