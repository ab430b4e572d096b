/*
 * Popup for buying the next level of a kitchen upgrade. UpdateUI takes an
 * AvailableUpgradeBehaviour and fills in the old and new parameter panels, the translated title
 * and the gold and gem prices. OnBuy buys the upgrade when the purchaser allows it and refreshes
 * the quest book's upgrades tab. Otherwise it starts a gem purchase when online and then queues
 * this popup again, or it shows a no-internet message when offline.
 */
using Core;
using Core.Data;
using Core.UI;
using Game.Kitchen.Upgrades;
using Game.Kitchen.Upgrades.Behaviour;
using TMPro;
using UI.City.QuestBook;
using UI.City.Store;
using UnityEngine;

namespace UI.City.Upgrades
{
    public class BuyUpgradePopup : global::Core.UI.Popup
    {
        [HeaderAttribute("BuyUpgradePopup Settings")]
        [SerializeField] private UpgradeParametersField oldUpgrade;
        /// <summary>
        /// Shows the parameters after the purchase.
        /// </summary>
        [SerializeField] private UpgradeParametersField newUpgrade;
        [SerializeField]  private TextMeshProUGUI titleText;
        /// <summary>
        /// Shown only when the price includes gems.
        /// </summary>
        [SerializeField] private GameObject messageText;
        /// <summary>
        /// Shown only when both gems and gold are needed.
        /// </summary>
        [SerializeField] private GameObject plusSignText;
        [SerializeField] private PriceView goldPriceView;
        [SerializeField] private PriceView gemPriceView;

        /// <summary>
        /// Upgrade currently shown; it is set by UpdateUI and must be set before OnBuy runs.
        /// </summary>
        private AvailableUpgradeBehaviour upgrade;

        protected override void InitUI()
        {
            // The overlay is switched on at each opening because OnBuy turns it off before handing
            // over to the gem purchase.
            onStartOpened += () => overlay = true;
            onStartOpened += () => Notify("BUY_UPGRADE_IS_OPENNING");
            onFullyOpened += () => Notify("BUY_UPGRADE_OPENED");
        }

        public void UpdateUI(AvailableUpgradeBehaviour upgrade)
        {
            // Resets priority to 0 for each new upgrade shown.
            priority = 0;
            this.upgrade = upgrade;
            UpdateGradeViewInfo();
            // The title key is built as "UI/" plus the upgrade's name id.
            titleText.text = I2.Loc.LocalizationManager.GetTranslation($"UI/{upgrade.UpgradeNameId}");
            UpdatePrices();
        }

        private void UpdatePrices()
        {
            var price = upgrade.Purchaser.Price;
            
            // Example: 0 gems and 500 gold hides the message and the plus sign and shows only the
            // gold price.
            messageText.gameObject.SetActive(price.Gems > 0);
            plusSignText.gameObject.SetActive(price.Gems > 0 && price.Gold > 0);
            gemPriceView.SetPrice(price.Gems);
            goldPriceView.SetPrice(price.Gold);
        }

        private void UpdateGradeViewInfo()
        {
            oldUpgrade.UpdateUI(upgrade.GetOldUpgradeParameters());
            newUpgrade.UpdateUI(upgrade.GetNewUpgradeParameters());
        }


        public void OnBuy()
        {
            if (upgrade.Purchaser.CanBought)
            {
                upgrade.Buy();
                // The quest book's upgrades tab is refreshed so it reflects the purchase before
                // this popup closes.
                PopupController.main.GetPopUpWindow<QuestBookPopup>().UpdateUI(QuestBookTabType.Upgrades);
                Close();
                Notify("ON_BUY_UPGRADE");
            }
            else
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    // Disables the overlay, then queues the gem purchase followed by this popup,
                    // and closes the quest book.
                    overlay = false;
                    Close();
                    PopupController.main.AddToQueue<FastGemBuyPopUp>();
                    PopupController.main.AddToQueue<BuyUpgradePopup>();
                    PopupController.main.Close<QuestBookPopup>();
                }
                else
                {
                    // Offline, a message is queued and this popup stays open.
                    PopupController.main.AddToQueue<MessagePopup>().UpdateUI("NO_INTERNET", "", "OK", null);
                }
            }
        }


        #region Inner Types

        /// <summary>
        /// Price label and icon pair that is hidden when its amount is zero or less.
        /// </summary>
        [System.Serializable]
        private struct PriceView
        {
            [SerializeField] private TextMeshProUGUI priceText;
            [SerializeField] private UnityEngine.UI.Image icon;

            public void SetPrice(int price)
            {
                var activePrice = price > 0;
                
                icon.gameObject.SetActive(activePrice);
                priceText.gameObject.SetActive(activePrice);

                // The text is set even when hidden.
                priceText.text = price.ToString();
            }
        }

        #endregion
    }
}
