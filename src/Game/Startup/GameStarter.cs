/*
 * Drives game startup from a Unity object: it switches the localization sheet to one matching the
 * build type, checks the main config's ETag, downloads and parses it, and stops with an update
 * popup when the build is older than the config requires. Otherwise it fetches ETags for config
 * files and main asset bundles, downloads whatever is new or changed while updating the progress
 * view, queues background bundles, waits for localization, and loads the level or meta scene.
 * Control moves through coroutines and downloader events, and _localizationIsLoaded joins the
 * localization path to the download path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core;
using Core.AssetsManager;
using Core.Analytics.CraftOneSignal;
using Core.Analytics.Metrica;
using Core.Data;
using Core.UI;
using Game.Kitchen.Data;
using Game.Profiles;
using Game.VersionChecker;
using I2.Loc;
using Newtonsoft.Json;
using UI;
using UI.Startup;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace Game.Startup
{
    public class GameStarter : MonoBehaviour
    {
        /// <summary>
        /// ETags gathered by HEAD requests, in URL order; they are used only when one exists for
        /// every URL, since a missing header or an aborted retry leaves the list shorter.
        /// </summary>
        private List<string> configsEtagsFromServer = new List<string>();
        private List<string> assetBundlesEtagsFromServer = new List<string>();

        [Tooltip("Used to vizualize a game loading progress to the user.")]
        [SerializeField]
        private ProgressView loadingView = null;

        [Tooltip("Used to show gdpr at first lunch")]
        [SerializeField]
        private GDPRStartDialog _gdpr_prefab_window = null;

        /// <summary>
        /// Counts changed config files; when above zero, _needDownloadResourcesCount carries one
        /// extra step for the config download, which is subtracted again wherever only bundles
        /// matter.
        /// </summary>
        private int _needDownloadConfigsCount = 0;
        private int _needDownloadResourcesCount = 0;
        /// <summary>
        /// Set once the localization sheet is settled or its update failed; LoadGameFiles polls it
        /// before finishing.
        /// </summary>
        private bool _localizationIsLoaded;
        [SerializeField] private Canvas _parentCanvas = null;
        [SerializeField] private string assetsBaseUrl = "http://assets.example/hellcooking";
        private LoadingAnalyticsSender _senderAnalytic;
        
        
        /// <summary>
        /// Asset URLs are built from the base URL, build type, a stored custom version (default
        /// "latest") and the platform before anything downloads. A profile flagged for deletion
        /// only gets a reload popup that quits, and the localize handler is never subscribed.
        /// </summary>
        private void Awake()
        {
            AssetBundlesConfig.SetResourcesUrl(assetsBaseUrl, BuildVersionAndType.CurrentBuildType.ToString(), PlayerPrefs.GetString("customVersion", "latest"), Application.platform);
            if (Profile.main.DeleteProfile)
            {
                PopupController.main.AddToQueue<LoadingErrorPopup>().UpdateUI("PLEASE_RELOAD_GAME", "", "OK",
                    Application.Quit);
                return;
            }

            LocalizationManager.OnLocalizeEvent += LocalizationManagerOnLocalizeEvent;
        }

        /// <summary>
        /// Localizes before the deletion check. The GDPR dialog opens alongside loading rather than
        /// blocking it, and its accept event goes to the profile.
        /// </summary>
        private void Start()
        {
            LocalizationManager.LocalizeAll(true);
            if (Profile.main.DeleteProfile)
            {
                PopupController.main.AddToQueue<LoadingErrorPopup>().UpdateUI("PLEASE_RELOAD_GAME", "", "OK",
                    Application.Quit);
                return;
            }

            // Must be set before LoadGameConfig, which sends loading steps through it.
            _senderAnalytic = MetricaAnalyticsManager.main.loadingAnalyticsSender;
            LoadGameConfig();
            if (!Profile.main.AplyGDPR)
                Instantiate(_gdpr_prefab_window, _parentCanvas.transform).UserAplyFGPREvent += Profile.main.UserApplyGDPR;
        }

        /// <summary>
        /// Unsubscribes itself first, so it runs once. PreStore and Release map to Store so those
        /// builds share one sheet; e.g. a Release build uses "Localization Store".
        /// </summary>
        private void LocalizationManagerOnLocalizeEvent()
        {
            LocalizationManager.OnLocalizeEvent -= LocalizationManagerOnLocalizeEvent;
            LanguageSourceData source = LocalizationManager.Sources[0];
            BuildType game_build_type = BuildVersionAndType.CurrentBuildType;
            if (game_build_type == BuildType.PreStore || game_build_type == BuildType.Release)
            {
                game_build_type = BuildType.Store;
            }

            var oldName = source.Google_SpreadsheetName;
            source.Google_SpreadsheetName = "Localization " + game_build_type;
            // Reload only when this build's sheet differs from the one the source had.
            if (oldName != source.Google_SpreadsheetName)
            {
                LocalizationManager.Sources.Remove(LocalizationManager.Sources[0]);
                LocalizationManager.Sources.Add(source);
                // Subscribed before UpdateSources so the next localize event marks localization as
                // loaded.
                LocalizationManager.OnLocalizeEvent += LocalizationManagerOnLocalized;
                if (!LocalizationManager.UpdateSources())
                {
                    Debug.LogError("LocalizationManager error then UpdateSources; Try Use " +
                                   source.Google_SpreadsheetName);
                    // The flag is still set on failure so the wait in LoadGameFiles ends with the
                    // old sheet.
                    _localizationIsLoaded = true;
                }
                else
                    LocalizationManager.LocalizeAll(true);
            }
            else
            {
                _localizationIsLoaded = true;
            }
        }

        /// <summary>
        /// One-shot handler for the localize event after a sheet switch; it releases the wait in
        /// LoadGameFiles.
        /// </summary>
        private void LocalizationManagerOnLocalized()
        {
            LocalizationManager.OnLocalizeEvent -= LocalizationManagerOnLocalized;
            Debug.Log("LocalizationManagerOnLocalized: " + LocalizationManager.Sources[0].Google_SpreadsheetName);
            _localizationIsLoaded = true;
        }

        /// <summary>
        /// The offline check only reports an analytics step; loading goes on either way.
        /// </summary>
        private void LoadGameConfig()
        {
            _senderAnalytic.SendLoadingStepEvent("check version");
            if (!AssetBundleDownloader.main.CheckInternetConnection(false))
            {
                _senderAnalytic.SendLoadingStepEvent("offline mode");
            }

            StartCoroutine(CheckMainConfig());
        }

        /// <summary>
        /// Gets at most one ETag for the main config; an empty list, from an absent header or two
        /// failed HEAD requests, makes the download run without an ETag.
        /// </summary>
        IEnumerator CheckMainConfig()
        {
            string configPath = AssetBundlesConfig.GetConfigFileUrl("GameConfigs.json");
            var headList = new List<string>();
            yield return GetEtagsForFilesFromServer(new string[] {configPath}, headList);
            if (headList.Count > 0)
            {
                OnMainConfigCheckComplete(true, headList[0]);
            }
            else
            {
                OnMainConfigCheckComplete(false, string.Empty);
            }
        }

        void OnMainConfigCheckComplete(bool isHeadEtagRecieved, string etag)
        {
            Debug.Log("Main config etag recieved:" + isHeadEtagRecieved + ' ' + etag);
            // Subscribed before queueing; the handler ignores text downloads whose tag is not
            // "gameConfigs".
            AssetBundleDownloader.main.TextAssetDownloaded += OnMainConfigDownloaded;
            if (isHeadEtagRecieved)
            {
                AssetBundleDownloader.main.QueueBundleDownload<TextAsset>(
                    AssetBundlesConfig.GetConfigFileUrl("GameConfigs.json"), false, "gameConfigs", null, etag);
            }
            else
            {
                AssetBundleDownloader.main.QueueBundleDownload<TextAsset>(
                    AssetBundlesConfig.GetConfigFileUrl("GameConfigs.json"), false, "gameConfigs");


            }
        }

        /// <summary>
        /// Other text downloads share this event, so it returns until its own tag arrives, then
        /// unsubscribes.
        /// </summary>
        void OnMainConfigDownloaded(string txt, object dTag)
        {
            string tag = dTag as string;
            if (tag == null || !tag.Equals("gameConfigs")) return;
            AssetBundleDownloader.main.TextAssetDownloaded -= OnMainConfigDownloaded;

            GameConfigs mainConfig = JsonConvert.DeserializeObject<GameConfigs>(txt);

            // Continues only when this build meets the config's required version; otherwise the
            // popup opens the update URL and quits.
            if (CheckMyVersion(mainConfig.RequireVersion))
            {
                _senderAnalytic.SendLoadingStepEvent("download configs");

                StartCoroutine(LoadGameFiles(mainConfig, PrepareDataAndStartGame));
            }
            else
            {
                _senderAnalytic.SendLoadingStepEvent("need upate from store");
                PopupController.main.AddToQueue<LoadingErrorPopup>("loadingError").UpdateUI("NEED_GLOBAL_UPDATE", "",
                    "OK", () =>
                    {
                        Application.OpenURL(VersionCheckerHelper.updateInfo.URL);
                        Application.Quit();
                    });
            }
        }

        /// <summary>
        /// Called by LoadGameFiles with the config's restaurant names after downloads and
        /// localization finish. Data is loaded before kitchens are unlocked because
        /// UnlockFreeKitchens reads DataManager.Data; cleared task progress leads to the level
        /// scene, anything else to the meta scene.
        /// </summary>
        void PrepareDataAndStartGame(string[] kitchens)
        {
            loadingView.SetLabelText("LOADING_GAME", null);

            DataManager.LoadDataAtStartGame();

            GameState.main.RestaurantNames = kitchens;
            UnlockFreeKitchens();

            if (GameState.main.TasksController.IsClearProgress)
            {
                SceneLoader.LoadLevelScene();
            }
            else
            {
                SceneLoader.LoadMetaScene();
            }
        }

        /// <summary>
        /// Runs the download phase: ETags first, then change counts, then config and bundle
        /// downloads with progress, then background queueing, and finally the localization wait
        /// before calling onfinishLoad.
        /// </summary>
        IEnumerator LoadGameFiles(GameConfigs mainConfig, Action<string[]> onfinishLoad)
        {
            #region read config and assetBundles

            var configsUrls =
                mainConfig.ConfigFiles.Select(i => i.GetUrl())
                    .ToArray(); //all urls of config files

            yield return GetEtagsForFilesFromServer(configsUrls,
                configsEtagsFromServer);

            var assetBundlesNames =
                mainConfig.MainAssetsBundles.Select(i => i.Name).ToArray(); //all names of assetBundles
            var assetBundlesUrls =
                mainConfig.MainAssetsBundles.Select(i => i.GetUrl()).ToArray(); //all urls of assetBundles


            yield return GetEtagsForFilesFromServer(assetBundlesUrls,
                assetBundlesEtagsFromServer);


            #region count changed or new fiels

            _needDownloadConfigsCount = 0;
            _needDownloadResourcesCount = 0;

            for (int bundleIndex = 0; bundleIndex < configsUrls.Length; bundleIndex++)
            {
                // The PlayerPrefs key uses the file name from the URL path, while asset bundles
                // below use their configured Name.
                string bundleName = Path.GetFileName(new Uri(configsUrls[bundleIndex]).LocalPath);
                // The server ETag's hash is used only when every URL got one, since indexes would
                // otherwise not line up; otherwise the hash stored under "<name>_SHA1" is used.
                // E.g. 3 URLs with 2 ETags means all three use stored values.
                var neededEtag = configsEtagsFromServer.Count == configsUrls.Length
                    ? Hash128.Compute(configsEtagsFromServer[bundleIndex])
                    : Hash128.Parse(PlayerPrefs.GetString(bundleName + "_SHA1", ""));
                if (AssetBundleDownloader.main.CheckNeedDownloadOrUpdate<TextAsset>(configsUrls[bundleIndex],
                    neededEtag))
                {
                    _needDownloadConfigsCount++;
                }
            }

            for (int bundleIndex = 0; bundleIndex < assetBundlesUrls.Length; bundleIndex++)
            {
                var neededEtag = assetBundlesEtagsFromServer.Count == assetBundlesUrls.Length
                    ? Hash128.Compute(assetBundlesEtagsFromServer[bundleIndex])
                    : Hash128.Parse(PlayerPrefs.GetString(assetBundlesNames[bundleIndex] + "_SHA1", ""));
                if (AssetBundleDownloader.main.CheckNeedDownloadOrUpdate<GameObject>(assetBundlesUrls[bundleIndex],
                    neededEtag))
                {
                    _needDownloadResourcesCount++;
                }
            }

            #endregion

            #region make queue for download

            if (_needDownloadConfigsCount > 0)
            {
                // Makes configs count as the first step; e.g. 2 changed configs and 3 changed
                // bundles give 4 steps and the label "(1/4)".
                _needDownloadResourcesCount++; //for download configs
                loadingView.SetLabelText(null, $"(1/{_needDownloadResourcesCount})");
                _senderAnalytic.SendLoadingStepEvent("download configs");
                // Queues every config URL with its ETag, not only the changed ones, and waits
                // until each reports loaded.
                yield return new WaitWhileDownload<TextAsset>(configsUrls, OnConfigFilesUpdated, null, "jsonConfigs",
                    configsEtagsFromServer);
                Debug.Log("All main config files updated/downloaded");
            }

            // Removes the extra config step, so bundles download only when at least one bundle
            // itself changed; e.g. a count of 4 with configs pending means 3 bundles.
            if ((_needDownloadConfigsCount > 0 ? _needDownloadResourcesCount - 1 : _needDownloadResourcesCount) > 0)
            {
                AssetBundleDownloader.main.SetAssetsCountForDownloading(assetBundlesUrls.Length);
                // The progress handler is attached only for this wait and removed right after it.
                AssetBundleDownloader.main.DownloadingProgress += OnProgressUpdated;
                _senderAnalytic.SendLoadingStepEvent("download assets");
                yield return new WaitWhileDownload<GameObject>(assetBundlesUrls, OnFilesUpdated, null,
                    "mainAb",
                    assetBundlesEtagsFromServer);
                Debug.Log("All main ABs Downloaded/Updated");
                AssetBundleDownloader.main.DownloadingProgress -= OnProgressUpdated;
            }

            #endregion

            loadingView.OnProgressUpdated(1f);
            #endregion

            // Background bundles are only queued, not awaited, so the scene loads while they
            // download.
            LoadBackgroundFiles(mainConfig.BackgroundAssetsBundles
                .Select(i => i.GetUrl())
                .ToArray());
            _senderAnalytic.SendLoadingStepEvent("complete");

            //wait for langs are loaded
            while (!_localizationIsLoaded)
                yield return new WaitForEndOfFrame();

            // OneSignal is initialized only after downloads and localization are done, right
            // before handing off.
            OneSignalManager.main.Init();
            onfinishLoad.Invoke(mainConfig.RestaurantNames);
        }

        /// <summary>
        /// Sends one HEAD request per URL in order with a 10-second timeout, updating the label and
        /// bar first; e.g. at index 1 of 4 it shows "(1/4)" and 0.25. A success adds the etag
        /// header if present and moves on; a failure waits 2 seconds and retries the same URL. The
        /// attempt counter is shared by all URLs, so the second failure anywhere ends the loop and
        /// leaves the list short.
        /// </summary>
        IEnumerator GetEtagsForFilesFromServer(string[] filesPathes, List<string> etagsListToFill)
        {
            int currentAttempt = 0;
            int maxAttempts = 2;
            int bundleIndex = 0;
            while (bundleIndex < filesPathes.Length)
            {
                var progress = (float) bundleIndex / filesPathes.Length;
                loadingView.SetLabelText(null, $"({bundleIndex}/{filesPathes.Length})");
                loadingView.OnProgressUpdated(progress);
                var headReqest = UnityWebRequest.Head(filesPathes[bundleIndex]);
                headReqest.timeout = 10;
                yield return headReqest.SendWebRequest();

                if (!headReqest.isHttpError && !headReqest.isNetworkError)
                {
                    // A success without an etag header adds nothing, so the list can end shorter
                    // than the URL list even without errors.
                    if (headReqest.GetResponseHeaders().ContainsKey("etag"))
                        etagsListToFill.Add(headReqest.GetResponseHeader("etag"));
                    bundleIndex++;
                }
                else
                {
                    Debug.Log("Head request for ETag recieved error");
                    currentAttempt++;
                    if (currentAttempt >= maxAttempts)
                    {
                        Debug.Log("Head request failed more then " + maxAttempts + " times.");
                        break;
                    }

                    yield return new WaitForSeconds(2f);
                }
            }
        }

        void LoadBackgroundFiles(string[] mainConfigBackgroundAssetsBundles)
        {
            for (int bundleIndex = 0; bundleIndex < mainConfigBackgroundAssetsBundles.Length; bundleIndex++)
            {
                AssetBundleDownloader.main.QueueBundleDownload<GameObject>(
                    mainConfigBackgroundAssetsBundles[bundleIndex], true,
                    "otherAbs");
            }
        }

        /// <summary>
        /// An empty requirement counts as met. Commas become dots so "1,2,3" parses as version
        /// 1.2.3; a malformed string makes the Version constructor throw.
        /// </summary>
        private bool CheckMyVersion(string mainConfigRequireVersion)
        {
            if (string.IsNullOrEmpty(mainConfigRequireVersion))
                return true;

            string version = mainConfigRequireVersion.Replace(',', '.');
            return BuildVersionAndType.Current >= new Version(version);
        }

        /// <summary>
        /// Kitchens whose Unlock_Quest is null or empty are unlocked at every startup.
        /// </summary>
        private void UnlockFreeKitchens()
        {
            var freeKitchens =
                from k in DataManager.Data.All<DKitchenJson>()
                where string.IsNullOrEmpty(k.Unlock_Quest)
                select k.UniqueID;

            foreach (var unique_id in freeKitchens)
            {
                Profile.main.UnlockKitchen(unique_id);
            }
        }

        /// <summary>
        /// Counts the config step ahead of bundles and clamps to the total; e.g. with configs
        /// pending, 2 bundles loaded and a total of 4, the label reads "(3/4)".
        /// </summary>
        private void OnFilesUpdated(int loaded)
        {
            if (_needDownloadConfigsCount > 0)
            {
                loaded++;
            }

            if (loaded > _needDownloadResourcesCount) loaded = _needDownloadResourcesCount;
            loadingView.SetLabelText(null, $"({loaded}/{_needDownloadResourcesCount})");
        }

        /// <summary>
        /// Configs fill the first half of the bar when bundles also need downloading, otherwise the
        /// whole bar; e.g. 1 of 2 configs with bundles pending gives 0.25.
        /// </summary>
        private void OnConfigFilesUpdated(int loaded)
        {
            if (_needDownloadResourcesCount - 1 > 0)
                loadingView.OnProgressUpdated((float) loaded / _needDownloadConfigsCount / 2f);
            else
                loadingView.OnProgressUpdated((float) loaded / _needDownloadConfigsCount);
        }

        /// <summary>
        /// Bundle progress fills the second half when configs were downloaded first; e.g. 0.4
        /// becomes 0.7.
        /// </summary>
        private void OnProgressUpdated(float progress)
        {
            if (_needDownloadConfigsCount > 0)
                loadingView.OnProgressUpdated(0.5f + (progress / 2f));
            else
                loadingView.OnProgressUpdated(progress);
        }
    }

    /// <summary>
    /// Coroutine wait that queues each file with a shared tag and the ETag at the same index,
    /// counts AssetBundleDownloaded events carrying that tag, and stops once the count equals the
    /// file count. A null or short ETag list passes an empty ETag for the uncovered files.
    /// </summary>
    public class WaitWhileDownload<T> : CustomYieldInstruction where T : Object
    {
        private readonly int NeedLoad;
        private int Loaded;

        private Action<int> onFileDownload = null;
        private readonly string Tag = null;

        public WaitWhileDownload(string[] fileNames, Action<int> onFileDownload, Action<float> onProgress, string tag,
            List<string> etags = null)
        {
            Tag = tag;
            this.onFileDownload = onFileDownload;
            NeedLoad = fileNames.Length;
            AssetBundleDownloader.main.AssetBundleDownloaded += OnLoadFile;

            // Reports 1 before anything is queued; later non-cached loads report Loaded + 1.
            onFileDownload.Invoke(1);

            for (int i = 0; i < fileNames.Length; i++)
            {
                string etag = etags is null || etags.Count <= i ? "" : etags[i];
                AssetBundleDownloader.main.QueueBundleDownload<T>(fileNames[i], true, Tag, onProgress, etag);
            }
        }

        private void OnLoadFile(object tag, bool fromCache)
        {
            // Events for other tags are ignored; cached loads count toward completion but do not
            // trigger the callback.
            if (tag is null || tag.ToString() != Tag) return;
            ++Loaded;
            if (!fromCache)
            {
                onFileDownload.Invoke(Loaded + 1);
            }

            // Unsubscribes once every file has reported.
            if (!keepWaiting)
                AssetBundleDownloader.main.AssetBundleDownloaded -= OnLoadFile;
        }


        /// <summary>
        /// With zero files NeedLoad equals Loaded from the start, so the yield does not wait.
        /// </summary>
        public sealed override bool keepWaiting => !(NeedLoad == Loaded);
    }
}
