// Stands in for the ironSource ads SDK (global namespace): IronSource.Agent, IronSourceConfig, IronSourceAdUnits,
// IronSourceEvents, IronSourcePlacement and IronSourceError. A rewarded video is available: after init the
// availability event says so on the next frame, and showing it raises started, then ended and rewarded, then closed,
// on the following frames (run by a hidden behaviour, so the frames come from the engine stand-in's player loop).
// A test may switch availability off (IronSource.RewardedVideoAvailable = false); showing then raises
// onRewardedVideoAdShowFailedEvent. No network, no real ad.
using System;
using System.Collections;
using UnityEngine;

public class IronSource
{
    private static IronSource agent;
    private static bool rewardedVideoAvailable = true;
    private static Runner runner;

    private bool initialized;

    /// <summary>The reward every rewarded video grants (the real one comes from the ironSource dashboard).</summary>
    public static int RewardAmount = 100;

    public static string RewardName = "Coins";

    /// <summary>The error code of the show failure raised when no video is available (not 509, which the game leaves pending).</summary>
    public static int ShowFailedErrorCode = 520;

    public static IronSource Agent
    {
        get { return agent ?? (agent = new IronSource()); }
    }

    /// <summary>
    /// Whether a rewarded video is available (true unless a test switches it off). Changing it after init raises
    /// onRewardedVideoAvailabilityChangedEvent at once.
    /// </summary>
    public static bool RewardedVideoAvailable
    {
        get { return rewardedVideoAvailable; }
        set
        {
            if (rewardedVideoAvailable == value) return;
            rewardedVideoAvailable = value;
            if (agent != null && agent.initialized) IronSourceEvents.RaiseAvailabilityChanged(value);
        }
    }

    public void reportAppStarted()
    {
        Debug.Log("IronSource: reportAppStarted");
    }

    /// <summary>Initializes; the availability of a rewarded video is reported on the next frame.</summary>
    public void init(string appKey, params string[] adUnits)
    {
        initialized = true;
        Debug.Log("IronSource: init " + appKey + " [" + string.Join(", ", adUnits ?? new string[0]) + "] (stand-in: no real ads)");
        StartRoutine(ReportAvailability());
    }

    public void onApplicationPause(bool isPaused)
    {
    }

    public bool isRewardedVideoPlacementCapped(string placementName)
    {
        return false;
    }

    /// <summary>
    /// Plays a rewarded video: started, then ended and rewarded, then closed, one frame apart. Without an available
    /// video, raises onRewardedVideoAdShowFailedEvent on the next frame.
    /// </summary>
    public void showRewardedVideo(string placementName)
    {
        Debug.Log("IronSource: showRewardedVideo " + placementName);
        if (!initialized || !rewardedVideoAvailable)
        {
            StartRoutine(FailShow());
            return;
        }
        StartRoutine(ShowVideo(new IronSourcePlacement(placementName, RewardName, RewardAmount)));
    }

    private static IEnumerator ReportAvailability()
    {
        yield return null;
        IronSourceEvents.RaiseAvailabilityChanged(rewardedVideoAvailable);
    }

    private static IEnumerator FailShow()
    {
        yield return null;
        IronSourceEvents.RaiseShowFailed(new IronSourceError(ShowFailedErrorCode, "No rewarded video available"));
    }

    private static IEnumerator ShowVideo(IronSourcePlacement placement)
    {
        yield return null;
        IronSourceEvents.RaiseStarted();
        yield return null;
        IronSourceEvents.RaiseEnded();
        IronSourceEvents.RaiseRewarded(placement);
        yield return null;
        IronSourceEvents.RaiseClosed();
    }

    private static void StartRoutine(IEnumerator routine)
    {
        if (runner == null)
        {
            var host = new GameObject("IronSource (stand-in)");
            UnityEngine.Object.DontDestroyOnLoad(host);
            runner = host.AddComponent<Runner>();
        }
        runner.StartCoroutine(routine);
    }

    /// <summary>Hosts the SDK's coroutines.</summary>
    private class Runner : MonoBehaviour
    {
    }
}

public class IronSourceConfig
{
    private static IronSourceConfig instance;

    public static IronSourceConfig Instance
    {
        get { return instance ?? (instance = new IronSourceConfig()); }
    }

    public bool ClientSideCallbacks { get; private set; }

    public void setClientSideCallbacks(bool status)
    {
        ClientSideCallbacks = status;
    }
}

public static class IronSourceAdUnits
{
    public static string REWARDED_VIDEO
    {
        get { return "rewardedvideo"; }
    }

    public static string BANNER
    {
        get { return "banner"; }
    }
}

public class IronSourceEvents : MonoBehaviour
{
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    // As the SDK's own: the object holding the events is kept across scene loads.
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    internal static void RaiseAvailabilityChanged(bool available)
    {
        Debug.Log("IronSource: rewarded video available: " + available);
        Safely(() => onRewardedVideoAvailabilityChangedEvent?.Invoke(available));
    }

    internal static void RaiseStarted()
    {
        Debug.Log("IronSource: rewarded video started");
        Safely(() => onRewardedVideoAdStartedEvent?.Invoke());
    }

    internal static void RaiseEnded()
    {
        Safely(() => onRewardedVideoAdEndedEvent?.Invoke());
    }

    internal static void RaiseRewarded(IronSourcePlacement placement)
    {
        Debug.Log("IronSource: rewarded " + placement);
        Safely(() => onRewardedVideoAdRewardedEvent?.Invoke(placement));
    }

    internal static void RaiseClosed()
    {
        Debug.Log("IronSource: rewarded video closed");
        Safely(() => onRewardedVideoAdClosedEvent?.Invoke());
    }

    internal static void RaiseShowFailed(IronSourceError error)
    {
        Debug.Log("IronSource: rewarded video show failed: " + error);
        Safely(() => onRewardedVideoAdShowFailedEvent?.Invoke(error));
    }

    // A failing handler is logged and does not stop the SDK's later events.
    private static void Safely(Action raise)
    {
        try
        {
            raise();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
}

public class IronSourcePlacement
{
    private readonly string placementName;
    private readonly string rewardName;
    private readonly int rewardAmount;

    public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
    {
        this.placementName = placementName;
        this.rewardName = rewardName;
        this.rewardAmount = rewardAmount;
    }

    public int getRewardAmount()
    {
        return rewardAmount;
    }

    public override string ToString()
    {
        return placementName + " : " + rewardName + " : " + rewardAmount;
    }
}

public class IronSourceError
{
    private readonly int code;
    private readonly string description;

    public IronSourceError(int errorCode, string errorDescription)
    {
        code = errorCode;
        description = errorDescription;
    }

    public int getCode()
    {
        return code;
    }

    public override string ToString()
    {
        return code + " : " + description;
    }
}
