/*
 * Keeps a game clock in milliseconds that advances with Android's elapsedRealtime instead of the
 * device's wall clock. On Awake and whenever the app regains focus or resumes, Synchronize
 * restores the duration saved in PlayerPrefs, adds the uptime that passed since that save, and
 * starts a request to one of four time servers whose Date header may move the clock further
 * forward. On losing focus or pausing, SaveTime stores the current duration and uptime so the next
 * Synchronize can continue from them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using Core;
using System;
using Core.Data;
using Game.Profiles;

namespace Game.Timing {
    public class SecureTimeManager : Singleton<SecureTimeManager>
    {
        /// <summary>
        /// Handle to the Java SystemClock class, used only for the static elapsedRealtime call.
        /// </summary>
        AndroidJavaObject androidSystemClock = new AndroidJavaObject("android.os.SystemClock");

        /// <summary>
        /// Game time in milliseconds at the last Synchronize; the current game time is this plus
        /// the uptime elapsed since upTimeAtLaunch.
        /// </summary>
        long gameDurationAtLaunch;

        long upTimeAtLaunch;

        long ntpTimeAtLaunch;

        const string GAME_DURATION = "GAME_DURATION";

        const string CLOSE_UPTIME = "CLOSE_UPTIME";

        protected override void Awake()
        {
            base.Awake();

            Synchronize();
        }

        void Synchronize()
        {
            upTimeAtLaunch = GetLocalUpTime();

            // A missing key reads as "0", and whether the result is zero is what InitLoadingEvent
            // receives.
            gameDurationAtLaunch = long.Parse(PlayerPrefs.GetString(GAME_DURATION, "0"));
            if (!AnalyticsData.main.isLoadingInited)
                AnalyticsData.main.InitLoadingEvent(gameDurationAtLaunch == 0);

            if (gameDurationAtLaunch > 0)
            {
                // Example: saved at uptime 50,000 ms and synchronized at uptime 80,000 ms adds
                // 30,000 ms. After a device reboot uptime restarts low, the difference is
                // negative, and nothing is added.
                long timeAfterClosing = upTimeAtLaunch - long.Parse(PlayerPrefs.GetString(CLOSE_UPTIME, "0"));

                if(timeAfterClosing>0)
                    gameDurationAtLaunch += timeAfterClosing;
            }

            // The request runs as a coroutine, so durations read before it completes carry no
            // server adjustment.
            StartCoroutine(GetDateFromInternet());
        }

        private static string[] ntpServers = new string[]{
            "time1.google.com",
            "time2.google.com",
            "time3.google.com",
            "time4.google.com"
        };

        private static string GetRandomServer()
        {
            var randomIndex = UnityEngine.Random.Range(0, ntpServers.Length);
            return ntpServers[randomIndex];
        }

        public IEnumerator GetDateFromInternet()
        {
            string ntpServer = GetRandomServer();

            using (UnityWebRequest dateRequest = UnityWebRequest.Get(ntpServer))
            {
                yield return dateRequest.SendWebRequest();

                if (string.IsNullOrEmpty(dateRequest.error))
                {
                    // Only the HTTP Date response header is used to learn the server's time.
                    SyncWithNtpTime(dateRequest.GetResponseHeader("date"));
                }
                else
                {
                    // On a request error the game clock is left as it is.
                    ntpTimeAtLaunch = 0;
                }
            }
        }

       
        void SyncWithNtpTime(string ntpDateTime)
        {
            DateTime currentLocalTime = DateTime.Now.ToUniversalTime();
            DateTime currentNtpTime = DateTime.Parse(ntpDateTime).ToUniversalTime();

            // Positive when the device clock is ahead of the server time.
            TimeSpan delta = currentLocalTime - currentNtpTime;

            ntpTimeAtLaunch = (long)delta.TotalMilliseconds;

            // Only a device clock more than one second ahead adds to the game clock; for example a
            // device 5,000 ms ahead adds 5,000 ms, while a clock behind the server gives a
            // negative delta that is ignored.
            if(ntpTimeAtLaunch>1000)
                gameDurationAtLaunch += ntpTimeAtLaunch;
        }

        public float GetGameDurationSeconds()
        {
            return GetGameDurationMilliseconds() / 1000f;
        }

        public long GetGameDurationMilliseconds()
        {
            // Example: 120,000 ms at launch, uptime now 95,000 and uptime at launch 80,000 give
            // 135,000 ms.
            return gameDurationAtLaunch + (GetLocalUpTime() - upTimeAtLaunch);
        }

        long GetLocalUpTime()
        {
            return androidSystemClock.CallStatic<long>("elapsedRealtime");
        }

        /// <summary>
        /// This handler and OnApplicationPause can both fire for one transition; SaveTime
        /// overwrites the same two keys, so the latest values win.
        /// </summary>
        void OnApplicationFocus(bool isFocus)
        {
            if (isFocus)
            {
                Synchronize();
            }
            else
            {
                SaveTime();
            }
        }

        void SaveTime()
        {
            // Both values are stored as strings and parsed back with long.Parse in Synchronize.
            PlayerPrefs.SetString(GAME_DURATION, GetGameDurationMilliseconds().ToString());
            PlayerPrefs.SetString(CLOSE_UPTIME, GetLocalUpTime().ToString());
        }

        void OnApplicationPause(bool isPause)
        {
            if (isPause)
            {
                SaveTime();
            }else
                Synchronize();
        }
    }
}
