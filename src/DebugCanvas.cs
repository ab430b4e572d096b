/*
 * A view component that holds the debug panel's buttons, windows and text labels for a controller
 * to wire up and update. Its only logic is small setters that show or hide panels and write text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DebugCanvas : MonoBehaviour
{
    /// <summary>
    /// Toggles the whole debug Canvas component, which hides its rendering without deactivating the
    /// GameObject.
    /// </summary>
    public void ShowHideDebugPanel(bool status)
    {
        debugCanvas.enabled = status;
    }

    public void ShowHideChangeVersionWindow(bool status)
    {
        ChangeVersionWindow.SetActive(status);
    }
    
    /// <summary>
    /// Both update methods write to the same label, so the event-system view and the log view share
    /// one text area.
    /// </summary>
    public void UpdateGuiDebug(string text)
    {
        debugText.text = text;
    }
    public void UpdateDebug(string text)
    {
        debugText.text = text;
    }

    public void SetTimeScaleText(float timescale)
    {
        timeScaleTextButton.text = timescale.ToString();
    }

    public void SetShowHideButtonText(string text)
    {
        showHideText.text = text;
    }
        
    /// <summary>
    /// Contains everything except the show/hide-all button, so the panel can collapse while that
    /// button stays clickable.
    /// </summary>
    public GameObject AllExceptShowHideAllButtonWindow;
    public GameObject ChangeVersionWindow;
        
    public Button QuitButton;
    public Button TimescaleFastButton;
    public Button TimescaleSlowButton;
    public Button TimescaleCurrentButton;
    public Button LogInfoButton;
    public Button ShowHideAllButton;
    public Button ClearDebugButton;
    public Button ShowHideDebugButton;
    public Button ShowHideGUIDebugButton;
    public Button MinusHeartButton;
    public Button WinGameButton;
    public Button OpenVersionChangeWindowButton;
    public Button CloseVersionChangeWindowButton;
    public Button ChangeVersionButton;

    public TMP_InputField versionInputField;
    public TextMeshProUGUI currentVersionText;

    [SerializeField] private Canvas debugCanvas;

    [SerializeField] private TextMeshProUGUI debugText;

    [SerializeField] private TextMeshProUGUI timeScaleTextButton;
    [SerializeField] private TextMeshProUGUI showHideText;
}
