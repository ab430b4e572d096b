/*
 * Buys one booster at its single price during a level, then chains straight into a use dialog for
 * the same booster. Success records the purchase on the level's continue data and queues a new
 * booster popup driven by UseBoosterController with the same header, successor and onUsed
 * callback. Failure closes the dialog and interrupts the game through the successor.
 */
using Core.Analytics.Metrica.Data;
using Core.UI;
using Game.Boosters;
using Game.Levels;
using System;

namespace UI.Kitchen.BoostersDialogs
{
    public class BuyContinueBoosterController : BuyBoosterController
    {
        IGameSuccessor succesor;
        Action onUsed;
        string headerId;

        /// <summary>
        /// metricaLevelData must not be null here, because OnSuccessPurchase writes to it without a
        /// check.
        /// </summary>
        public BuyContinueBoosterController(Booster boosterType, string headerId, MetricaLevelData metricaLevelData, IGameSuccessor succesor, Action onUsed) : base(boosterType, metricaLevelData)
        {
            this.succesor = succesor;
            this.headerId = headerId;
            this.onUsed = onUsed;
        }

        public override string headerLocalizedId
        {
            get { return headerId; }
        }

        public override string boosterLocalizedNameId
        {
            get { return boosterParameters.kitchenLocalizedName; }
        }

        protected override int ammount
        {
            get { return 1; }
        }

        protected override int price
        {
            get { return boosterData.SinglePrice; }
        }

        public override void OnSuccessPurchase()
        {
            metricaLevelData.continueBoosterData.SetBoosterBought(ammount);
            // The bought booster is not applied yet; the player confirms use in the follow-up
            // dialog.
            PopupController.main.AddToQueue<BoosterPopup>("booster").UpdateUI(GetUseBoosterBehaviour());
        }

        IBoosterDialogBehaviour GetUseBoosterBehaviour()
        {
            return new UseBoosterController(boosterId, headerLocalizedId, succesor, onUsed);
        }

        public override void OnFailedPurchase()
        {
            PopupController.main.Close("booster");
            succesor.InterruptGame();
        }
    }
}
