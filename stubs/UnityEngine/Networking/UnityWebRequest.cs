// Engine stand-in: UnityWebRequest over real HTTP, loopback hosts only (others optionally redirected to one).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// A request runs on a background task through one shared HttpClient; its results (isDone, responseCode, error,
    /// headers, the download handler's content) all become visible at once when it ends.
    /// Only loopback hosts are reached (localhost, 127.0.0.0/8, ::1), also across redirects: a request to any other
    /// host is never sent and ends at once as a network error, "Cannot resolve destination host", as on a device
    /// without internet. Where UNITY_NETWORK_REDIRECT names a loopback address (e.g. http://127.0.0.1:8080), a request
    /// to any other host goes there instead, path and query kept; it is read for each request. A URL without a scheme
    /// gets "http://", as in Unity.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Unity also defines kHttpVerbPUT and kHttpVerbCREATE. This stub has only these four
        /// verbs.
        /// </summary>
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbDELETE = "DELETE";

        /// <summary>The environment variable naming the loopback address that requests to other hosts go to.</summary>
        public const string RedirectVariable = "UNITY_NETWORK_REDIRECT";

        internal const string NoInternetError = "Cannot resolve destination host";
        /// <summary>
        /// In Unity, redirectLimit is a property of each request, 32 by default and settable. Here
        /// the limit is fixed at 32 for every request, and no property exposes it.
        /// </summary>
        private const int RedirectLimit = 32;

        private static readonly HttpClient client = CreateClient();

        private readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private UnityWebRequestAsyncOperation operation;
        private CancellationTokenSource cancellation;
        private volatile bool aborted;
        private bool disposed;

        // Results: written by the request's task, published by the volatile write of 'done'.
        private volatile bool done;
        private long resultCode;
        private string resultError;
        private bool resultNetworkError;
        private Dictionary<string, string> resultHeaders;
        private long receivedBytes;
        private long expectedBytes = -1;

        public UnityWebRequest()
        {
            method = kHttpVerbGET;
            disposeDownloadHandlerOnDispose = true;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this()
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Head(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbHEAD, null, null);
        }

        public static UnityWebRequest Delete(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbDELETE, null, null);
        }

        /// <summary>Posts the fields as an application/x-www-form-urlencoded form.</summary>
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var form = new StringBuilder();
            if (formFields != null)
            {
                foreach (var field in formFields)
                {
                    if (form.Length > 0) form.Append('&');
                    form.Append(WebUtility.UrlEncode(field.Key)).Append('=').Append(WebUtility.UrlEncode(field.Value ?? string.Empty));
                }
            }
            var upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(form.ToString()));
            upload.contentType = "application/x-www-form-urlencoded";
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        public string url { get; set; }

        public string method { get; set; }

        /// <summary>In real seconds for the whole request; 0 means no limit.</summary>
        public int timeout { get; set; }

        /// <summary>Sends an uploaded body with chunked transfer encoding.</summary>
        public bool chunkedTransfer { get; set; }

        public bool disposeDownloadHandlerOnDispose { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public bool isDone
        {
            get { return done; }
        }

        public bool isNetworkError
        {
            get { return done && resultNetworkError; }
        }

        public bool isHttpError
        {
            get { return done && !resultNetworkError && resultCode >= 400; }
        }

        /// <summary>The final response's status code; 0 until the request is done and when no response came.</summary>
        public long responseCode
        {
            get { return done ? resultCode : 0; }
        }

        /// <summary>Null unless the request ended with a network error or an HTTP error status.</summary>
        public string error
        {
            get { return done ? resultError : null; }
        }

        public float downloadProgress
        {
            get
            {
                if (done) return 1f;
                var expected = Interlocked.Read(ref expectedBytes);
                if (expected <= 0) return 0f;
                return Math.Min(1f, (float)Interlocked.Read(ref receivedBytes) / expected);
            }
        }

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a request header with a null or empty name");
            if (value == null) throw new ArgumentException("Cannot set a request header with a null value");
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent and its request headers cannot be altered");
            requestHeaders[name] = value;
        }

        /// <summary>A response header by name, any case; null when the response has no such header.</summary>
        public string GetResponseHeader(string name)
        {
            if (!done || resultHeaders == null || name == null) return null;
            return resultHeaders.TryGetValue(name, out var value) ? value : null;
        }

        /// <summary>The response headers, looked up in any case; null when no response came.</summary>
        public Dictionary<string, string> GetResponseHeaders()
        {
            if (!done || resultHeaders == null) return null;
            return new Dictionary<string, string>(resultHeaders, StringComparer.OrdinalIgnoreCase);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (disposed) throw new ObjectDisposedException(nameof(UnityWebRequest));
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            operation = new UnityWebRequestAsyncOperation(this);

            var bundleHandler = downloadHandler as DownloadHandlerAssetBundle;
            if (bundleHandler != null)
            {
                bundleHandler.PrepareCache();
                // As in Unity, a bundle version already in the cache is loaded from there, without a request.
                if (bundleHandler.LoadFromCache())
                {
                    Finish(0, null, false, null);
                    return operation;
                }
            }

            var uri = ParseUrl(url);
            if (uri == null)
            {
                FailWithoutResponse("Malformed URL");
                return operation;
            }
            uri = Reach(uri);
            if (uri == null)
            {
                FailWithoutResponse(NoInternetError);
                return operation;
            }

            cancellation = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            var verb = string.IsNullOrEmpty(method) ? kHttpVerbGET : method;
            var body = uploadHandler != null ? uploadHandler.data : null;
            var contentType = uploadHandler != null ? uploadHandler.contentType : null;
            var headers = new Dictionary<string, string>(requestHeaders, StringComparer.OrdinalIgnoreCase);
            var chunked = chunkedTransfer;
            var token = cancellation.Token;
            Task.Run(() => RunAsync(uri, verb, body, contentType, headers, chunked, token));
            return operation;
        }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            if (cancellation != null && !done)
            {
                // Unity also has Abort() to cancel a running request. In this stub only Dispose
                // cancels one, and the request then ends with the network error "Request aborted".
                aborted = true;
                cancellation.Cancel();
            }
            if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
            // Unity disposes the upload handler only while disposeUploadHandlerOnDispose is true,
            // which is its default. This stub has no such property and always disposes it.
            if (uploadHandler != null) uploadHandler.Dispose();
        }

        private async Task RunAsync(Uri uri, string verb, byte[] body, string contentType, Dictionary<string, string> headers, bool chunked, CancellationToken token)
        {
            var handler = downloadHandler;
            HttpResponseMessage response = null;
            try
            {
                for (var redirects = 0; ; redirects++)
                {
                    uri = Reach(uri);
                    if (uri == null)
                    {
                        handler?.Finish(0, false);
                        Finish(0, NoInternetError, true, null);
                        return;
                    }
                    using (var request = BuildRequest(uri, verb, body, contentType, headers, chunked))
                    {
                        response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait(false);
                    }
                    var location = response.Headers.Location;
                    if (!IsRedirect(response.StatusCode) || location == null || redirects >= RedirectLimit) break;
                    var code = (int)response.StatusCode;
                    if (code == 303 || ((code == 301 || code == 302) && verb == kHttpVerbPOST))
                    {
                        verb = kHttpVerbGET;
                        body = null;
                    }
                    uri = new Uri(uri, location);
                    response.Dispose();
                    response = null;
                }

                var responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var header in response.Headers) responseHeaders[header.Key] = string.Join(", ", header.Value);
                foreach (var header in response.Content.Headers) responseHeaders[header.Key] = string.Join(", ", header.Value);
                var length = response.Content.Headers.ContentLength;
                Interlocked.Exchange(ref expectedBytes, length ?? -1);
                handler?.Begin(response.Content.Headers.ContentType?.CharSet);

                using (var stream = await response.Content.ReadAsStreamAsync(token).ConfigureAwait(false))
                {
                    var buffer = new byte[81920];
                    int read;
                    while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, token).ConfigureAwait(false)) > 0)
                    {
                        handler?.Receive(buffer, read);
                        Interlocked.Add(ref receivedBytes, read);
                    }
                }

                var status = (long)response.StatusCode;
                handler?.Finish(status, true);
                string httpError = null;
                if (status >= 400) httpError = "HTTP/" + response.Version.ToString(2) + " " + status + " " + response.ReasonPhrase;
                Finish(status, httpError, false, responseHeaders);
            }
            catch (Exception e)
            {
                handler?.Finish(0, false);
                Finish(0, Describe(e, token), true, null);
            }
            finally
            {
                response?.Dispose();
                cancellation.CancelAfter(Timeout.Infinite);
            }
        }

        private string Describe(Exception e, CancellationToken token)
        {
            if (e is OperationCanceledException && token.IsCancellationRequested) return aborted ? "Request aborted" : "Request timeout";
            if (e is HttpRequestException && e.InnerException is HttpRequestException inner && inner.Message == NoInternetError) return NoInternetError;
            if (e is HttpRequestException && e.InnerException is SocketException) return "Cannot connect to destination host";
            if (e is IOException || e.InnerException is IOException) return "Failed to receive data";
            return "Unknown Error";
        }

        private static HttpRequestMessage BuildRequest(Uri uri, string verb, byte[] body, string contentType, Dictionary<string, string> headers, bool chunked)
        {
            var request = new HttpRequestMessage(new HttpMethod(verb), uri);
            if (body != null)
            {
                request.Content = new ByteArrayContent(body);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/octet-stream");
                if (chunked) request.Headers.TransferEncodingChunked = true;
            }
            foreach (var header in headers)
            {
                if (request.Content != null && header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                {
                    request.Content.Headers.Remove(header.Key);
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                else
                {
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            return request;
        }

        private void FailWithoutResponse(string message)
        {
            downloadHandler?.Finish(0, false);
            Finish(0, message, true, null);
        }

        private void Finish(long code, string errorMessage, bool networkError, Dictionary<string, string> headers)
        {
            resultCode = code;
            resultError = errorMessage;
            resultNetworkError = networkError;
            resultHeaders = headers;
            done = true;
            PlayerLoop.Post(operation.SetDone);
        }

        private static bool IsRedirect(HttpStatusCode status)
        {
            var code = (int)status;
            return code == 301 || code == 302 || code == 303 || code == 307 || code == 308;
        }

        /// <summary>An absolute http(s) URL; one without a scheme is taken as http, as Unity does.</summary>
        private static Uri ParseUrl(string url)
        {
            if (string.IsNullOrWhiteSpace(url)) return null;
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)) return uri;
            if (url.Contains("://")) return null;
            if (Uri.TryCreate("http://" + url, UriKind.Absolute, out uri)) return uri;
            return null;
        }

        /// <summary>
        /// The URL as sent: a loopback one as it is; another host's at the address UNITY_NETWORK_REDIRECT names (its
        /// scheme, host and port) when that is a loopback one; otherwise null.
        /// </summary>
        private static Uri Reach(Uri uri)
        {
            if (IsLoopback(uri)) return uri;
            var redirect = Environment.GetEnvironmentVariable(RedirectVariable);
            if (string.IsNullOrEmpty(redirect) || !Uri.TryCreate(redirect, UriKind.Absolute, out var target) || !IsLoopback(target)) return null;
            return new UriBuilder(uri) { Scheme = target.Scheme, Host = target.Host, Port = target.Port }.Uri;
        }

        internal static bool IsLoopback(Uri uri)
        {
            return IsLoopbackHost(uri.Host);
        }

        private static bool IsLoopbackHost(string host)
        {
            host = host.Trim('[', ']');
            if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)) return true;
            if (!IPAddress.TryParse(host, out var address)) return false;
            if (address.IsIPv4MappedToIPv6) address = address.MapToIPv4();
            return IPAddress.IsLoopback(address);
        }

        private static HttpClient CreateClient()
        {
            var handler = new SocketsHttpHandler
            {
                AllowAutoRedirect = false,
                UseProxy = false,
                UseCookies = false,
                AutomaticDecompression = DecompressionMethods.None,
                ConnectCallback = ConnectLoopbackAsync
            };
            return new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        }

        /// <summary>The only way out of the process: a connection to a loopback address, with no name lookup.</summary>
        private static async ValueTask<Stream> ConnectLoopbackAsync(SocketsHttpConnectionContext context, CancellationToken token)
        {
            var host = context.DnsEndPoint.Host.Trim('[', ']');
            if (!IsLoopbackHost(host)) throw new HttpRequestException(NoInternetError);
            var addresses = IPAddress.TryParse(host, out var literal) ? new[] { literal } : new[] { IPAddress.Loopback, IPAddress.IPv6Loopback };
            SocketException last = null;
            foreach (var address in addresses)
            {
                var socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
                try
                {
                    await socket.ConnectAsync(new IPEndPoint(address, context.DnsEndPoint.Port), token).ConfigureAwait(false);
                    return new NetworkStream(socket, true);
                }
                catch (SocketException e)
                {
                    socket.Dispose();
                    last = e;
                }
                catch
                {
                    socket.Dispose();
                    throw;
                }
            }
            throw last;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
        {
            this.webRequest = webRequest;
        }

        public UnityWebRequest webRequest { get; }

        protected override bool CheckDone()
        {
            return webRequest.isDone;
        }
    }
}
