/*
 * Builds the selector that decides the x position where a visitor enters. It first checks that the
 * visitors set and counter exist. It then places the entry points 12 units outside the first left
 * and first right spawn points. With no entrance order it returns a random selector; otherwise it
 * returns one that follows the given order.
 */
using System;
using System.Collections.Generic;

namespace Game.Kitchen.Visitors.Spawning
{
    public class EnterPositionSelectorBuilder
    {
        ISpawnedVisitorsSet visitorsSet;
        IKitchenVisitorsCounter visitorsCounter;
        ISpawnPointsSet pointsSet;
        KitchenEntrance[] entrances;

        /// <summary>
        /// Used as an offset from the outermost spawn point: a left point at x = -3 gives an entry
        /// at -15, and a right point at 3 gives 15.
        /// </summary>
        const float SPAWN_DISTANCE = 12f;

        float visitorWidth;

        public EnterPositionSelectorBuilder(ISpawnedVisitorsSet visitorsSet, IKitchenVisitorsCounter visitorsCounter, ISpawnPointsSet pointsSet, List<KitchenEntrance> entrances, float visitorWidth)
        {
            this.visitorsSet = visitorsSet;
            this.visitorsCounter = visitorsCounter;
            this.pointsSet = pointsSet;
            // The list is copied into an array, so later changes to the caller's list do not
            // affect the selector; null is kept and means no fixed order.
            this.entrances = entrances == null ? null : entrances.ToArray();

            this.visitorWidth = visitorWidth;
        }

        public IEnterPositionSelector Build()
        {
            Validate();

            IEnterPositionSelector selector = null;

            float leftSpawnPoint = GetLeftSpawnPoint();
            float rightSpawnPoint = GetRightSpawnPoint();

            // An empty list is treated the same as null, so the random selector is used.
            if (entrances == null || entrances.Length == 0)
            {
                selector = new RandomEnterPositionSelector(leftSpawnPoint, rightSpawnPoint, visitorWidth, visitorsSet);
            }
            else
            {
                selector = new FixedEnterPositionSelector(entrances, leftSpawnPoint, rightSpawnPoint, visitorsCounter);
            }

            return selector;
        }

        private float GetLeftSpawnPoint()
        {
            return pointsSet.GetPoint(0, KitchenEntrance.Left).position.x - SPAWN_DISTANCE;
        }

        private float GetRightSpawnPoint()
        {
            return pointsSet.GetPoint(0, KitchenEntrance.Right).position.x + SPAWN_DISTANCE;
        }

        private void Validate()
        {
            if (visitorsSet == null)
            {
                throw new Exception("EnterPositionSelectorBuilder: no visitors set.");
            }

            if (visitorsCounter == null)
            {
                throw new Exception("EnterPositionSelectorBuilder: no visitors counter.");
            }
        }
    }
}
