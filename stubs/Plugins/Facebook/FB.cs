// Stands in for the Facebook Unity SDK (namespace Facebook.Unity): FB's init, app activation and app events, and
// the AppEventParameterName constants. In memory: Init succeeds at once, and every app event and purchase is recorded
// and logged. No network.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class AppEventParameterName
    {
        public const string ContentID = "fb_content_id";
        public const string Currency = "fb_currency";
        public const string Description = "fb_description";
        public const string NumItems = "fb_num_items";
    }

    public static class FB
    {
        private static readonly List<LoggedEvent> events = new List<LoggedEvent>();

        public static bool IsInitialized { get; private set; }

        /// <summary>How many times ActivateApp was called (for tests).</summary>
        public static int ActivateAppCalls { get; private set; }

        /// <summary>The app events and purchases logged, in order (for tests).</summary>
        public static ReadOnlyCollection<LoggedEvent> LoggedEvents
        {
            get { return events.AsReadOnly(); }
        }

        /// <summary>Forgets the recorded events (for tests).</summary>
        public static void ClearLoggedEvents()
        {
            events.Clear();
            ActivateAppCalls = 0;
        }

        /// <summary>Initializes at once and calls onInitComplete.</summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            if (!IsInitialized)
            {
                IsInitialized = true;
                Debug.Log("Facebook: initialized (in memory; nothing is sent)");
            }
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            ActivateAppCalls++;
            Debug.Log("Facebook: ActivateApp");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Record(new LoggedEvent(logEvent, valueToSum, null, parameters));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Record(new LoggedEvent(LoggedEvent.PurchaseName, logPurchase, currency, parameters));
        }

        private static void Record(LoggedEvent logged)
        {
            events.Add(logged);
            Debug.Log("Facebook event: " + logged);
        }

        public class LoggedEvent
        {
            /// <summary>The name recorded for LogPurchase calls.</summary>
            public const string PurchaseName = "fb_mobile_purchase";

            public readonly string Name;
            public readonly float? ValueToSum;
            public readonly string Currency;
            public readonly Dictionary<string, object> Parameters;

            public LoggedEvent(string name, float? valueToSum, string currency, Dictionary<string, object> parameters)
            {
                Name = name;
                ValueToSum = valueToSum;
                Currency = currency;
                Parameters = parameters == null ? null : new Dictionary<string, object>(parameters);
            }

            public override string ToString()
            {
                var text = Name;
                if (ValueToSum.HasValue) text += " " + ValueToSum.Value + (Currency != null ? " " + Currency : string.Empty);
                if (Parameters != null) text += " {" + string.Join(", ", Parameters.Select(p => p.Key + ": " + p.Value)) + "}";
                return text;
            }
        }
    }
}
