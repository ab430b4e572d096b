/*
 * Start dialog with two buttons, wired in Awake. One opens the policy page in the system browser.
 * The other notifies UserAplyFGPREvent subscribers and destroys the dialog. While the dialog
 * exists, pressing Escape quits the application.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
    public class GDPRStartDialog: MonoBehaviour
    {
        public static readonly string SecurityPolicyPage = "https://privacy.example/policy";
        
        [SerializeField] private Button _detailedBtn;
        [SerializeField] private Button _ApplyBtn;

        public event Action UserAplyFGPREvent;

        private void Awake()
        {
            _detailedBtn.onClick.AddListener(GoToSecurityPolicy);
            _ApplyBtn.onClick.AddListener(UserAplyGDPR);
        }

        public static void GoToSecurityPolicy()
        {
            Application.OpenURL(SecurityPolicyPage);
        }

        /// <summary>
        /// Subscribers are invoked first, then both the dialog's GameObject and this component are
        /// queued for destruction.
        /// </summary>
        private void UserAplyGDPR()
        {
            UserAplyFGPREvent?.Invoke();
            Destroy(gameObject);
            Destroy(this);
        }

        private void Update()
        {
            // This runs every frame until the dialog is destroyed, so Escape quits only while this
            // dialog is present.
            if (Input.GetKeyDown(KeyCode.Escape) == true) { Application.Quit(); }
        }
    }
}
