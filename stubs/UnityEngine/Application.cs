// Engine stand-in: Application (data paths from settings, platform, quit and log events).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        public const string PersistentDataPathVariable = "UNITY_PERSISTENT_DATA_PATH";
        public const string StreamingAssetsPathVariable = "UNITY_STREAMING_ASSETS_PATH";

        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        [ThreadStatic]
        private static bool t_RaisingLog;

        /// <summary>
        /// Raised by Debug on the thread that logs.
        /// </summary>
        public static event LogCallback logMessageReceived;

        public static event LogCallback logMessageReceivedThreaded;

        /// <summary>
        /// Raised by Quit; the player loop subscribes, calls OnApplicationQuit and ends.
        /// </summary>
        public static event Action quitRequested;

        /// <summary>
        /// UNITY_PERSISTENT_DATA_PATH when set, otherwise a CookingGame folder under the user's local
        /// data folder. Read on each access; the folder is created if missing.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(PersistentDataPathVariable);
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CookingGame");
                }

                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// UNITY_STREAMING_ASSETS_PATH when set, otherwise StreamingAssets next to the program.
        /// </summary>
        public static string streamingAssetsPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(StreamingAssetsPathVariable);
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
                }

                return path;
            }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        // The device the game is built for.
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static string identifier
        {
            get { return "com.example.cookinggame"; }
        }

        public static string productName
        {
            get { return "Cooking game"; }
        }

        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        // No browser or store is opened; the request is logged.
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            Action handler = quitRequested;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// No advertising id on this stand-in: answers false and never calls back.
        /// </summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            return false;
        }

        /// <summary>
        /// Called by Debug for each message. A handler that logs again is not re-entered, and a
        /// handler that throws is reported on the console, as Unity does not let it reach the logger.
        /// </summary>
        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            if (t_RaisingLog)
            {
                return;
            }

            t_RaisingLog = true;
            try
            {
                Invoke(logMessageReceivedThreaded, condition, stackTrace, type);
                Invoke(logMessageReceived, condition, stackTrace, type);
            }
            finally
            {
                t_RaisingLog = false;
            }
        }

        private static void Invoke(LogCallback callback, string condition, string stackTrace, LogType type)
        {
            if (callback == null)
            {
                return;
            }

            foreach (LogCallback handler in callback.GetInvocationList())
            {
                try
                {
                    handler(condition, stackTrace, type);
                }
                catch (Exception e)
                {
                    Console.WriteLine("[Exception] in a log handler: " + e);
                }
            }
        }
    }
}
