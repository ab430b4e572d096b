// Stands in for the game's config/asset server: serves a folder over HTTP on 127.0.0.1 (a free port), answering
// GET and HEAD with an ETag computed from the file's content, and 404 for a file it does not hold. Through the
// engine stand-in's redirect it also stands in for the other hosts the game names: the root answers 200 (a time
// server's answer, whose Date is all the game reads), POST and DELETE answer 200, every answer carries a Date.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace GameServer
{
    public sealed class FileServer : IDisposable
    {
        private readonly string root;
        private readonly HttpListener listener = new HttpListener();
        private readonly ConcurrentDictionary<string, int> served = new ConcurrentDictionary<string, int>();
        private readonly Action<string> log;

        /// <summary>
        /// Starts serving the folder; <see cref="BaseUrl"/> is http://127.0.0.1:port without a trailing slash.
        /// Each answer is reported to the log, if one is given.
        /// </summary>
        public FileServer(string folder, Action<string> log = null)
        {
            root = Path.GetFullPath(folder);
            this.log = log;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            Accept();
        }

        public string BaseUrl { get; }

        /// <summary>How many times a request with this method ("GET", "HEAD", "POST", "DELETE") and path (e.g. /android/...) was answered.</summary>
        public int Count(string method, string path)
        {
            return served.TryGetValue(method + " " + path, out var count) ? count : 0;
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Accept()
        {
            listener.BeginGetContext(result =>
            {
                HttpListenerContext context;
                try
                {
                    context = listener.EndGetContext(result);
                }
                catch (Exception)
                {
                    return;
                }
                Accept();
                Answer(context);
            }, null);
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                var path = Uri.UnescapeDataString(request.Url.AbsolutePath);
                served.AddOrUpdate(request.HttpMethod + " " + path, 1, (key, count) => count + 1);
                var file = Path.GetFullPath(Path.Combine(root, path.TrimStart('/')));
                response.Headers["Date"] = DateTime.UtcNow.ToString("r");
                if (request.HttpMethod == "POST" || request.HttpMethod == "DELETE" || path == "/")
                {
                    response.ContentLength64 = 0;
                }
                else if (request.HttpMethod != "GET" && request.HttpMethod != "HEAD")
                {
                    response.StatusCode = 405;
                }
                else if (!file.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(file))
                {
                    response.StatusCode = 404;
                }
                else
                {
                    var content = File.ReadAllBytes(file);
                    response.Headers["ETag"] = "\"" + Convert.ToHexString(SHA1.HashData(content)).ToLowerInvariant() + "\"";
                    response.ContentLength64 = content.Length;
                    if (request.HttpMethod == "GET") response.OutputStream.Write(content, 0, content.Length);
                }
            }
            finally
            {
                log?.Invoke("[GameServer] " + request.HttpMethod + " " + request.Url.AbsolutePath + " " + response.StatusCode);
                response.Close();
            }
        }
    }
}
