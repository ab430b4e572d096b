/*
 * Sends a copy of an analytics event as a form POST to a separate HTTP stats endpoint. The device
 * id starts as Unity's device unique identifier. It becomes the advertising id only when the
 * asynchronous advertising request later reports tracking enabled, so posts sent before that
 * callback use the device identifier. DuplicateToServer is a coroutine, so it must be run with
 * StartCoroutine, and its failures are only logged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;

namespace Core.Analytics.Metrica
{
    class CustomSendEventHelper
    {
        readonly string _application_id = "YOUR_APPLICATION_ID";
        public string DeviceId { get; private set; }
        readonly string _uri = "http://stats.example/api/trash/logs/";

        public CustomSendEventHelper()
        {
            DeviceId = SystemInfo.deviceUniqueIdentifier;
            Application.RequestAdvertisingIdentifierAsync(new Application.AdvertisingIdentifierCallback(OnGetID));
        }

        /// <summary>
        /// Callback from RequestAdvertisingIdentifierAsync. When tracking is disabled, the
        /// advertising id is ignored and the device identifier is kept.
        /// </summary>
        void OnGetID(string advertisingid, bool trackingenabled, string errormsg)
        {
            if (trackingenabled)
            {
                Debug.Log($"DEVICE ID : {advertisingid}");
                DeviceId = advertisingid;
            }
            else
            {
                Debug.Log("Track not enable. Device ID get from SystemInfo.deviceUniqueIdentifier");

                Debug.Log($"DEVICE ID : {SystemInfo.deviceUniqueIdentifier}");
                DeviceId = SystemInfo.deviceUniqueIdentifier;
            }
        }  

        /// <summary>
        /// Wraps the event name and its already-serialized JSON in SendingInfoToServer and
        /// serializes again. The form's data field therefore holds the payload as a JSON string
        /// nested inside another JSON object. The same ids are repeated as X- headers, with
        /// requestID sent only as a header.
        /// </summary>
        public IEnumerator DuplicateToServer(string eventName, string jsonString, string requestID)
        {

            var sendingInfo = new SendingInfoToServer() { Event = eventName, SubEvent = jsonString };
            var serializedInfo = JsonConvert.SerializeObject(sendingInfo);
            var dict = new Dictionary<string, string>
                {
                    { "app_id", _application_id },
                    { "device_id", DeviceId },
                    { "data", serializedInfo }
                };

            Debug.Log("Send post to stats.example from " + DeviceId);

            using (var www = UnityWebRequest.Post(_uri, dict))
            {
                www.SetRequestHeader("X-Device-Id", DeviceId);
                www.SetRequestHeader("X-Application-Id", _application_id);
                www.SetRequestHeader("X-Request-Id", requestID);
                yield return www.SendWebRequest();

                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.LogError("POST ERROR");
                    Debug.LogError(www.error);
                }
            }
        }

    }
}
