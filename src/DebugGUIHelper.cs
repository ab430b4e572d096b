/*
 * Runs an on-screen debug console in development builds. Awake keeps the component only when the
 * build type is Dev and the ENABLE_DEBUG_GUI preference is not 0, then spawns a canvas that
 * persists across scenes. Start wires the canvas buttons and subscribes to Unity's threaded log
 * callback. Log messages may arrive from any thread; they are prepended to a shared string under a
 * lock and flagged as dirty. Update, on the main thread, copies that string to the canvas only
 * while the log view is shown.
 */
using System;
using Core;
using Core.AssetsManager;
using Core.Logs;
using Game;
using Game.Boosters;
using Game.Profiles;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing.Extension;
using Random = UnityEngine.Random;

/// <summary>
/// Console debugger With log showed on screen (doesn't require PC);
/// </summary>
public class DebugGUIHelper : MonoBehaviour
{
    private bool isAllCanvasShowed = true;

    [SerializeField] private DebugCanvas debugCanvasPrefab;

    [SerializeField] private DebugCanvas canvas;

    float timescale = 1;
    /// <summary>
    /// Shared log buffer, newest entry first; it is written from logging threads and read in
    /// Update, so access goes through debugerLock, and debugDirty marks unseen changes.
    /// </summary>
    string debuger;
    readonly object debugerLock = new object();
    bool debugDirty;
    bool showDebug;
    bool showChangeVersionWindow;
    bool showeventSystem;
    bool showPopupDebag;

    string versionInfo;

    /// <summary>
    /// Adds a new DebugGUI object only when no instance exists; the new component still goes
    /// through Awake's checks and may remove itself.
    /// </summary>
    public static void CreateDebugLog()
    {
        DebugGUIHelper debugGUI = FindObjectOfType<DebugGUIHelper>();
        if (debugGUI == null)
        { 
            var newGameObject = new GameObject("DebugGUI");
            newGameObject.AddComponent<DebugGUIHelper>();
        }
    }

    /// <summary>
    /// Destroys only the components, leaving their GameObjects and the instantiated canvas in
    /// place.
    /// </summary>
    public static void DestroyLogGUI()
    {
        DebugGUIHelper[] debugs = FindObjectsOfType<DebugGUIHelper>();
        foreach (DebugGUIHelper debugGUIHelpers in debugs)
        {
            Destroy(debugGUIHelpers);
        }
    }

    private void Awake()
    {
        // A missing preference reads as 1, which means enabled; both the preference and the Dev
        // build type must allow the console.
        if (PlayerPrefs.GetInt("ENABLE_DEBUG_GUI",1) == 0 || Game.VersionChecker.BuildVersionAndType.CurrentBuildType != Core.BuildType.Dev)
        {
            Debug.Log(PlayerPrefs.GetInt("ENABLE_DEBUG_GUI",1) + " " + Game.VersionChecker.BuildVersionAndType.CurrentBuildType);
            Destroy(this);
            return;
        }

        DontDestroyOnLoad(this);

        // Replaces any serialized canvas reference with a fresh instance of the prefab, kept alive
        // across scene loads like this object.
        canvas = Instantiate(debugCanvasPrefab);
        DontDestroyOnLoad(canvas.gameObject);
    }

    private void Start()
    {
        SubscribeOnDebugCanvas();

        canvas.currentVersionText.text = "Current version:" + PlayerPrefs.GetString("customVersion", "latest");
        
        // Starts collapsed, with only the show/hide-all button visible.
        ShowHideAllCanvas(false);
        canvas.SetTimeScaleText(timescale);
        
        // The threaded variant can call OnLog from worker threads, which is why the buffer is
        // guarded by a lock.
        Application.logMessageReceivedThreaded += OnLog;
        
        versionInfo = Game.VersionChecker.BuildVersionAndType.Current + " " + Game.VersionChecker.BuildVersionAndType.CurrentBuildType;
        // Removes the file name from a config URL to show the base location that config files load
        // from.
        versionInfo += "\n" + AssetBundlesConfig.GetConfigFileUrl("Test.txt").Replace("Test.txt","");
    }

    private void SubscribeOnDebugCanvas()
    {
        canvas.QuitButton.onClick.AddListener(QuitBtn);
        canvas.TimescaleFastButton.onClick.AddListener(FastTimeScale);
        canvas.TimescaleSlowButton.onClick.AddListener(SlowTimeScale);
        canvas.TimescaleCurrentButton.onClick.AddListener(ResetTimeScale);
        canvas.LogInfoButton.onClick.AddListener(LogInfo);
        canvas.ClearDebugButton.onClick.AddListener(ClearDebug);
        canvas.MinusHeartButton.onClick.AddListener(MinusHeart);
        canvas.ShowHideGUIDebugButton.onClick.AddListener(ShowHideGUIDebug);
        canvas.ShowHideDebugButton.onClick.AddListener(ShowHideDebug);
        canvas.WinGameButton.onClick.AddListener(WinGame);
        canvas.ShowHideAllButton.onClick.AddListener(() => ShowHideAllCanvas(!isAllCanvasShowed));
        
        canvas.OpenVersionChangeWindowButton.onClick.AddListener(()=>ShowHideChangeVersionWindow(true));
        canvas.CloseVersionChangeWindowButton.onClick.AddListener(()=>ShowHideChangeVersionWindow(false));
        canvas.ChangeVersionButton.onClick.AddListener(ChangeVersion);
    }
    
    void Update()
    {
        if (showeventSystem)
        {
            canvas.UpdateGuiDebug(EventSystem.current.ToString());
        }

        // Copies the buffer and clears the flag inside the lock, then calls the UI outside it, so
        // logging threads are not blocked during the text update.
        if (showDebug && debugDirty)
        {
            string text;
            lock (debugerLock)
            {
                text = debuger;
                debugDirty = false;
            }
            canvas.UpdateDebug(text);
        }
    }

