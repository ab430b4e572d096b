/*
 * Drives the repeat-level popup after a failed level. It recommends boosters based on why the
 * level failed and handles booster taps. Tapping a booster that is not owned swaps the repeat
 * popup for a pack purchase dialog, which reopens the repeat popup with this same controller when
 * it closes. Tapping an owned booster changes its active state in GameState.
 */
using Core;
using Core.UI;
using Game;
using Game.Boosters;
using Game.Data.Levels;
using Game.Profiles;
using System;
using UI.Kitchen.BoostersDialogs;

namespace UI.Kitchen
{
    public class RepeatLevelController : LevelPopupController
    {
        LevelFailCause failCause;
        Action onReject;

        public RepeatLevelController(LevelFailCause failCause, Action onReject)
        {
            this.failCause = failCause;
            this.onReject = onReject;
        }

        public override void BoosterSelected(Booster b)
        {
            // With none owned, the buy dialog is queued first and the repeat popup closed. The
            // null level data means the purchase is not recorded on a level.
            if (Profile.main.GetTotalBoostersOf(b) == 0)
            {
                IBoosterDialogBehaviour controller = new BuyStarterBoosterController(b, null, ReopenRepeatLevelPopup);
                PopupController.main.AddToQueue<BoosterPopup>("booster").UpdateUI(controller);
                PopupController.main.Close("repeatLevel");
            }
            else
            {
                Singleton<GameState>.main.BoosterActiveStatus.ChangeState(b);
            }
        }

        /// <summary>
        /// Passed to the buy controller as its close callback, so the repeat popup returns whether
        /// or not the purchase succeeded.
        /// </summary>
        protected void ReopenRepeatLevelPopup()
        {
            PopupController.main.AddToQueue<RepeatLevelPopup>("repeatLevel").UpdateUI(this);
        }

        /// <summary>
        /// A goal failure defers to the goal type. Spoiled or removed products suggest NeatCooking,
        /// and a disappointed visitor suggests JazzBand. Any other cause recommends nothing.
        /// </summary>
        public override bool IsBoosterRecommended(Booster b)
        {
            switch (failCause)
            {
                case LevelFailCause.GoalFailed: return IsBoosterRecommendedByGoalType(b);
                case LevelFailCause.SpoiledProduct:
                case LevelFailCause.RemovedProduct: return b == Booster.NeatCooking;
                case LevelFailCause.DissapointedVisitor: return b == Booster.JazzBand;
                default: return false;
            }
        }

        bool IsBoosterRecommendedByGoalType(Booster b)
        {
            // goalType comes from the base controller. Money goals suggest MasterChef, product and
            // like goals suggest JazzBand.
            switch (goalType)
            {
                case LevelGoalType.Money:
                    return b == Booster.MasterChef;
                case LevelGoalType.Products:
                case LevelGoalType.Likes:
                    return b == Booster.JazzBand;
                default: return false;
            }
        }

        public override void OnReject()
        {
            // The base rejection runs before the optional onReject callback.
            base.OnReject();
            if (onReject != null) onReject();
        }
    }
}
