using System;
using System.Collections;
using UnityEngine;

namespace Game.VersionChecker
{
	public static class VersionCheckerHelper
	{
		[Serializable]
		public struct CheckVersionInfo
		{
			[Tooltip("Version from store")]
			public string storeVersion;
			public bool hasUpdates;
			public string URL;
		}

		static Action<CheckVersionInfo> handlerCheckUpdates;
		static bool gotUpdateInfo;

		static VersionCheckerHelper()
		{
			updateInfo = new CheckVersionInfo()
			{
				storeVersion = BuildVersionAndType.Current.ToString(3),
				hasUpdates = false,
				URL = GetStoreGameURL()
			};
		}

		public static event Action<CheckVersionInfo> CheckedVersionEvent
		{
			add
			{
				if (gotUpdateInfo)
				{
					value?.Invoke(updateInfo);
				}
				else
				{
					handlerCheckUpdates -= value;
					handlerCheckUpdates += value;
				}
			}

			remove
			{
				handlerCheckUpdates -= value;
			}
		}

		public static CheckVersionInfo updateInfo { get; private set; }

		static void OnGetVersion(Version storVer)
		{
			var buildVer = ParseToVersion(BuildVersionAndType.Current.ToString(3));
			updateInfo = new CheckVersionInfo()
			{
				storeVersion = storVer.ToString(),
				hasUpdates = storVer > buildVer,
				URL = GetStoreGameURL()
			};
			
			if (updateInfo.hasUpdates)
			{
				VersionUpdateShowChecker.NewVersion(updateInfo.storeVersion);
			}
		
			gotUpdateInfo = true;
			handlerCheckUpdates?.Invoke(updateInfo);
		}

		public static IEnumerator CheckNewVersion()
		{
			using (var versionRequest = GetVersionRequest())
			{
				yield return versionRequest.SendWebRequest();

				if (string.IsNullOrEmpty(versionRequest.error))
				{
					string responseText = versionRequest.GetVersionString();
					if (responseText != null && responseText != VersionRequest.ERROR_PARSE_TEXT)
					{
						OnGetVersion(ParseToVersion(responseText));
						yield break;
					}
				}

				OnGetVersion(new Version(0, 0, 0, 0));
			}
		}

		private static string GetStoreGameURL()
		{
#if UNITY_ANDROID
			return "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID";
#elif UNITY_IOS
		return "https://apps.apple.com/app/appname/idYOUR_APPLE_APP_ID";	
#else	
		return "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID";
#endif
		}
	
		private static IVersionRequest GetVersionRequest()
		{
#if UNITY_ANDROID
			return new VersionRequestGoogle(Application.identifier);
#elif UNITY_IOS
		return new VersionRequestApple(Application.identifier);	
#else	
			return new VersionRequestGoogle(Application.identifier);
#endif
		}

		public static Version ParseToVersion(string str)
		{
			var parts = str.Split('.');
			if (parts.Length < 2)
			{
				return new Version(0, 0, 0, 0);
			}
			return new Version(str);
		}

		internal static class VersionUpdateShowChecker
		{
			private const string SHOW_LATER_KEY = "SHOW_LATER_UPDATE";

			public static bool CanShow(CheckVersionInfo updateInfo)
			{
				if (!updateInfo.hasUpdates)
				{
					return false;
				}
				if (!PlayerPrefs.HasKey(SHOW_LATER_KEY))
				{
					return false;
				}

				return CheckNeedShowUpdateFor(updateInfo.storeVersion);
			}

			public static void ShowWindowLater()
			{
				PlayerPrefs.SetString(SHOW_LATER_KEY, updateInfo.storeVersion + "_later");
				PlayerPrefs.Save();
			}

			static bool CheckNeedShowUpdateFor(string updateInfoStoreVersion)
			{
				return !PlayerPrefs.GetString(SHOW_LATER_KEY, updateInfoStoreVersion).Contains("_later");
			}

			public static void NewVersion(string updateInfoStoreVersion)
			{
				PlayerPrefs.SetString(SHOW_LATER_KEY, updateInfoStoreVersion);
				PlayerPrefs.Save();
			}
		}
	}
}
