/*
 * Single-button message popup. UpdateUI fills the texts from "UI/"-prefixed translation keys and
 * stores a callback. InitUI hooks that callback to the popup's close event, so it runs on every
 * close with the most recently supplied action. Choose an overload by whether a title is wanted.
 */
using System;
using Core.UI;
using TMPro;
using UnityEngine;

namespace UI
{
    public class MessagePopup : Popup
    {
        [Header("MessagePopup Settings")]
        [Tooltip("The message text.")]
        [SerializeField] private TextMeshProUGUI message;
        [Tooltip("The text on the button of the popup.")]
        [SerializeField] private TextMeshProUGUI buttonText;
        [SerializeField] private TextMeshProUGUI tittleLabel;

        /// <summary>
        /// Replaced on every UpdateUI call. A null value means closing triggers nothing.
        /// </summary>
        private Action onMessageClosed;

        protected override void InitUI()
        {
            onClosed += CallOnClosedAction;
        }
        
        private void CallOnClosedAction()
        {
            onMessageClosed?.Invoke();
        }

        /// <summary>
        /// Hides the title's parent object. If no translation exists, the raw id is shown, e.g.
        /// "OK" when "UI/OK" is missing.
        /// </summary>
        public void UpdateUI(string messageId, string buttonLabelId, Action onMessageClosed = null)
        {
            tittleLabel.transform.parent.gameObject.SetActive(false);
            this.message.text = I2.Loc.LocalizationManager.GetTranslation("UI/" + messageId) ?? messageId;
            this.buttonText.text = I2.Loc.LocalizationManager.GetTranslation("UI/" + buttonLabelId) ?? buttonLabelId;
            this.onMessageClosed = onMessageClosed;
        }
        /// <summary>
        /// Sets the title, message and button label from translated keys, with no fallback to the
        /// raw id.
        /// </summary>
        public void UpdateUI(string messageId, string tittleId, string buttonLabelId, Action onMessageClosed = null)
        {
            this.tittleLabel.text = I2.Loc.LocalizationManager.GetTranslation("UI/" + tittleId);
            message.text = I2.Loc.LocalizationManager.GetTranslation("UI/" + messageId);
            buttonText.text = I2.Loc.LocalizationManager.GetTranslation("UI/" + buttonLabelId);
            this.onMessageClosed = onMessageClosed;
        }
    }
}
