/*
 * Chooses the x position where a new visitor enters. A coin flip picks the preferred side, the
 * other side is tried when that one is blocked, and null means both are blocked. A side counts as
 * blocked when any visitor in the kitchen reaches past the inner edge of that side's entry slot,
 * which is half a visitor width in from the side position.
 */
using UnityEngine;

namespace Game.Kitchen.Visitors.Spawning
{
    public class RandomEnterPositionSelector : IEnterPositionSelector
    {
        private readonly float leftSidePosition;
        private readonly float rightSidePosition;
        private readonly float visitorWidth;
        private readonly ISpawnedVisitorsSet visitorsSet;

        public RandomEnterPositionSelector(
            float leftSidePosition,
            float rightSidePosition,
            float visitorWidth,
            ISpawnedVisitorsSet visitorsSet
            )
        {
            this.leftSidePosition = leftSidePosition;
            this.rightSidePosition = rightSidePosition;
            this.visitorsSet = visitorsSet;
            this.visitorWidth = visitorWidth;
        }

        public float? GetEnterPosition()
        {
            // Unity's float Random.Range includes both ends, so each side is preferred about half
            // the time.
            if (Random.Range(0f, 1f) > 0.5f)
                return EnterRight();
                return EnterLeft();
        }

        private float? EnterLeft()
        {
            if (LeftEnterFree())
                return leftSidePosition;
            if (RightEnterFree())
                return rightSidePosition;

            return null;
        }

        private float? EnterRight()
        {
            if (RightEnterFree())
                return rightSidePosition;
            if (LeftEnterFree())
                return leftSidePosition;

            return null;
        }

        private bool LeftEnterFree()
        {
            // For example, a left side at -10 and width 3.83 give an edge of -8.085. Any visitor
            // whose left edge is below that blocks the left entrance.
            float entranceLeftEdge = leftSidePosition + 0.5f * visitorWidth;
            for (int i = 0; i < visitorsSet.totalVisitors; i++)
            {
                if (visitorsSet.GetVisitorLeftEdge(i) - entranceLeftEdge < 0f)
                    return false;
            }

            return true;
        }

        private bool RightEnterFree()
        {
            // Mirrors the left check: any visitor whose right edge is greater than the side
            // position minus half a width blocks the right entrance.
            float entranceRightEdge = rightSidePosition - 0.5f * visitorWidth;
            for (int i = 0; i < visitorsSet.totalVisitors; i++)
            {
                if (entranceRightEdge - visitorsSet.GetVisitorRightEdge(i) < 0f)
                    return false;
            }

            return true;
        }
    }
}
