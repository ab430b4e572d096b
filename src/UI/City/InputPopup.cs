/*
 * Popup that asks the player to type a pet or player name and hands the result to a callback when
 * it closes. InitUI wires the field and close handlers once, and UpdateUI is called for each use
 * to set the header, default text, callback and analytics type. The OK button is enabled only
 * while the text reaches minLength. Each open, OK click, Enter click and app pause is reported to
 * the input-field analytics sender, tagged with the current InputName.
 */
using System;
using Core;
using Core.Analytics.Metrica;
using Core.UI;
using Game.Boosters;
using Game.Dialogs;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace UI.City
{
    public class InputPopup : Popup
    {
        [HeaderAttribute("InputPopup Settings")]
        [SerializeField]
        private TMP_InputField input;
        [SerializeField]
        private TextMeshProUGUI header;
        [Tooltip("Used to change the accept button label.")]
        [SerializeField]
        private TextMeshProUGUI acceptLabel;
        [SerializeField] private Button okBtn; 
        /// <summary>
        /// Smallest text length that enables the OK button; with the default of 3, "Bo" keeps it
        /// disabled and "Bob" enables it.
        /// </summary>
        [SerializeField] private int minLength = 3; 
        
         /// <summary>
         /// Set by UpdateUI and invoked with the final text when the popup closes.
         /// </summary>
         private Action<string> onInputClosed;
        

        /// <summary>
        /// Analytics tag for the current use; also picks the header text.
        /// </summary>
        private InputName typeName;

        private InputFieldAnalyticsSender analyticsSender
        {
            get { return MetricaAnalyticsManager.main.inputFieldAnalyticsSender; }
        }

        private void OnApplicationPause(bool pause)
        {
            
            // Only going into pause is reported, as the player leaving the input.
            if(pause) analyticsSender.SendInputEvent(typeName, InputEvent.Out);
        }

        protected override void InitUI()
        {
            acceptLabel.text = LocalizationManager.GetTranslation("UI/OK");
            input.onValueChanged.AddListener(ChangeValueHandler);
            // On the first select the default name is cleared so the player starts from an empty
            // field.
            input.onSelect.AddListener(RemoveDefaultName);
            onStartOpened += () => Notify("INPUT_WIDGET_OPENED");
            onClosed += CallOnClosedAction;
        }

        private void ChangeValueHandler(string newVal)
        {
            okBtn.interactable = newVal.Length >= minLength;
        }

        private void RemoveDefaultName(string arg0)
        {
            // Removing every onSelect listener means only the first focus clears the text. Later
            // selections keep what was typed.
            input.onSelect.RemoveAllListeners();
            input.text = null;
        }

        private void CallOnClosedAction()
        {
            // Receives whatever text is in the field at close time, whether the popup closed
            // through OK or some other way.
            onInputClosed?.Invoke(input.text);
        }
        
        
        public void UpdateUI(Action<string> onInputClosed, InputName type, string defaultName, bool enableBtn = true)
        {
            typeName = type;
            // Assigning the text can raise onValueChanged, which sets the button from the text
            // length. That is why enableBtn is applied after this line and takes precedence.
            input.text = defaultName;
            okBtn.interactable = enableBtn;
            header.text = GetHeader(type);
            analyticsSender.SendInputEvent(typeName, InputEvent.Open);
            this.onInputClosed = onInputClosed;
        }

        private string GetHeader(InputName type)
        {
            switch (type)
            {
                case InputName.None:
                    return null;
                case InputName.Pet:
                    return LocalizationManager.GetTranslation("UI/ENTER_PET_NAME");
                case InputName.Player:
                    return LocalizationManager.GetTranslation("UI/ENTER_PLAYER_NAME");
                default:
                    // Any InputName value besides None, Pet and Player throws, so a new enum value
                    // needs a case here.
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        public void OnEnterClick()
        {
            analyticsSender.SendInputEvent(typeName, InputEvent.EnterClick);
        }

        public void OnOkButtonClick()
        {
            analyticsSender.SendInputEvent(typeName, InputEvent.OKButton);
            // Closing raises onClosed, which passes the typed text to the stored callback.
            Close();
        }
    }
}
