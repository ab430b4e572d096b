/*
 * Schedules push notifications through the OneSignal SDK and REST API, tracking the latest
 * scheduled notification's id in PlayerPrefs under "LastNotificationId". Start clears shown
 * notifications and schedules a 36-hour ReturnInGame push. Each CreateLocalNotification call
 * starts a coroutine that deletes the stored notification. It then moves any delivery falling in
 * the night window to a morning hour chosen per push type. Once OneSignal reports ids, it posts to
 * this device's player id, and a successful post stores the returned id. appId is assigned only in
 * Init, and both the delete URL and the post payload read it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Core;
using I2.Loc;
using OneSignalPush.MiniJSON;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Analytics.CraftOneSignal
{
    public class OneSignalManager : Singleton<OneSignalManager>
    {
        private string appId;
        /// <summary>
        /// The night window starts later in the day than it ends, so it wraps midnight and
        /// TimeBetween takes its wrapping branch.
        /// </summary>
        private TimeSpan _nightTimeStart = new TimeSpan(23, 00, 00);
        private TimeSpan _nightTimeEnd = new TimeSpan(10, 00, 00);
        /// <summary>
        /// Hour after midnight at which each push type is sent when its delivery falls in the night
        /// window. Every PushType member has an entry, so the indexer lookup in
        /// CreateLocalNotification always finds one.
        /// </summary>
        private Dictionary<OneSignalManager.PushType, int> _nightPeriod = new Dictionary<OneSignalManager.PushType, int> {  {OneSignalManager.PushType.DailyBonusAvailable, 10},
            {OneSignalManager.PushType.DailyBonusCanAvailableSoon, 10},
            {OneSignalManager.PushType.AllHPRestored, 11},
            {OneSignalManager.PushType.ComingTomorrow,12},
            {OneSignalManager.PushType.NewTaskAvailable, 13},
            {OneSignalManager.PushType.ReturnInGame, 14} };
        private const string AndroidAppId = "YOUR_ONESIGNAL_ANDROID_APP_ID";

        private const string iOSAppId = "YOUR_ONESIGNAL_IOS_APP_ID";

        public enum PushType
        {
            DailyBonusAvailable = 0,
            DailyBonusCanAvailableSoon, 
            AllHPRestored,
            ComingTomorrow,
            NewTaskAvailable, 
            ReturnInGame

        }
        /// <summary>
        /// Uses the Android app id with no platform check and registers HandleNotificationOpened.
        /// It sets the in-focus display to None so OneSignal shows nothing for notifications
        /// arriving while the app is in front, and only logs the permission status.
        /// </summary>
        public void Init()
        {
            appId = AndroidAppId;
            OneSignal.StartInit(appId)
                .HandleNotificationOpened(HandleNotificationOpened)
                .EndInit();
            OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.None;

            OSPermissionSubscriptionState pushState = OneSignal.GetPermissionSubscriptionState();
            Debug.Log("pushState: " + pushState.permissionStatus.status);

        }
        private void Start()
        {
            OneSignal.ClearOneSignalNotifications();


            // 129600 seconds is 36 hours; because this goes through CreateLocalNotification, each
            // launch also tries to delete the previously stored notification.
            CreateLocalNotification(OneSignalManager.PushType.ReturnInGame,
             LocalizationManager.GetTranslation("Notifications/PUSH_NOTIFICATION_5", true, 0, true, false, null, null), LocalizationManager.GetTranslation("Notifications/PUSH_NOTIFICATION_TITLE_5", true, 0, true, false, null, null), 129600d);
        }

        /// <summary>
        /// Sends an HTTP DELETE for the given id, and an empty id only logs. The stored id is
        /// cleared only on status 200 and only if it still equals this id, so an id saved meanwhile
        /// by a newer successful post is kept.
        /// </summary>
        private IEnumerator CancelSheduledNotificationFromServer(string notificationId)
        {
            if (notificationId != string.Empty)
            {
                string uri = $"https://onesignal.com/api/v1/notifications/{notificationId}?app_id={appId}";

                using (UnityWebRequest www = UnityWebRequest.Delete(uri))
                {
                    yield return www.SendWebRequest();

                    // Either error flag leaves the stored id untouched, so the same deletion is
                    // tried again on the next scheduling call.
                    if (www.isHttpError || www.isNetworkError)
                    {
                        Debug.Log("Clear notification error:" + www.error);
                    }
                    else
                    {
                        Debug.Log(
                            $"Try to Clear notification:{notificationId} from server and recieve code:{www.responseCode}");
                        if (www.responseCode == 200 && PlayerPrefs.GetString("LastNotificationId") == notificationId)
                        {
                            PlayerPrefs.SetString("LastNotificationId", string.Empty);
                        }
                    }
                }
            }
            else
            {
                Debug.Log("Trying to cancel notification with empty id");
            }
        }

        private void HandleNotificationOpened(OSNotificationOpenedResult result)

        {
        }

        void OnApplicationQuit()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Compares time of day only, with inclusive ends. When start is after end the window wraps
        /// midnight: with 23:00–10:00, 02:00 is inside, while 15:00 is outside because it lies
        /// strictly between end and start.
        /// </summary>
        bool TimeBetween(DateTime datetime, TimeSpan start, TimeSpan end)
        {
            TimeSpan now = datetime.TimeOfDay;
            if (start < end)
                return start <= now && now <= end;

            return !(end < now && now < start);
        }


        public void CreateLocalNotification(PushType type, string message, string header, double delayInSeconds)
        {
            var lastNotificationId = PlayerPrefs.GetString("LastNotificationId", string.Empty);
            StartCoroutine(CancelSheduledNotificationFromServer(lastNotificationId));

            var deliveryTime = DateTime.Now.AddSeconds(delayInSeconds);
            if (TimeBetween(deliveryTime, _nightTimeStart, _nightTimeEnd))
            {
                // Counts from now to the set hour on the morning that ends the delivery night:
                // the next day for evening delivery, the same day for delivery after midnight.
                var sendDay = deliveryTime.TimeOfDay >= _nightTimeStart ? deliveryTime.Date.AddDays(1) : deliveryTime.Date;
                // Example: at 20:00 with a 4-hour delay, delivery at 00:00 is inside the window
                // and before 23:00, so sendDay is that date. For AllHPRestored (11) the new delay
                // becomes 15 hours, 54000 seconds.
                delayInSeconds = (sendDay.AddHours(_nightPeriod[type]) - DateTime.Now).TotalSeconds;
                Debug.Log("CreateLocalNotification in night period ");
            }

            Debug.Log($"CreateLocalNotification: {message} ({header}) delay after {delayInSeconds/3600} hours");

            // The callback can run after this method returns and reads the captured
            // delayInSeconds; a null push token means the device is not registered, and nothing is
            // posted.
            OneSignal.IdsAvailable((userId, pushToken) =>
            {
                if (pushToken != null)
                {
                    var notificationContent = new Dictionary<string, object>();

                    // For a non-English language the same text goes under both "en" and the
                    // current code, so an "en" entry is always present.
                    if (LocalizationManager.CurrentLanguageCode != "en")
                    {
                        notificationContent["contents"] = new Dictionary<string, string>()
                        {{"en", message}, {LocalizationManager.CurrentLanguageCode, message}};
                        notificationContent["headings"] = new Dictionary<string, string>()
                        {{"en", header}, {LocalizationManager.CurrentLanguageCode, header}};
                    }
                    else
                    {
                        notificationContent["contents"] = new Dictionary<string, string>()
                        {{LocalizationManager.CurrentLanguageCode, message}};
                        notificationContent["headings"] = new Dictionary<string, string>()
                        {{LocalizationManager.CurrentLanguageCode, header}};
                    }

                    notificationContent["app_id"] = appId;
                    notificationContent["include_player_ids"] = new List<string>() {userId};
                    // The delay is cut to whole seconds and the time is sent in UTC with an
                    // invariant format and explicit zone.
                    notificationContent["send_after"] = (DateTime.Now.ToUniversalTime().AddSeconds((int)delayInSeconds)).ToString("yyyy-MM-dd HH:mm:ss 'GMT+0000'", CultureInfo.InvariantCulture);

                    OneSignal.PostNotification(notificationContent,
                        (Dictionary<string, object> responseSuccess) =>
                        {
                            Debug.Log("CreateLocalNotification: Notification posted successful! Delayed by about " +
                                                       delayInSeconds +
                                                       " secounds to give you time to press the home button to see a notification vs an in-app alert.\n" +
                                                       Json.Serialize(responseSuccess));
                            object recatId = "";
                            // Only a string "id" in the success response replaces the stored
                            // notification id; otherwise the earlier id stays.
                            if (responseSuccess.TryGetValue("id", out recatId) && recatId is string)
                            {
                                PlayerPrefs.SetString("LastNotificationId", recatId.ToString());
                            }
                        },
                        (responseFailure) =>
                        {
                            Debug.LogError("CreateLocalNotification: Notification failed to post:\n" + Json.Serialize(responseFailure));
                        });
                }
                else
                {
                    Debug.LogError("CreateLocalNotification: Device is not registered.");
                }
                
            });
        }
    }
    
}
