/*
 * Keeps itself alive across scenes and listens to main-thread log messages. For errors and
 * exceptions it shows a dialog built from a prefab under the first Canvas found, and closing that
 * dialog destroys it and loads scene 0.
 */
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.UI;

using CookingQueen.Scripts.UI;

public class ExceptionHandler : MonoBehaviour
{
    [SerializeField]
    private GameObject _exceptionDialogPrefab;
    
    private ExceptionDialog _errorDialog;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Application.logMessageReceived += ApplicationOnLogMessageReceived;
    }

    void ApplicationOnLogMessageReceived(string condition, string stacktrace, LogType type)
    {
        // The dialog is created, hidden, on the first log message of any type, and again after
        // each close.
        if (_errorDialog == null)
        {
            _errorDialog = Instantiate(_exceptionDialogPrefab).GetComponent<ExceptionDialog>();
            _errorDialog.gameObject.SetActive(false);
            (_errorDialog.transform as RectTransform).SetParent((FindObjectOfType<Canvas>()).transform, false);
        }

        if (type == LogType.Error || type == LogType.Exception)
        {
            _errorDialog.Show( condition, stacktrace, OnMessageClosed );
        }
    }

    void OnMessageClosed()
    {
        Destroy(_errorDialog.gameObject);
        _errorDialog = null;
        // Loads the scene at build index 0 once the dialog has been dismissed.
        SceneManager.LoadScene(0);
    }
}
