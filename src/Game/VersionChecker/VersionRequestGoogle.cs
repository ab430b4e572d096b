/*
 * Loads the Play Store page for the app ID in English and extracts the current version in two
 * regex passes. Either failure gives ERROR_PARSE_TEXT, which VersionCheckerHelper treats as no
 * store version.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Game.VersionChecker
{
	public class VersionRequestGoogle : VersionRequest
	{
		public const string GOOGLE_PLAY_BLANK = "https://play.google.com/store/apps/details?id=";
		/// <summary>
		/// ParseString keeps only the first capture group of this match: the text following the
		/// "Current Version" label.
		/// </summary>
		private const string FIND_VERSION_SECTION_PATTERN = @"<div[^>]*?>Current\sVersion</div><span[^>]*?>(.*?)><div[^>]*?>(.*?)><span[^>]*?>(.*?)</span>";
		/// <summary>
		/// Applied to that group, this captures the text after htlgb"&gt; up to the next &lt;/s,
		/// the version string itself.
		/// </summary>
		private const string FIND_VERSION_STRING_PATTERN = @"htlgb"">([^<]*)</s";

		public VersionRequestGoogle(string bundleId) : base(bundleId) { }

		protected override string BuildURL(string idApp) => 
			GOOGLE_PLAY_BLANK + idApp + "&hl=en";

		public override string GetVersionString()
		{
			if (isDone)
			{
				string sectionVersion = ParseString(downloadHandler.text, FIND_VERSION_SECTION_PATTERN);
				if (string.IsNullOrEmpty(sectionVersion))
				{
					return ERROR_PARSE_TEXT;
				}

				string responseText = ParseString(sectionVersion, FIND_VERSION_STRING_PATTERN);
				if (!string.IsNullOrEmpty(responseText))
				{
					return responseText;
				}
				return ERROR_PARSE_TEXT;
			}

			throw new Exception("Request not done");
		}
	}
}
