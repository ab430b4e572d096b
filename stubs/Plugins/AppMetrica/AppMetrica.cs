// Stands in for the AppMetrica (Yandex) Unity SDK: AppMetrica, IYandexAppMetrica and YandexAppMetricaConfig (global
// namespace). The instance is in memory: it activates when first asked for (the real SDK activates at start), raises
// OnActivation once to every subscriber (at once when subscribed after activation), and records and logs every
// reported event. No network.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

public class YandexAppMetricaConfig
{
    public readonly string ApiKey;

    public YandexAppMetricaConfig(string apiKey)
    {
        ApiKey = apiKey;
    }
}

public interface IYandexAppMetrica
{
    event ConfigUpdateHandler OnActivation;

    void ReportEvent(string message, IDictionary<string, object> parameters);

    void SendEventsBuffer();
}

public class AppMetrica : MonoBehaviour
{
    /// <summary>True once the SDK is activated (public here: the game reads it; private in the real SDK).</summary>
    public static bool _isInitialized;

    private static InMemoryAppMetrica instance;

    /// <summary>The SDK; activated on first use.</summary>
    public static IYandexAppMetrica Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new InMemoryAppMetrica();
                instance.Activate(new YandexAppMetricaConfig("stand-in"));
            }
            return instance;
        }
    }

    /// <summary>What the game reported, in order (for tests).</summary>
    public static ReadOnlyCollection<ReportedEvent> ReportedEvents
    {
        get { return InMemoryAppMetrica.Events.AsReadOnly(); }
    }

    /// <summary>Forgets the recorded events (for tests).</summary>
    public static void ClearReportedEvents()
    {
        InMemoryAppMetrica.Events.Clear();
        InMemoryAppMetrica.FlushCount = 0;
    }

    public class ReportedEvent
    {
        public readonly string Name;
        public readonly IDictionary<string, object> Parameters;

        public ReportedEvent(string name, IDictionary<string, object> parameters)
        {
            Name = name;
            Parameters = parameters;
        }

        public override string ToString()
        {
            if (Parameters == null) return Name;
            return Name + " {" + string.Join(", ", Parameters.Select(p => p.Key + ": " + Format(p.Value))) + "}";
        }

        private static string Format(object value)
        {
            if (value is IDictionary<string, object> nested) return "{" + string.Join(", ", nested.Select(p => p.Key + ": " + Format(p.Value))) + "}";
            return value == null ? "null" : value.ToString();
        }
    }

    private class InMemoryAppMetrica : IYandexAppMetrica
    {
        internal static readonly List<ReportedEvent> Events = new List<ReportedEvent>();
        internal static int FlushCount;

        private YandexAppMetricaConfig config;
        private ConfigUpdateHandler onActivation;

        public event ConfigUpdateHandler OnActivation
        {
            add
            {
                if (value == null) return;
                if (config != null) value(config);
                else onActivation += value;
            }
            remove { onActivation -= value; }
        }

        internal void Activate(YandexAppMetricaConfig activationConfig)
        {
            if (config != null) return;
            config = activationConfig;
            _isInitialized = true;
            Debug.Log("AppMetrica: activated (in memory; nothing is sent)");
            var handlers = onActivation;
            onActivation = null;
            handlers?.Invoke(config);
        }

        public void ReportEvent(string message, IDictionary<string, object> parameters)
        {
            var reported = new ReportedEvent(message, parameters == null ? null : new Dictionary<string, object>(parameters));
            Events.Add(reported);
            Debug.Log("AppMetrica event: " + reported);
        }

        public void SendEventsBuffer()
        {
            FlushCount++;
            Debug.Log("AppMetrica: SendEventsBuffer (" + Events.Count + " events recorded)");
        }
    }
}
