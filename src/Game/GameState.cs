/*
 * Owns game-wide controllers and the last level's outcome as a singleton. Awake builds the
 * controllers from DataManager.Data and stops early, leaving them null, when no data is loaded.
 * Kitchen configurations arrive by asset bundle download: GetCurrentKitchenConfig and
 * ReloadKitchensConfigs queue downloads, OnKitchenAssetsDownloaded adds each result to
 * gameKitchens, and the GetKitchenSetting lookups read that list. WinLevel, LoseLevel and
 * PrepareStartLevel record the level flow in LastResult.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Analytics;
using Core.AssetsManager;
using Core.Data;
using Core.Logs;
using Core.UI;
using Game.Attempts;
using Game.Boosters;
using Game.DailyBonus;
using Game.Dialogs;
using Game.Kitchen;
using Game.Kitchen.Upgrades;
using Game.Profiles;
using Game.Tasks;
using Game.Tutorial;
using UI.City;
using UnityEngine;
using GameKit.Data.Provider;

namespace Game
{
	public struct LastLevelResult
	{
		public int EarnedCoins;
		public bool IsLevelCompleted;
		public bool LevelWasStarted;

		public override string ToString() => $"Completed {IsLevelCompleted}\n WasStarted {LevelWasStarted} Coins {EarnedCoins}";

		/// <summary>
		/// Clears the two flags but keeps EarnedCoins.
		/// </summary>
		public void Reset()
		{
			IsLevelCompleted = false;
			LevelWasStarted = false;
		}
	}

    [Prefab("GameState")]
    public class GameState : Singleton<GameState>
    {
        List<KitchenSettings> gameKitchens;
        public string[] RestaurantNames;

        /// <summary>
        /// A field, not a property, so assignments such as LastResult.EarnedCoins change the stored
        /// struct itself and not a copy.
        /// </summary>
        public LastLevelResult LastResult;
        public IRestoreAttemptsController AttemptsController { get; private set; }

        public DailyBonusController dailyBonusController { get; private set; }

        public IDialogController dialogsController { get; private set; }

        [Tooltip("Unlock data")]
        public List<KitchenUIData> unlockData;

		public ITasksController TasksController { get; private set; }

		public IUpgradesController upgradesController { get; private set; }

		public int invisibleStars;

        public RateUsChecker RateUs { get; private set; }

        public bool IsLoading { get; private set; }
        public float LoadingProgress { get; private set; }

        BoosterBoxStatus boosterStatus = new BoosterBoxStatus();

        protected override void Awake()
        {
            base.Awake();
            // Set before the data check, so it stays true if Awake returns early.
            IsLoading = true;
            var data = DataManager.Data;
            if (data == null)
                return;
            var attemptRestorePattern = data.First<DAttemptRestore>();
            AttemptsController = new AttemptsController(attemptRestorePattern.RestoreCooldown, attemptRestorePattern.VideoCooldown);

            dailyBonusController = new DailyBonusController();

            RateUs = new RateUsChecker();

            gameKitchens = new List<KitchenSettings>(RestaurantNames.Length);

            TasksController = new TasksController(data);
            dialogsController = new DialogController(data, TasksController, Singleton<TutorialController>.main);
            upgradesController = new UpgradesController(data);
            ResetBoosterState();
        }

        void Start()
        {
            _downloadedKitchensCounter = 0;
        }

        public void GetCurrentKitchenConfig()
        {
            IsLoading = true;
            // Existing kitchen configs are destroyed and removed before the current one is
            // requested.
            if (gameKitchens.Count > 0)
            {
                ClearKitchensConfigs();
            }
            // Keeps a single subscription; only a "currentKitchen" result unsubscribes.
            Singleton<AssetBundleDownloader>.main.AssetsDownloaded -= OnKitchenAssetsDownloaded;
            Singleton<AssetBundleDownloader>.main.AssetsDownloaded += OnKitchenAssetsDownloaded;
            string kitchenId = Profile.main.CurrentLevelInfo.KitchenId;
            // The bundle is found by the lower-cased kitchen id and tagged currentKitchen, which
            // is the tag that lets the handler end loading.
            Singleton<AssetBundleDownloader>.main.QueueBundleDownload<KitchenSettings>(AssetBundlesConfig.GetAssetBundleUrl(kitchenId.ToLower()), false, "currentKitchen",
                                                                                    DownloadProgress, "");
        }

        /// <summary>
        /// Shared by every queued download, so LoadingProgress holds whichever download reported
        /// last.
        /// </summary>
        void DownloadProgress(float progress)
        {
            LoadingProgress = progress;
        }

        public void ClearKitchensConfigs()
        {
            foreach(var k in gameKitchens)
            {
                // allowDestroyingAssets is true because these objects come from downloaded bundles
                // and not from the scene.
                DestroyImmediate(k, true);
            }
            gameKitchens.Clear();
        }

        public void ReloadKitchensConfigs()
        {
            // Skips the requests when the list already holds as many kitchens as there are names,
            // for example three names and three loaded configs.
            if (RestaurantNames.Length == gameKitchens.Count) 
                return;
            Singleton<AssetBundleDownloader>.main.AssetsDownloaded -= OnKitchenAssetsDownloaded;
            Singleton<AssetBundleDownloader>.main.AssetsDownloaded += OnKitchenAssetsDownloaded;
            for (var i = 0; i < RestaurantNames.Length; i++)
            {
                // Tagged kitchen, so these results are stored without changing IsLoading or
                // unsubscribing the handler.
                Singleton<AssetBundleDownloader>.main.QueueBundleDownload<KitchenSettings>(AssetBundlesConfig.GetAssetBundleUrl(RestaurantNames[i].ToLower()), false, "kitchen",
                                                                                    DownloadProgress, "");
            }
        }

        void OnKitchenAssetsDownloaded(Object[] kitchens, object dTag)
        {
            // The tag arrives as an object; anything other than the two kitchen strings belongs to
            // another download and is ignored.
            var tag = dTag as string;
            if (tag == null) return;
            if (!tag.Equals("kitchen") && !tag.Equals("currentKitchen")) return;
            // Only the first downloaded object is kept; an object of another type is added as null
            // through the as cast.
            gameKitchens.Add(kitchens[0] as KitchenSettings);
            if (tag.Equals("currentKitchen"))
            {
                Debug.Log("Current kitchen loaded");
                Singleton<AssetBundleDownloader>.main.AssetsDownloaded -= OnKitchenAssetsDownloaded;
                IsLoading = false;
            }

        }

        /// <summary>
        /// Returns the current boosterStatus on each read, so a reference taken before
        /// ResetBoosterState keeps pointing at the replaced object.
        /// </summary>
        public IBoosterStatus<bool> BoosterActiveStatus => boosterStatus;

        public void SetCoinsInLastLevel(int coins)
        {
            LastResult.EarnedCoins = coins;
        }

        public KitchenSettings GetCurrentKitchenSetting()
        {
            var kitchenId = Profile.main.CurrentLevelInfo.KitchenId;
            return GetKitchenSetting(kitchenId);
        }

        public KitchenSettings GetKitchenSetting(string kitchenId)
        {
            // Returns null until a config with that uniqueID has been downloaded.
            return gameKitchens.FirstOrDefault(k => k.uniqueID == kitchenId);
        }

        public void ResetBoosterState()
        {
            boosterStatus = new BoosterBoxStatus();
        }

        public KitchenUIData GetKitchenUIData(string kitchenName)
        {
            // Matches kitchen names ignoring case and returns null when none matches.
            return unlockData.Find(d => d.KitchenName.Equals(kitchenName, System.StringComparison.OrdinalIgnoreCase));
        }


        public void WinLevel()
        {
            // UnlockNextLevel runs first because it returns the finished kitchen's name, which
            // selects the upgrades to open.
            var pastKitchenName = Profile.main.UnlockNextLevel();
            RateUs.PlayerFinishLevel();
            upgradesController.OpenUpgradesAfterLevel(pastKitchenName);
            UserResources.main.ChangeCurrencyAmount(Currency.Stars, 1, false);
            invisibleStars++;
            ResetBoosterState();
            LastResult.IsLevelCompleted = true;
        }

        public void LoseLevel()
        {
            AttemptsController.RemoveAttempt();

            ResetBoosterState();
            LastResult.IsLevelCompleted = false;
        }

        int _downloadedKitchensCounter;

        public void PrepareStartLevel()
        {
            LastResult.LevelWasStarted = true;
        }

		void OnApplicationQuit()
		{
			CraftLog.Quit();
		}

	}

	public class RateUsChecker
    {
        RateUsData _data;

        /// <summary>
        /// Loads the stored rate-us data once at construction; later calls work on that loaded
        /// object.
        /// </summary>
        public RateUsChecker()
        {
            _data = new ObjectFileReader<RateUsData>().ReadData();
        }

        public void TryShowPopup(IPopupController popupController)
        {
            // The popup is queued only when the data asks for it, and the popup's bool result
            // reaches Drop through AfterShowPopup.
            if (_data.NeedShow)
            {
                popupController.AddToQueue<RateUsPopup>("rateUs").UpdateUI(AfterShowPopup);
            }
        }

        public void PlayerFinishLevel()
        {
            // Level completions are forwarded only while the data reports it is watching.
            if (_data.NeedWatch)
            {
                _data.PlayerFinishLevel();
            }
        }

        private void AfterShowPopup(bool isset)
        {
            _data.Drop(isset);
        }
    }
}