    /// <summary>
    /// An empty input is ignored; otherwise the value is stored under customVersion and saved at
    /// once.
    /// </summary>
    void ChangeVersion()
    {
        if(string.IsNullOrEmpty(canvas.versionInputField.text))
            return;
        
        Debug.Log("Version changed to:" + canvas.versionInputField.text);
        canvas.currentVersionText.text = "Current version:" +  canvas.versionInputField.text;
        PlayerPrefs.SetString("customVersion", canvas.versionInputField.text);
        PlayerPrefs.Save();
    }
    
    void ShowHideAllCanvas(bool showStatus)
    {
        isAllCanvasShowed = showStatus;
        canvas.SetShowHideButtonText(isAllCanvasShowed ? "Hide" : "Show");
        canvas.AllExceptShowHideAllButtonWindow.SetActive(isAllCanvasShowed);
    }
    
    void ShowHideChangeVersionWindow(bool showStatus)
    {
        showChangeVersionWindow = showStatus;
        canvas.ShowHideChangeVersionWindow(showChangeVersionWindow);
    }

    void LogInfo()
    {
        Log(versionInfo);
        Log("AppMetrica " + Core.Analytics.Metrica.MetricaAnalyticsManager.main.IsActivated.ToString());
    }

    void ResetTimeScale()
    {
        timescale = 1;
        Time.timeScale = timescale;
        canvas.SetTimeScaleText(timescale);
    }

    /// <summary>
    /// Fast goes 1, 1.25, 1.5 and so on. Slow from 0.25 reaches 0 and is clamped to 0.1, and from
    /// 0.1 it drops to -0.15 and is clamped back to 0.1.
    /// </summary>
    private const float TimeScaleStep = 0.25f;
    void FastTimeScale()
    {
        timescale += TimeScaleStep;
        Time.timeScale = timescale;
        canvas.SetTimeScaleText(timescale);
    }
    void SlowTimeScale()
    {
        timescale -= TimeScaleStep;
        if (timescale <= 0)
            timescale = 0.1f;
        Time.timeScale = timescale;
        canvas.SetTimeScaleText(timescale);
    }
    
    /// <summary>
    /// The event-system view and the log view share one panel, so turning one on clears the other's
    /// flag.
    /// </summary>
    void ShowHideGUIDebug()
    {
        showeventSystem = !showeventSystem;
        canvas.ShowHideDebugPanel(showeventSystem);
        if (showeventSystem)
        {
            showDebug = false;
        }
    }

    void ShowHideDebug()
    {
        showDebug = !showDebug;
        canvas.ShowHideDebugPanel(showDebug);
        if (showDebug)
        {
            // Pushes the current buffer straight away, so the panel does not wait for the next
            // dirty update.
            canvas.UpdateDebug(debuger);
            showeventSystem = false;
        }
    }

    void ClearDebug()
    {
        lock (debugerLock)
        {
            debuger = "";
        }
        canvas.UpdateDebug(debuger);
    }
    
    void SendTestLog()
    {
        CraftLog.SendLogFromChannel("ORDERS");
        CraftLog.SendLogFromChannel("TAPS");
    }
    
    void WinGame()
    {
    }

    void PopUpInfo()
    {
    }

    /// <summary>
    /// Removes one attempt, then removes one of each booster type that the profile holds at least
    /// one of.
    /// </summary>
    void MinusHeart()
    {
        Singleton<GameState>.main.AttemptsController.RemoveAttempt();
        foreach (Booster b in Enum.GetValues(typeof(Booster)))
        {
            if (Profile.main.GetTotalBoostersOf(b) > 0)
            {
                Profile.main.AddBooster(b, -1);
            }
        }
    }

    void QuitBtn()
    {
        Application.Quit();
    }

    /// <summary>
    /// Only exceptions add a second entry holding the stack trace.
    /// </summary>
    void OnLog(string condition, string stackTrace, LogType type)
    {
        DebugMSG(type.ToString(), condition);
        if (type == LogType.Exception)
        {
            DebugMSG("Stack ", stackTrace);
        }
    }

    /// <summary>
    /// Each entry becomes "(HH:mm:ss) label: text" placed before older entries; once the buffer
    /// goes past 50000 characters it is emptied, the new entry included.
    /// </summary>
    public void DebugMSG(string plugin, object msg)
    {
        string time = DateTime.Now.ToString("HH:mm:ss");
        string tmpInfo = "(" + time + ") " + plugin + ": " + msg.ToString();
        lock (debugerLock)
        {
            debuger = tmpInfo + "\n\n" + debuger;

            if (debuger.Length >50000)
                debuger = "";

            debugDirty = true;
        }
    }

    /// <summary>
    /// The message becomes the entry label and the arguments, joined with trailing spaces, become
    /// its text; LogInfo passes no arguments, so its text is empty.
    /// </summary>
    public void Log(string message, params object[] formatArgs)
    {
        string str = "";
        foreach (object o in formatArgs)
        {
            str = str + o.ToString() + " ";
        }
        DebugMSG(message, str);
    }

    /// <summary>
    /// Adds a "Warning" entry with empty text, then one entry per argument; because entries are
    /// prepended, the header ends up below the arguments in the view.
    /// </summary>
    public void LogWarning(string message, params object[] formatArgs)
    {
        DebugMSG("Warning", "");
        foreach (object o in formatArgs)
        {
            DebugMSG("", o);
        }
    }

    public void LogError(string message, params object[] formatArgs)
    {
        DebugMSG("Error", "");
        foreach (object o in formatArgs)
        {
            DebugMSG("", o);
        }
    }
}
