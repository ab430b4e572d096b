/*
 * Confirms the use of one owned booster during a level. It shows the owned count as "x" plus the
 * total and a "use" label instead of a price, and it hides the gem balance. Apply closes the
 * popup, takes one booster from the profile and then calls onUsed. Closing instead interrupts the
 * game through the successor, the same outcome as a failed purchase in
 * BuyContinueBoosterController.
 */
using Core;
using Core.Analytics.Metrica;
using Core.Data;
using Core.UI;
using Game;
using Game.Boosters;
using Game.Levels;
using Game.Profiles;
using Scripts.Game;
using System;

namespace UI.Kitchen.BoostersDialogs
{
    public class UseBoosterController : IBoosterDialogBehaviour
    {
        IGameSuccessor successor;
        BoosterParameters boosterParameters;
        Action onUsed;

        /// <summary>
        /// Only the parameters record is loaded. Use needs no price data, unlike the buy
        /// controllers.
        /// </summary>
        public UseBoosterController(Booster boosterType, string headerLocalizedId, IGameSuccessor successor, Action onUsed)
        {
            this.successor = successor;
            this.headerLocalizedId = headerLocalizedId;
            this.onUsed = onUsed;
            boosterParameters = DataManager.Data.ById<BoosterParameters>(boosterType.ToString());
        }

        public string headerLocalizedId
        {
            get; private set;
        }

        public string boosterLocalizedNameId
        {
            get { return boosterParameters.kitchenLocalizedName; }
        }

        public UnityEngine.Sprite boosterIcon
        {
            get { return boosterParameters.icon; }
        }

        public bool isBalanceShown
        {
            get { return false; }
        }

        public string questionMessageLocalizedId
        {
            get { return "KITCHEN_USE_BOOSTER"; }
        }

        protected Booster boosterId
        {
            get { return boosterParameters.type; }
        }

        protected int boosterTotal
        {
            get { return Profile.main.GetTotalBoostersOf(boosterId); }
        }

        public void Apply()
        {
            PopupController.main.Close("booster");
            // One booster is removed before onUsed runs, so the callback sees the reduced total.
            Profile.main.AddBooster(boosterId, -1);
            if (onUsed != null) onUsed();
        }

        public void OnFailedPurchase()
        {
            PopupController.main.Close("booster");
            successor.InterruptGame();
        }

        public void VisualizeBoosterItem(IBoosterItem view)
        {
            // For example, with 2 owned the row reads "x2".
            view.SetAmount("x" + boosterTotal);
        }

        public void VisualizeApplyButton(IBoosterPopupButtonVisualizer visualizer)
        {
            visualizer.ShowUseBoosterText();
        }
    }
}
