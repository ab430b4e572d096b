/*
 * Error dialog that shows a translated message followed by extra text, and runs the given action
 * when the popup closes rather than on a button press.
 */
using System;
using Core.UI;
using TMPro;
using UI.Kitchen;
using UnityEngine;

namespace UI.Startup
{
    public class LoadingErrorPopup : Popup
    {
        [Header("LoadingErrorPopup Settings")]
        [SerializeField] [Tooltip("Used to show the dialog message.")]
        private TextMeshProUGUI message;
        [SerializeField] [Tooltip("Used to show the button label.")]
        private TextMeshProUGUI buttonLabel;

        private Action btnAction;
        
        protected override void InitUI()
        {
            onClosed += CallOnClosedAction;
        }

        private void CallOnClosedAction()
        {
            if (btnAction != null) 
                btnAction();
        }

        public void UpdateUI(string messageId, string additionalMsg, string buttonLabelId, Action btnAction)
        {
            this.btnAction = btnAction;
            // The message and button label are looked up under the "UI/" prefix, and the
            // additional text goes untranslated on a new line.
            message.text = I2.Loc.LocalizationManager.GetTranslation("UI/" + messageId) + "\n" + additionalMsg;
            buttonLabel.text = I2.Loc.LocalizationManager.GetTranslation("UI/" + buttonLabelId);
        }
    }
}
