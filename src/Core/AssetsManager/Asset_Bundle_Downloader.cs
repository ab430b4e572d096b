/*
 * Downloads remote asset bundles and text config files, caches them on disk, and hands results to
 * subscribers through events. Callers can call CheckNeedDownloadOrUpdate and then
 * QueueBundleDownload. That method either answers at once from loaded bundles or the cache, or
 * enqueues an AssetInfo. The UpdateDownloads coroutine, started on enable, takes one queued item
 * per loop and starts the matching download coroutine. Expected hashes are stored in PlayerPrefs
 * under the file name plus "_SHA1". Bundles go through Unity's versioned Caching in a folder
 * prepared on Awake, and config files are written directly under persistentDataPath/Assets.
 * AssetBundlesConfig builds the download URLs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.AssetsManager
{
    [DisallowMultipleComponent]
    public class AssetBundleDownloader : Singleton<AssetBundleDownloader>
    {
        /// <summary>
        /// The string is an error message or "NO_INTERNET". The flag is true only when the error
        /// comes from the reachability check and false for a failed download.
        /// </summary>
        public event Action<string, bool> Error;
        /// <summary>
        /// Raised for OnlyDownload requests with the caller's tag. The flag is true when the item
        /// was already loaded or cached and false after a fresh download.
        /// </summary>
        public event Action<object, bool> AssetBundleDownloaded;
        public event Action<UnityEngine.Object[], object> AssetsDownloaded;
        public event Action<string, object> TextAssetDownloaded;
        /// <summary>
        /// Overall fraction for a batch, computed in UpdateDownloads against
        /// _assetsCountForDownloads.
        /// </summary>
        public event Action<float> DownloadingProgress;

        public bool HasAssetsForDownloading { get { return _queueBundles.Count > 0; } }
        public bool Downloading { get { return _downloadingProcessCounter > 0; } }

        /// <summary>
        /// Created, along with _loadedAssetBundles, only when UpdateDownloads starts in OnEnable.
        /// Queueing before that point finds them null.
        /// </summary>
        private Queue<AssetInfo> _queueBundles;
        private string _cachePath;
        private string _assetBundlesCache;
        /// <summary>
        /// Expected batch size used as the progress denominator. Callers set it through
        /// SetAssetsCountForDownloading.
        /// </summary>
        private int _assetsCountForDownloads;
        private Dictionary<string, UnityEngine.AssetBundle> _loadedAssetBundles;
        /// <summary>
        /// In-flight bundle requests keyed by asset file name. Config file downloads are not added
        /// here, so they count neither toward progress nor toward the already-downloading check.
        /// </summary>
        private Dictionary<string, UnityWebRequest> _assetsDownloadingCoroutines = new Dictionary<string, UnityWebRequest>(10);
        /// <summary>
        /// Requests still in progress, exposed through Downloading. It is raised on each
        /// QueueBundleDownload call and lowered as requests resolve or fail.
        /// </summary>
        private int _downloadingProcessCounter;

        protected override void Awake()
        {
            base.Awake();

            _cachePath = Application.persistentDataPath + "/Assets/";
            _assetBundlesCache = _cachePath + "AssetBundles";

            StartCoroutine(PrepareCache());
        }
        private void OnEnable()
        {
            StartCoroutine(UpdateDownloads());
        }
        private void OnDisable()
        {
            StopDownload();
        }

        public bool CheckNeedDownloadOrUpdate<T>(string assetUrl, Hash128 newHash) where T : UnityEngine.Object
        {
            var uri = new Uri(assetUrl);
            var filename = Path.GetFileName(uri.LocalPath);

            var hashSaved = UnityEngine.PlayerPrefs.GetString(filename + "_SHA1");

            if (typeof(T) == typeof(TextAsset))
            {
                if (ReadFileFromCacheAsText(filename) != null)
                {
                    if (string.IsNullOrEmpty(hashSaved))
                        return true;

                    bool fileIsCached = hashSaved == newHash.ToString();
                    Debug.Log("Config File " + filename + " fileIsCached?  " + fileIsCached);

                    if(!fileIsCached)
                        Debug.Log(hashSaved + "!=" + newHash);

                    return !fileIsCached;
                }
                else
                {
                    return true;
                }
            }

            bool needUpdate = !Caching.IsVersionCached(new CachedAssetBundle(filename, newHash));
            Debug.Log("Asset Bundle " + filename + " fileIsCached?  " + (!needUpdate));
            return needUpdate;
        }

        /// <summary>
        /// Raises the counter first, then lowers it again on every early exit. A URL already
        /// queued, or an asset name already downloading, is skipped with a warning.
        /// </summary>
        public void QueueBundleDownload<T>(string assetUrl, bool onlyDownload, object dTag = null, Action<float> downloadProgress = null, string etag = "") where T : UnityEngine.Object
        {
            _downloadingProcessCounter++;
            var uri = new Uri(assetUrl);
            var filename = Path.GetFileName(uri.LocalPath);
            
            AssetInfo ai;
            // The queue is copied to a list to search it. Because AssetInfo is a struct, Find
            // returns a default value with a null AssetUrl when nothing matches, and the
            // IsNullOrEmpty test detects that.
            List<AssetInfo> queue = new List<AssetInfo>(_queueBundles);
            ai = queue.Find((queuedInfo) => queuedInfo.AssetUrl.Equals(assetUrl));
            if (!String.IsNullOrEmpty(ai.AssetUrl))
            {
                _downloadingProcessCounter--;
                UnityEngine.Debug.LogWarning("[AssetBundleDownloader] QueueBundleDownload: Skip asset " + filename + " already in queue");
                return;
            }

            if (_assetsDownloadingCoroutines.ContainsKey(filename))
            {
                _downloadingProcessCounter--;
                UnityEngine.Debug.LogWarning("[AssetBundleDownloader] QueueBundleDownload: Skip asset " + filename + " already downloading");
                return;
            }

            // An etag, when given, is hashed into the new expected version. Without one, the saved
            // hash is reused, so a config file then counts as cached whenever it exists on disk.
            var SHA1 = PlayerPrefs.GetString(filename + "_SHA1", "");

            
            var assetInfo = new AssetInfo
            {
                AssetType = typeof(T),
                AssetName = filename,
                AssetUrl = assetUrl,
                OnlyDownload = onlyDownload,
                Tag = dTag,
                DownloadProgress = downloadProgress,
                SHA1 = String.IsNullOrEmpty(etag) ? SHA1 : Hash128.Compute(etag).ToString()
            };

            // A bundle already loaded in memory is never fetched again. Callers get either the
            // done event or its assets loaded from the existing bundle.
            if (_loadedAssetBundles.ContainsKey(filename))
            {
                Debug.Log(filename + " contain _loadedAssetBundles");
                if (onlyDownload)
                {
                    AssetBundleDownloaded?.Invoke(dTag, true);
                    _downloadingProcessCounter--;
                }
                else
                {
                    StartCoroutine(CallOnAssetsDownloaded(assetInfo, _loadedAssetBundles[filename]));
                }
                
                return;
            }

            if (assetInfo.AssetType == typeof(TextAsset))
            {
                var isCachedFile = SHA1 == assetInfo.SHA1;

                // A matching hash is not enough: the file must also still exist, or the config is
                // downloaded again.
                if(isCachedFile && !System.IO.File.Exists(_cachePath + filename))
                {
                    isCachedFile = false;
                }

                Debug.Log("ConfigFile " + filename + " isCachedFile? " + isCachedFile);

                if (!isCachedFile)
                {
                    DeleteFromCache(filename);
                    _queueBundles.Enqueue(assetInfo);
                    // The new hash is saved when the file is queued, before the download runs. A
                    // failed download deletes the file, so the next check still sees it as
                    // missing.
                    PlayerPrefs.SetString(filename + "_SHA1", assetInfo.SHA1);
                }
                else
                {
                    if (onlyDownload)
                    {
                        AssetBundleDownloaded?.Invoke(dTag, true);
                        _downloadingProcessCounter--;
                    }
                    else
                    {                        
                        TextAssetDownloaded?.Invoke(ReadFileFromCacheAsText(filename), assetInfo.Tag);
                        _downloadingProcessCounter--;
                    }             
                }
            }
            else
            {
                // A bundle with OnlyDownload false is always queued, even when cached. The web
                // request then reads it from Unity's cache and loads it into memory.
                var isCachedBundle = Caching.IsVersionCached(new CachedAssetBundle(filename, Hash128.Parse(assetInfo.SHA1)));
                if (onlyDownload & isCachedBundle)
                {
                    AssetBundleDownloaded?.Invoke(dTag, true);
                    _downloadingProcessCounter--;
                }
                else
                {
                    _queueBundles.Enqueue(assetInfo);
                }
            }
        }

        public void SetAssetsCountForDownloading(int count)
        {
            _assetsCountForDownloads = count;
        }

        /// <summary>
        /// Each pass starts at most one queued download, then waits one frame if more remain or one
        /// second if the queue is empty. Progress adds in-flight bundle progress to the number of
        /// items not in flight. For example, with an expected count of 5 and two bundles at 0.5 and
        /// 0.3, (0.8 + 3) / 5 = 0.76.
        /// </summary>
        private IEnumerator UpdateDownloads()
        {
            _queueBundles = new Queue<AssetInfo>(20);
            _loadedAssetBundles = _loadedAssetBundles ?? new Dictionary<string, UnityEngine.AssetBundle>(30);

            while (isActiveAndEnabled)
            {
                if (_queueBundles.Count > 0)
                {
                    var assetData = _queueBundles.Dequeue();
                    if (assetData.AssetType == typeof(TextAsset))
                    {
                        StartCoroutine(DownloadAndCacheFile(assetData));
                    }
                    else
                    {
                        StartCoroutine(DownloadAndCacheAssetBundle(assetData));
                    }
                }
                else
                {
                    // Progress is reported only on passes where the queue is empty and a bundle is
                    // in flight.
                    if (_assetsDownloadingCoroutines.Count > 0 && DownloadingProgress != null)
                    {
                        var progress = _assetsDownloadingCoroutines.Values.Sum(p =>  p.downloadProgress);
                        progress += Mathf.Abs(_assetsDownloadingCoroutines.Count - _assetsCountForDownloads);
                        DownloadingProgress(progress / _assetsCountForDownloads);
                    }
                }

                if (_queueBundles.Count == 0)
                {
                    yield return new WaitForSeconds(1);
                }
                else
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        /// <summary>
        /// Uses the reachability setting only, which reflects the network type rather than a
        /// confirmed connection. When asked, it raises Error with "NO_INTERNET".
        /// </summary>
        public bool CheckInternetConnection(bool showErrorPopup = true)
        {
            var hasInternetConnection = false;
            switch (Application.internetReachability)
            {
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    hasInternetConnection = true;
                    break;
                default:
                    hasInternetConnection = false;
                    break;
            }

            if (showErrorPopup && !hasInternetConnection)
            {
                InternetIsNotAvailable();
            }

            return hasInternetConnection;
        }
        private void InternetIsNotAvailable()
        {
            Error?.Invoke("NO_INTERNET", true);
        }

        /// <summary>
        /// Clears the AssetsDownloaded and AssetBundleDownloaded subscribers, empties the queue and
        /// disposes in-flight bundle requests. StopAllCoroutines also ends UpdateDownloads, which
        /// restarts only on the next OnEnable. The other events keep their subscribers.
        /// </summary>
        public void StopDownload()
        {
            AssetsDownloaded = null;
            AssetBundleDownloaded = null;
            _queueBundles.Clear();

            StopAllCoroutines();

            foreach (var url in _assetsDownloadingCoroutines.Keys)
            {
                _assetsDownloadingCoroutines[url].Dispose();
            }
            _assetsDownloadingCoroutines.Clear();
            _downloadingProcessCounter = 0;
        }
        protected override void OnDestroy()
        {
            // Passing true also unloads objects already loaded from the bundles, so references
            // held elsewhere become invalid.
            UnityEngine.AssetBundle.UnloadAllAssetBundles(true);
            base.OnDestroy();
        }
        /// <summary>
        /// Unloads every loaded bundle whose name is not in ignore, together with its loaded
        /// objects. It also removes the entry with that bundle's name from _loadedAssetBundles, so
        /// a later queue request loads it again.
        /// </summary>
        public void Unload(params string[] ignore)
        {
            List<string> ignores = new List<string>(ignore);
            foreach(UnityEngine.AssetBundle bundle in UnityEngine.AssetBundle.GetAllLoadedAssetBundles())
            {
                if (ignores.Contains(bundle.name))
                {
                    continue;
                }

                _loadedAssetBundles.Remove(bundle.name);
                bundle.Unload(true);
            }
        }

        /// <summary>
        /// Serves a config file from disk with no network. An empty file is treated as missing and
        /// returns null without raising TextAssetDownloaded.
        /// </summary>
        public string GetConfigFromCache(string assetName, object dTag)
        {
            var filecontents = ReadFileFromCacheAsText(assetName);

            if (string.IsNullOrEmpty(filecontents))
            {
                Debug.LogError("[FS] Config File " + assetName + " not found in cache");
                return null;
            }

            TextAssetDownloaded?.Invoke(filecontents, dTag);
            return filecontents;
        }

        private string ReadFileFromCacheAsText(string assetName)
        {
            string filePath = _cachePath + assetName;
            if (File.Exists(filePath))
            {
                return File.ReadAllText(filePath);
            }
            return null;
        }

        public void DeleteFromCache(string assetName)
        {
            if (File.Exists(_cachePath + assetName))
            {
                File.Delete(_cachePath + assetName);
            }
        }

        /// <summary>
        /// Directory creation errors are logged and swallowed, so a failed cache folder shows up
        /// later as file or cache errors.
        /// </summary>
        private void CreateDir(string dirPath)
        {
            if (!Directory.Exists(dirPath))
            {
                try
                {
                    Directory.CreateDirectory(dirPath);
                }
                catch (Exception ex)
                {
                    Debug.Log("[AssetBundleDownloader] Could not create Directory\r\n" + ex.Message);
                }
            }
        }
        /// <summary>
        /// Creates both folders, waits for Unity's caching system, then adds the bundle folder as a
        /// cache and makes it the write target. Bundle downloads wait until that cache reports
        /// ready.
        /// </summary>
        private IEnumerator PrepareCache()
        {
            CreateDir(_cachePath);
            CreateDir(_assetBundlesCache);

            while (!Caching.ready)
            {
                yield return null;
            }

            Caching.currentCacheForWriting = Caching.AddCache(_assetBundlesCache);
        }

        private IEnumerator DownloadAndCacheAssetBundle(AssetInfo data)
        {
            var url = data.AssetUrl;
            if (string.IsNullOrEmpty(url)) yield break;

            while (!Caching.currentCacheForWriting.ready)
            {
                yield return null;
            }
            
            // Passing the name and hash as a CachedAssetBundle lets Unity reuse a cached copy of
            // the same version instead of downloading it.
            using (var www = UnityWebRequestAssetBundle.GetAssetBundle(url, new CachedAssetBundle(data.AssetName, Hash128.Parse(data.SHA1)), 0))
            {
                // The request is sent with this If-None-Match value, and a 304 reply is handled
                // below as a failure.
                www.SetRequestHeader("If-None-Match", "0");

                // Registered under the asset name only while the request runs, which feeds
                // progress and the duplicate check in QueueBundleDownload.
                _assetsDownloadingCoroutines.Add(data.AssetName, www);
                yield return www.SendWebRequest();
                _assetsDownloadingCoroutines.Remove(data.AssetName);

                _downloadingProcessCounter--;

                if (www.isHttpError || www.isNetworkError || www.responseCode == 304)
                {
                    Error?.Invoke(www.error, false);
                    CheckInternetConnection(true);
                    yield break;
                }
                else
                {
                    if (data.OnlyDownload)
                    {
                        AssetBundleDownloaded?.Invoke(data.Tag, false);
                    }
                    else
                    {
                        var bundle = DownloadHandlerAssetBundle.GetContent(www);
                        // Stored so later requests for the same file are served from memory by
                        // QueueBundleDownload.
                        _loadedAssetBundles.Add(data.AssetName, bundle);
                        StartCoroutine(CallOnAssetsDownloaded(data, bundle));
                    }
                }
            }
        }

        /// <summary>
        /// The body is streamed straight into the cache file through DownloadHandlerFile, and that
        /// handler is disposed with the request. The request times out after 120 seconds.
        /// </summary>
        UnityWebRequest GetConfigLoadRequest(string url, string filePath) {

            var req = new UnityWebRequest(url, "GET", new DownloadHandlerFile(filePath), null);
            req.disposeDownloadHandlerOnDispose = true;
            req.chunkedTransfer = true;
            req.timeout = 120;
           
            return req;
        }
        private IEnumerator DownloadAndCacheFile(AssetInfo data)
        {
            var uri = data.AssetUrl;
            if (string.IsNullOrEmpty(uri)) yield break;

            string filePath = _cachePath + data.AssetName;
            var webRequest = GetConfigLoadRequest(uri,filePath);

            webRequest.SetRequestHeader("If-None-Match", "0");
            // Not yielded on: the loop below polls isDone each frame so it can report per-file
            // progress and stop early on an error.
            webRequest.SendWebRequest();

            while (!webRequest.isDone)
            {
                if (data.DownloadProgress != null)
                {
                    data.DownloadProgress(webRequest.downloadProgress);
                }

                if (webRequest.isNetworkError || webRequest.isHttpError || webRequest.responseCode == 304)
                {
                    Error?.Invoke(webRequest.error, false);
                    CheckInternetConnection(true);
                    _downloadingProcessCounter--;
                    webRequest.Dispose();
                    // Removes any partially written file so the config is not later treated as
                    // cached.
                    DeleteFromCache(data.AssetName);
                    yield break;
                }

                yield return new WaitForEndOfFrame();
            }

            // Checked again after completion, because the loop exits as soon as isDone is set and
            // may never see an error raised on the last frame.
            if (webRequest.isNetworkError || webRequest.isHttpError || webRequest.responseCode == 304)
            {
                Error?.Invoke(webRequest.error, false);
                CheckInternetConnection(true);
                _downloadingProcessCounter--;
                webRequest.Dispose();
                DeleteFromCache(data.AssetName);
                yield break;
            }

            webRequest.Dispose();

            if (data.OnlyDownload)
            {
                AssetBundleDownloaded?.Invoke(data.Tag, false);
                _downloadingProcessCounter--;
            }
            else
            {
                TextAssetDownloaded?.Invoke(ReadFileFromCacheAsText(data.AssetName), data.Tag);
                _downloadingProcessCounter--;
            }
        }

        /// <summary>
        /// A null bundle only lowers the counter. Assets of the requested type are loaded
        /// asynchronously only when AssetsDownloaded has subscribers, and the counter is lowered
        /// afterwards.
        /// </summary>
        private IEnumerator CallOnAssetsDownloaded(AssetInfo data, AssetBundle bundle)
        {
            if(bundle == null)
            {
                _downloadingProcessCounter--;
                yield break;
            }

            if (AssetsDownloaded != null)
            {
                var assets = bundle.LoadAllAssetsAsync(data.AssetType);
                yield return assets;                
                if(assets.allAssets != null)
                    AssetsDownloaded(assets.allAssets, data.Tag);
            }

            _downloadingProcessCounter--;
        }

        /// <summary>
        /// Queued request data. As a value type, a failed search returns default fields instead of
        /// null.
        /// </summary>
        private struct AssetInfo
        {
            public Type AssetType;
            public string AssetName;
            public string AssetUrl;
            public string SHA1;
            public object Tag;
            public bool OnlyDownload;
            public Action<float> DownloadProgress;
        }
    }

    public static class AssetBundlesConfig
    {
        private static string _usedPlatform = "Android";

        private static string _assetsBaseUrl = "http://assets.example/hellcooking";
        private static string _version = "latest";

        private static string _buildType;

        public static void SetResourcesUrl(string baseUrl, string buildType, string version, RuntimePlatform platform)
        {
            // iPhone is renamed "iOS", so URLs use "ios" rather than "iphoneplayer". Other
            // platforms use their enum name, lowercased later.
            _usedPlatform = platform == RuntimePlatform.IPhonePlayer ? "iOS" : platform.ToString();
            _buildType = buildType;
            _assetsBaseUrl = baseUrl;
            _version = version;
        }

        public static string GetAssetBundleUrl(string assetBundleName)
        {
            return _assetsBaseUrl + "/" + _usedPlatform.ToLower() + "/" + _buildType.ToLower() + "/" + _version + "/assetbundles/" + assetBundleName;
        }

        public static string GetConfigFileUrl(string fileNameWhithExt)
        {
            return _assetsBaseUrl + "/" + _usedPlatform.ToLower() + "/" + _buildType.ToLower() + "/" + _version + "/configuration/" + fileNameWhithExt;
        }
    }
}
