/*
 * Sends visitors through a fixed sequence of entrances. The index is the total visitor count
 * modulo the sequence length; Left maps to the left position, and any other value maps to the
 * right. For example, with [Left, Right, Right] and 4 visitors, 4 % 3 = 1 gives the right side. A
 * null or empty sequence returns null.
 */
using System;

namespace Game.Kitchen.Visitors.Spawning
{
    public class FixedEnterPositionSelector : IEnterPositionSelector
    {
        KitchenEntrance[] entrancesOrder;

        float leftSidePosition;
        float rightSidePosition;

        IKitchenVisitorsCounter visitorsCounter;

        public FixedEnterPositionSelector(KitchenEntrance[] entrancesOrder, float leftSidePosition, float rightSidePosition, IKitchenVisitorsCounter visitorsCounter)
        {
            if(entrancesOrder != null)
            {
                // Copying the array keeps the order fixed even if the caller later edits its own
                // array.
                this.entrancesOrder = new KitchenEntrance[entrancesOrder.Length];
                entrancesOrder.CopyTo(this.entrancesOrder, 0);
            }
            
            this.leftSidePosition = leftSidePosition;
            this.rightSidePosition = rightSidePosition;

            this.visitorsCounter = visitorsCounter;
        }

        public float? GetEnterPosition()
        {
            if(entrancesOrder == null || entrancesOrder.Length == 0)
            {
                return null;
            }

            int index = visitorsCounter.kitchenVisitorsTotal % entrancesOrder.Length;

            return SelectPosition(index);
        }

        private float? SelectPosition(int entranceIndex)
        {
            return entrancesOrder[entranceIndex] == KitchenEntrance.Left ? leftSidePosition : rightSidePosition;
        }
    }
}
