// Engine stand-in: the download and upload handlers of UnityWebRequest (buffer, file, asset bundle, raw upload).
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Receives the response body on the request's task. Its content is complete, and isDone true, once the request
    /// is done. Access is locked, so Dispose from the loop's thread may meet a request still running.
    /// </summary>
    public class DownloadHandler : IDisposable
    {
        internal readonly object gate = new object();
        private volatile bool finished;
        private bool disposed;
        private Encoding encoding = Encoding.UTF8;

        internal DownloadHandler()
        {
        }

        public bool isDone
        {
            get { return finished; }
        }

        public byte[] data
        {
            get { return GetData(); }
        }

        /// <summary>The body as text, in the charset the response named (UTF-8 by default), without a byte order mark.</summary>
        public string text
        {
            get { return GetText(); }
        }

        protected virtual byte[] GetData()
        {
            return null;
        }

        protected virtual string GetText()
        {
            var bytes = GetData();
            if (bytes == null) return null;
            using (var reader = new StreamReader(new MemoryStream(bytes), encoding, true))
            {
                return reader.ReadToEnd();
            }
        }

        public virtual void Dispose()
        {
            lock (gate)
            {
                if (disposed) return;
                disposed = true;
                OnDispose();
            }
        }

        internal void Begin(string charset)
        {
            lock (gate)
            {
                if (disposed || finished) return;
                if (!string.IsNullOrEmpty(charset))
                {
                    try
                    {
                        encoding = Encoding.GetEncoding(charset.Trim('"'));
                    }
                    catch (ArgumentException)
                    {
                        encoding = Encoding.UTF8;
                    }
                }
                OnBegin();
            }
        }

        internal void Receive(byte[] buffer, int count)
        {
            lock (gate)
            {
                if (disposed || finished) return;
                OnReceive(buffer, count);
            }
        }

        /// <summary>Ends the download: responseCode is the response's status, 0 with no response.</summary>
        internal void Finish(long responseCode, bool gotResponse)
        {
            lock (gate)
            {
                if (finished) return;
                try
                {
                    if (!disposed) OnFinish(responseCode, gotResponse);
                }
                finally
                {
                    finished = true;
                }
            }
        }

        internal virtual void OnBegin()
        {
        }

        internal virtual void OnReceive(byte[] buffer, int count)
        {
        }

        internal virtual void OnFinish(long responseCode, bool gotResponse)
        {
        }

        internal virtual void OnDispose()
        {
        }
    }

    /// <summary>Keeps the body in memory: data and text.</summary>
    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        private readonly MemoryStream body = new MemoryStream();

        public DownloadHandlerBuffer()
        {
        }

        protected override byte[] GetData()
        {
            lock (gate)
            {
                return body.ToArray();
            }
        }

        internal override void OnReceive(byte[] buffer, int count)
        {
            body.Write(buffer, 0, count);
        }
    }

    /// <summary>
    /// Writes the body to a file, creating its folder, whatever the status code (as Unity does: an error page is
    /// written too). The file is created when the response arrives; a request that gets no response leaves none.
    /// </summary>
    public sealed class DownloadHandlerFile : DownloadHandler
    {
        private readonly string path;
        private FileStream file;

        public DownloadHandlerFile(string path)
        {
            if (path == null) throw new ArgumentNullException(nameof(path));
            this.path = Path.GetFullPath(path);
        }

        protected override byte[] GetData()
        {
            throw new NotSupportedException("Raw data access is not supported");
        }

        protected override string GetText()
        {
            throw new NotSupportedException("String access is not supported");
        }

        internal override void OnBegin()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            file = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete);
        }

        internal override void OnReceive(byte[] buffer, int count)
        {
            file?.Write(buffer, 0, count);
        }

        internal override void OnFinish(long responseCode, bool gotResponse)
        {
            Close();
        }

        internal override void OnDispose()
        {
            Close();
        }

        private void Close()
        {
            file?.Dispose();
            file = null;
        }
    }

    /// <summary>
    /// Receives an asset bundle. The stand-in's bundles are its own plain JSON format (see AssetBundle.cs): a body in
    /// that format becomes a bundle and, when the request names a valid version hash, is stored in
    /// Caching.currentCacheForWriting; a later request for a cached version is served from the cache without a
    /// request. Any other body gives no bundle: GetContent logs an error and returns null. The crc is not checked.
    /// </summary>
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        private readonly string url;
        private readonly CachedAssetBundle cachedBundle;
        private readonly MemoryStream body = new MemoryStream();
        private string cachePath;
        private byte[] content;
        private bool succeeded;
        private AssetBundle bundle;
        private bool bundleLoaded;

        internal DownloadHandlerAssetBundle(string url, CachedAssetBundle cachedBundle, uint crc)
        {
            this.url = url;
            this.cachedBundle = cachedBundle;
        }

        /// <summary>The bundle made from the received data; null when the request failed or the data is no bundle.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!isDone) return null;
                if (!bundleLoaded)
                {
                    bundleLoaded = true;
                    if (succeeded) bundle = AssetBundle.LoadFromData(BundleName(), url, content);
                }
                return bundle;
            }
        }

        public static AssetBundle GetContent(UnityWebRequest www)
        {
            var handler = www.downloadHandler as DownloadHandlerAssetBundle;
            if (handler == null) throw new InvalidOperationException("The UnityWebRequest has no DownloadHandlerAssetBundle");
            if (!www.isDone) throw new InvalidOperationException("Cannot get content from an unfinished UnityWebRequest object");
            return handler.assetBundle;
        }

        protected override byte[] GetData()
        {
            throw new NotSupportedException("Raw data access is not supported for asset bundles");
        }

        protected override string GetText()
        {
            throw new NotSupportedException("String access is not supported for asset bundles");
        }

        /// <summary>Called as the request is sent: the cache the bundle will be written to.</summary>
        internal void PrepareCache()
        {
            if (cachedBundle.hash.isValid) cachePath = Caching.currentCacheForWriting.path;
        }

        /// <summary>Takes the bundle from the cache when this version is there; then the request needs no download.</summary>
        internal bool LoadFromCache()
        {
            if (!cachedBundle.hash.isValid) return false;
            var data = Caching.ReadCachedData(cachedBundle.name, cachedBundle.hash);
            if (data == null) return false;
            lock (gate)
            {
                content = data;
                succeeded = true;
            }
            Finish(0, true);
            return true;
        }

        internal override void OnReceive(byte[] buffer, int count)
        {
            body.Write(buffer, 0, count);
        }

        internal override void OnFinish(long responseCode, bool gotResponse)
        {
            if (content != null) return;
            succeeded = gotResponse && responseCode >= 200 && responseCode < 300;
            if (!succeeded) return;
            content = body.ToArray();
            if (cachePath != null && AssetBundle.IsBundleData(content)) Caching.Store(cachePath, cachedBundle.name, cachedBundle.hash, content);
        }

        private string BundleName()
        {
            if (!string.IsNullOrEmpty(cachedBundle.name)) return cachedBundle.name;
            return Uri.TryCreate(url, UriKind.Absolute, out var uri) ? Path.GetFileName(uri.LocalPath) : Path.GetFileName(url);
        }
    }

    public class UploadHandler : IDisposable
    {
        internal UploadHandler()
        {
        }

        public byte[] data
        {
            get { return GetData(); }
        }

        /// <summary>Sent as the Content-Type header; application/octet-stream when null.</summary>
        public string contentType { get; set; }

        protected virtual byte[] GetData()
        {
            return null;
        }

        public virtual void Dispose()
        {
        }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        private readonly byte[] payload;

        public UploadHandlerRaw(byte[] data)
        {
            payload = data;
        }

        protected override byte[] GetData()
        {
            return payload;
        }
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri, CachedAssetBundle cachedAssetBundle, uint crc)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, cachedAssetBundle, crc), null);
        }
    }
}
