/*
 * Base for store version lookups: a GET request with a buffered download, whose URL comes from the
 * subclass's BuildURL. Subclasses parse the response into a version string.
 */
using Newtonsoft.Json;
using UnityEngine;
using System.Text.RegularExpressions;
using UnityEngine.Networking;

namespace Game.VersionChecker
{
	public abstract class VersionRequest : UnityWebRequest, IVersionRequest
	{ 
		public const string ERROR_PARSE_TEXT = "ERROR WHILE PARSING STOR RESPONSE";
		public abstract string GetVersionString();

		protected abstract string BuildURL(string idApp);

		public VersionRequest(string id)
		{
			// BuildURL runs from the base constructor, before any subclass constructor body, so
			// implementations may use only constants and the argument.
			url = BuildURL(id); 
			method = UnityWebRequest.kHttpVerbGET;
			downloadHandler = new DownloadHandlerBuffer();
			uploadHandler = null;
		}

		protected static string ParseString(string inputString, string pattern)
		{
			Match match = Regex.Match(inputString, pattern);
			if (!match.Success)
			{
				// No match gives null; otherwise the first capture group is returned.
				return null;
			}

			return match.Groups[1].Value;
		}
		
		#region IVersionRequest explicit

		/// <summary>
		/// The explicit interface members forward to the UnityWebRequest ones, so callers can hold
		/// just IVersionRequest.
		/// </summary>
		UnityWebRequestAsyncOperation IVersionRequest.SendWebRequest()
		{
			return SendWebRequest();
		}

		string IVersionRequest.error => error;
		#endregion
	}
}
