/*
 * Holds project-wide settings in a ScriptableObject asset: the loader screen prefab, UI and
 * tutorial settings, store unlock levels, double-touch limits and the gem-to-coin rate. Code reads
 * them through the static main property.
 */
using Core;
using UI.Startup;
using UnityEngine;

namespace Game
{
	public class GlobalSettings : ScriptableObject
	{
		private static readonly string assetName = "GlobalSettings";

		[Tooltip("Reference to loaderScreen")]
		public LoaderScreen LoaderScreenPrefab;

		private static GlobalSettings instance;

		[Tooltip("UI Settings")]
		public UISettings uiSettings;

		[Tooltip("Tutorial settings")]
		public TutorialSettings tutorialSettings;

		[Tooltip("The level at which opens boosters page in the store.")]
		public string boostersUnlockLevel;

		[Tooltip("The level at which user can buy continue boosters.")]
		public string continueBoostersLevelUnlock;

		public static GlobalSettings main
		{
			get
			{
				// The asset is loaded only on first access and then cached in the static field for
				// every later call.
				if (instance == null)
				{
					instance = Resources.Load<GlobalSettings>(assetName);
					if (instance == null)
					{
						// If no asset named "GlobalSettings" is in a Resources folder, an
						// in-memory instance with the field defaults is used, so main never
						// returns null.
						instance = CreateInstance<GlobalSettings>();
					}
				}
				return instance;
			}
		}

		[Tooltip("Maximum delay in seconds between two touches after which they are treated as separate touches but not a double touch.")]
		public float doubleTouchTimeThrehold = 0.5f;
		public float doubleTouchDistance = 5f;
		public float doubleTouchAnimationTime = 1f;
		[SerializeField, Tooltip("The course of gems to coins")]
		public int OneGemInCoins = 10;
	}
}
