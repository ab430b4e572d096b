/*
 * Level failure condition fired by the PRODUCT_REMOVED event; it supplies the popup header key,
 * analytics text, fail cause and appearance event to the shared LevelCondition logic.
 */
using Core.UI;
using UI.Kitchen;

namespace Game.Levels
{
    public class RemovedLevelCondition : LevelCondition
    {
        public override string conditionEvent => "PRODUCT_REMOVED";
        public override string boosterHeaderId => "REMOVED_BOOSTER_HEADER";

        public override string AnalyticsFailString => "Product was sent to the trash bin.";
        public override LevelFailCause failCause => LevelFailCause.RemovedProduct;

        protected override string appearanceEvent => "REMOVED_CONDITION";
    }
}
