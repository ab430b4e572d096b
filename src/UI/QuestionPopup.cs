/*
 * Two-button question popup that reports which button closed it. UpdateUI sets translated texts
 * and stores an Action<bool> callback. The accept and reject handlers record the answer and then
 * close. The close event, hooked once in InitUI, passes the recorded answer to the callback.
 */
using System;
using Core.UI;
using TMPro;
using UnityEngine;

namespace UI
{
    public class QuestionPopup : Popup
    {
        [Tooltip("Used to show the dialog question message.")]
        [SerializeField] private TextMeshProUGUI message;
        [Tooltip("Used to change the accept button label.")]
        [SerializeField] private TextMeshProUGUI acceptLabel;
        [Tooltip("Used to change the reject button label.")]
        [SerializeField] private TextMeshProUGUI rejectLabel;
        [SerializeField] private TextMeshProUGUI tittleLabel;

        private Action<bool> onQuestionClosed;

        /// <summary>
        /// UpdateUI does not reset this value. A close that goes through neither button handler
        /// passes whatever was last stored, which is false at first.
        /// </summary>
        private bool questionAnswer;

        protected override void InitUI()
        {
            onClosed += CallOnClosedAction;
        }

        private void CallOnClosedAction()
        {
            // Runs on every close of the popup. A null callback is skipped.
            onQuestionClosed?.Invoke(questionAnswer);
        }

        /// <summary>
        /// Hides the title's parent object, so no title appears for this overload.
        /// </summary>
        public void UpdateUI(string messageId, string acceptLabelId, string rejectLabelId, Action<bool> onQuestionClosed)
        {
            tittleLabel.transform.parent.gameObject.SetActive(false);
            
            this.message.text = I2.Loc.LocalizationManager.GetTranslation("UI/" + messageId);
            this.acceptLabel.text = I2.Loc.LocalizationManager.GetTranslation("UI/" + acceptLabelId);
            this.rejectLabel.text = I2.Loc.LocalizationManager.GetTranslation("UI/" + rejectLabelId);
            this.onQuestionClosed = onQuestionClosed;
        }
        
        /// <summary>
        /// Sets the title text as well. This overload leaves the title container's active state
        /// unchanged.
        /// </summary>
        public void UpdateUI(string messageId, string acceptLabelId, string rejectLabelId, string titleID, Action<bool> onQuestionClosed)
        {
            this.message.text = I2.Loc.LocalizationManager.GetTranslation("UI/" + messageId);
            this.acceptLabel.text = I2.Loc.LocalizationManager.GetTranslation("UI/" + acceptLabelId);
            this.rejectLabel.text = I2.Loc.LocalizationManager.GetTranslation("UI/" + rejectLabelId);
            this.tittleLabel.text = I2.Loc.LocalizationManager.GetTranslation("UI/" + titleID);
            this.onQuestionClosed = onQuestionClosed;
        }

        /// <summary>
        /// The answer is stored before Close so the close callback receives true.
        /// </summary>
        public void OnAcceptButtonClicked()
        {
            questionAnswer = true;
            Close();
        }
        
        public void OnRejectButtonClicked()
        {
            // The answer is stored before Close so the close callback receives false.
            questionAnswer = false;
            Close();
        }
    }
}
