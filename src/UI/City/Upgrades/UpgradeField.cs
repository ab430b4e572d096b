/*
 * Slot view for one upgrade on an upgrades page. UpdateUI clears the slot, then lets the upgrade
 * behaviour choose what to show by calling back the Set methods. It also routes the slot's button
 * click to that behaviour. The same field can be reused for another upgrade without keeping the
 * old indicators or click handlers.
 */
using Game.Kitchen.Upgrades;
using Game.Kitchen.Upgrades.Behaviour;
using TMPro;
using UnityEngine;

namespace UI.City.Upgrades
{
    public class UpgradeField : MonoBehaviour, IUpgradeField
    {
        /// <summary>
        /// Id of the upgrade last shown, set by UpdateUI.
        /// </summary>
        public string upgradeId { get; private set; }
        
        //------------visualize---------------//
        [SerializeField] private UnityEngine.UI.Image icon; 
        [SerializeField] private IconTextField availablePrice; 
        [SerializeField] private IconTextField lockPrice;
        [SerializeField] private GameObject recommendedField;
        [SerializeField] private GameObject maxUpgradeField;

        [SerializeField] private UnityEngine.UI.Button button;
        //------------------------------------//
        
        public void UpdateUI(IUpgradeBehaviour upgrade)
        {
            upgradeId = upgrade.id;
            icon.sprite = upgrade.icon;
            icon.SetNativeSize();
 
            // This reset must come before VisualizeField and AddListener, or it would hide the
            // indicators the behaviour turns on and remove the new click handler.
            ResetField();
            // The behaviour calls back into this field's Set methods to turn on the parts that
            // apply.
            upgrade.VisualizeField(this);
            button.onClick.AddListener(() => upgrade.OnFieldClick());
        }

        private void ResetField()
        {
            availablePrice.SetActive(false);
            lockPrice.SetActive(false);
            recommendedField.SetActive(false);
            maxUpgradeField.SetActive(false);
            // Clearing listeners stops clicks from reaching an upgrade shown earlier in this slot.
            button.onClick.RemoveAllListeners();
        }

        public void SetLockedPrice()
        {
            lockPrice.SetActive(true);
        }

        /// <summary>
        /// Turns on the available-price label and sets its text to the given string.
        /// </summary>
        public void SetAvailablePrice(string priceString)
        {
            availablePrice.SetActive(true);
            availablePrice.SetText(priceString);
        }

        public void SetRecommendedField()
        {
            recommendedField.SetActive(true);
        }

        public void SetMaxUpgradeField()
        {
            maxUpgradeField.SetActive(true);
        }
    }
}
