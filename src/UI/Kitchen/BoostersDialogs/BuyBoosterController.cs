/*
 * The shared buy flow for booster dialogs. Subclasses supply the header, the name, the pack amount
 * and the gem price. Apply spends gems when the balance covers the price. Otherwise the booster
 * popup is closed and a fast gem-buy popup opens. A gem change while that popup is open reopens
 * the booster popup with this same controller, while closing it without buying ends as
 * OnFailedPurchase. Subclasses decide what success and failure do next.
 */
using System;
using System.Text;
using Core;
using Core.Analytics.Metrica;
using Core.Analytics.Metrica.Data;
using Core.Data;
using Core.UI;
using Game.Boosters;
using Game.Levels;
using Game.Profiles;
using Scripts.Game;
using UI.City.Store;
using UnityEngine;

namespace UI.Kitchen.BoostersDialogs
{
    public abstract class BuyBoosterController : MessengeHandler, IBoosterDialogBehaviour
    {
        /// <summary>
        /// May be null. BuyBooster checks it, but subclasses may rely on it being set.
        /// </summary>
        protected MetricaLevelData metricaLevelData;
        protected BoosterParameters boosterParameters;
        protected DBoostersInfo boosterData;

        public abstract string headerLocalizedId { get; }
        public abstract string boosterLocalizedNameId { get; }
        protected abstract int ammount { get; }
        protected abstract int price { get; }

        public BuyBoosterController(Booster boosterType, MetricaLevelData metricaLevelData)
        {
            this.metricaLevelData = metricaLevelData;
            // Both the data record and the parameters record are looked up by the booster enum's
            // name.
            boosterData = DataManager.Data.ById<DBoostersInfo>(boosterType.ToString());
            boosterParameters = DataManager.Data.ById<BoosterParameters>(boosterType.ToString());
        }

        public string questionMessageLocalizedId
        {
            get { return "KITCHEN_BUY_BOOSTER"; }
        }

        public Sprite boosterIcon
        {
            get { return boosterParameters.icon; }
        }

        public bool isBalanceShown
        {
            get { return true; }
        }

        protected Booster boosterId
        {
            get { return boosterData.Type; }
        }

        public void Apply()
        {
            // An equal balance is enough: a price of 30 with 30 gems buys and leaves 0.
            if (price <= UserResources.main.totalGems)
            {
                BuyBooster();
            }
            else
            { 
                OnCantBuyBooster();
            }
        }

        void BuyBooster()
        {
            // Gems are deducted before the booster is added, and both steps are reported to
            // analytics.
            UserResources.main.ChangeCurrencyAmount(Currency.Gem, -price, true);
            MetricaAnalyticsManager.main.SendSpendGemsEvent(price, AnalyticsBoostersStrings.GetString(boosterId));
            Profile.main.AddBooster(boosterId, ammount);

            MetricaAnalyticsManager.main.SendBoosterGetEvent(boosterId, ammount, BoosterGet.buy);

            if (metricaLevelData != null)
            {
                metricaLevelData.boostersData.SetBoosterBoughtOnLevel(boosterId, ammount);
            }

            OnSuccessPurchase();
        }

        void OnCantBuyBooster()
        {
            PopupController.main.Close("booster");

            // Listens for any gem change, such as a purchase in the fast gem popup, to return to
            // this dialog.
            ListenTo("USER_GEMS_AMOUNT_CHANGED", OnBuyFastGemHandler, false);
            PopupController.main.AddToQueue<FastGemBuyPopUp>().onClosed += OnClosedFastGemHandler;
        }

        void OnBuyFastGemHandler()
        {
            // Unhooks the close handler first, so closing the fast gem popup here is not treated
            // as a failed purchase.
            PopupController.main.GetPopUpWindow<FastGemBuyPopUp>().onClosed -= OnClosedFastGemHandler;
            PopupController.main.Close("fastgemBuy");

            if (PopupController.main.OpenOutOfQueue<BoosterPopup>("booster") != null)
                PopupController.main.OpenOutOfQueue<BoosterPopup>("booster").UpdateUI(this);
        }

        void OnClosedFastGemHandler()
        {
            // The handler removes itself before reporting failure, so it runs once per opened fast
            // gem popup.
            PopupController.main.GetPopUpWindow<FastGemBuyPopUp>().onClosed -= OnClosedFastGemHandler;
            OnFailedPurchase();
        }

        public void VisualizeBoosterItem(IBoosterItem view)
        {
            // A buy dialog never shows an owned count on the booster row.
            view.HideAmount();
        }

        public void VisualizeApplyButton(IBoosterPopupButtonVisualizer visualizer)
        {
            visualizer.SetPrice(price.ToString());
        }

        public abstract void OnSuccessPurchase();
        public abstract void OnFailedPurchase();
    }
}
