/*
 * Level counter that counts down arriving visitors. Start sets the budget to counterParameter, or
 * to additionalValue when continuing, and subscribes to the visitor wait and leave messages. Each
 * arrival lowers the budget, reports the new value and adds one to the visitors in the kitchen.
 * The end callback fires on a leave once the budget is spent and no visitors remain. Stop removes
 * both subscriptions.
 */
using System;
using Core;
using Game.Boosters;
using Game.Data.Levels;
using Game.Kitchen;
using Game.Kitchen.Visitors;
using Game.Profiles;

namespace Game.Levels
{
    public class VisitorsLevelCounter : LevelCounter
    {
        private Action<int> OnTickCallback;
        private Action OnEndCallback;
        private int currentParameter;
        private int visitorsOnKitchen;

        public override Booster continueBoosterType => Booster.MoreVisitors;

        public override string boosterHeaderId => "VISITORS_ARE_OVER";
        public override string boosterDescription => string.Format("+{0} visitors", additionalValue);

        /// <summary>
        /// The continue offer is available only while the profile holds at least one MoreVisitors
        /// booster.
        /// </summary>
        public override bool hasContinueBooster => Profile.main.GetTotalBoostersOf(Booster.MoreVisitors) > 0;

        public override string failString => "All visitors are gone.";

        public override void Start(LevelController levelController, Action<int> OnTickCallback, Action OnEndCallback, bool additional)
        {
            // A continue uses additionalValue alone as the new budget; it is not added to any
            // remaining count.
            currentParameter = additional ? additionalValue : counterParameter;
            this.OnTickCallback = OnTickCallback;
            this.OnEndCallback = OnEndCallback;
            ListenTo("VISITOR_LEAVED", OnVisitorLeave, false);
            ListenTo("VISITOR_WAITS", OnVisitorArrived, false);
        }

        public override void Stop(LevelController levelController)
        {
            Ignore("VISITOR_LEAVED", OnVisitorLeave, false);
            Ignore("VISITOR_WAITS", OnVisitorArrived, false);
        }

        private void OnVisitorArrived()
        {
            currentParameter--;
            OnTickCallback.Invoke(currentParameter);
            visitorsOnKitchen++;
        }

        private void OnVisitorLeave()
        {
            visitorsOnKitchen--;

            // Checked only when a visitor leaves, so the level ends with the last leaver once the
            // budget reaches 0. Example: budget 2, two visitors arrive (budget 0, two in the
            // kitchen), and the end fires when the second one leaves.
            if (visitorsOnKitchen <= 0 && currentParameter <= 0)
            {
                OnEndCallback.Invoke();
            }
        }
    }
}
