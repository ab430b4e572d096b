/*
 * Buys a whole pack of a booster from the level-start screens, priced in gems converted by
 * IAPManager from the pack price. Success and failure both close the booster popup and then invoke
 * the optional onCloseAction, which RepeatLevelController uses to reopen its popup.
 */
using Core;
using Core.Analytics.Metrica.Data;
using Core.UI;
using Game.Boosters;
using System;
using UI.Kitchen.BoostersDialogs;

namespace UI.Kitchen.BoostersDialogs
{
    public class BuyStarterBoosterController : BuyBoosterController
    {
        Action onCloseAction;

        public BuyStarterBoosterController(Booster boosterType, MetricaLevelData metricaLevelData, Action onCloseAction) : base(boosterType, metricaLevelData)
        {
            this.onCloseAction = onCloseAction;
        }

        public override string headerLocalizedId
        {
            get { return "BUY_BOOSTERS"; }
        }

        public override string boosterLocalizedNameId
        {
            get { return boosterParameters.storeLocalizedName; }
        }

        public override void OnSuccessPurchase()
        {
            Close();
        }

        public override void OnFailedPurchase()
        {
            Close();
        }

        void Close()
        {
            PopupController.main.Close("booster");
            // The callback is optional; null skips it.
            if (onCloseAction != null) onCloseAction();
        }

        protected override int ammount
        {
            get { return boosterData.PackAmount; }
        }

        protected override int price
        {
            get { return Singleton<IAPManager>.main.GetPriceInGems(boosterData.PackPrice); }
        }
    }
}
