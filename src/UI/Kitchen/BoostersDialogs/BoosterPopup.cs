/*
 * The booster buy/use dialog view, driven entirely by an IBoosterDialogBehaviour passed to
 * UpdateUI. It fills its header, item, gem balance and question text from the behaviour, clears
 * both apply-button variants, and then lets the behaviour enable the price or the "use" label
 * through IBoosterPopupButtonVisualizer. The Apply button, the Close button and the escape key are
 * forwarded back to the same behaviour, so UpdateUI must run before any of them.
 */
using Core.UI;
using DG.Tweening;
using Game.Profiles;
using I2.Loc;
using System;
using TMPro;
using UI.Kitchen;
using UnityEngine;

namespace UI.Kitchen.BoostersDialogs
{
    public class BoosterPopup : Popup, IBoosterPopupButtonVisualizer
    {
        [Header("BoosterPopup Settings")]
        [SerializeField]
        BoosterItem boosterItem;
        [SerializeField, Tooltip("Used to show dialog header name.")]
        TextMeshProUGUI header;
        [SerializeField]
        GameObject balanceGameObject;
        [SerializeField, Tooltip("Used to show the user coins amount.")]
        TextMeshProUGUI balanceText;
        [SerializeField]
        TextMeshProUGUI questionMessage;
        [SerializeField]
        GameObject useButtonText;
        [SerializeField]
        GameObject priceField;
        [SerializeField]
        TextMeshProUGUI priceText;

        /// <summary>
        /// Set by UpdateUI. The buttons and escape dereference it, so they need a prior UpdateUI
        /// call.
        /// </summary>
        IBoosterDialogBehaviour behavior;

        public void UpdateUI(IBoosterDialogBehaviour behavior)
        {
            this.behavior = behavior;
            boosterItem.Initialize(behavior);
            balanceGameObject.SetActive(behavior.isBalanceShown);
            // The balance shows gems, the currency the buy controllers pay with.
            balanceText.text = UserResources.main.totalGems.ToString();
            header.text = LocalizationManager.GetTranslation($"UI/{behavior.headerLocalizedId}");
            questionMessage.text = GetQuestionMessage(behavior);
            // Both button variants are hidden first, so only what the behaviour turns on below is
            // shown, even when the popup is reused.
            ResetApplyButton();
            behavior.VisualizeApplyButton(this);
        }

        private string GetQuestionMessage(IBoosterDialogBehaviour behaviour)
        {
            string translationTemplate = LocalizationManager.GetTranslation($"UI/{behaviour.questionMessageLocalizedId}");
            string translatedBoosterName = LocalizationManager.GetTranslation($"UI/{behaviour.boosterLocalizedNameId}");
            // The translated booster name fills placeholder {0} of the translated question
            // template.
            return String.Format(translationTemplate, translatedBoosterName);
        }

        void ResetApplyButton()
        {
            priceField.SetActive(false);
            useButtonText.SetActive(false);
        }

        public void SetPrice(string priceString)
        {
            priceField.SetActive(true);
            priceText.text = priceString;
        }

        public void ShowUseBoosterText()
        {
            useButtonText.SetActive(true);
        }

        public void OnApply()
        {
            behavior.Apply();
        }

        public void OnClose()
        {
            // Closing counts as a failed purchase, so the behaviour decides what closing means,
            // for example interrupting the game.
            behavior.OnFailedPurchase();
        }

        public override void OnEscapeButton()
        {
            OnClose();
        }
    }
}
