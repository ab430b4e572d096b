/*
 * Creates one spawn point object per visitor slot from a prefab and lays them out in a row with
 * SpawnPointPositionUtility. It keeps them in left-to-right order and also precomputes a visiting
 * order for each entrance. Each visiting order starts at the middle and alternates outward, taking
 * the entrance's own side first. NearestSpawnPointSelector reads these orders through GetPoints,
 * while GetPoint indexes the left-to-right list directly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Game.Data.Levels;
using Game.Kitchen.Orders;
using Game.Kitchen.Visitors.Data;

namespace Game.Kitchen.Visitors.Spawning
{
    public class SpawnPointsSet : ISpawnPointsSet
    {
        private ISpawnPoint[] leftEnteranceSorted;
        private ISpawnPoint[] rightEnteranceSorted;
     
        private List<VisitorSpawnPoint> spawnPoint;

        public SpawnPointsSet(VisitorSpawnPoint prefab, VisitorsPack pack, VisitorSettings settings)
        {
            spawnPoint = BuildSpawnPoints(prefab, pack, settings.visitorSize.x).ToList();
           
            int[] addValues = GetValues(spawnPoint.Count);
            
            // Reversing the list makes the same offsets produce the mirrored order for the right
            // entrance. The second Reverse restores the left-to-right order that GetPoint relies
            // on.
            leftEnteranceSorted = Sort(spawnPoint, addValues);
            spawnPoint.Reverse();
            rightEnteranceSorted = Sort(spawnPoint, addValues);
            spawnPoint.Reverse();
        }

        private ISpawnPoint[] Sort(List<VisitorSpawnPoint> spawPointsSet, int[] addValues)
        {
            ISpawnPoint[] sorted = new ISpawnPoint[spawPointsSet.Count];

            // half is the center index for odd counts and the left one of the two middle indices
            // for even counts. For example, 4 points give half 1 and indices 1, 2, 0, 3; 5 points
            // give half 2 and indices 2, 1, 3, 0, 4.
            int half = spawPointsSet.Count / 2;

            if (((spawPointsSet.Count) & 1) == 0)
                half--;

            for (int i = 0; i < sorted.Length; i++)
            {
                
                int index       = half + addValues[i];
                sorted[i]       = spawPointsSet[index];
            }
            
            return sorted;
        }

        /// <summary>
        /// Turns the magnitudes from GetArray into alternating signed offsets. Even lengths negate
        /// from the third entry on, giving 0, 1, -1, 2 for 4; odd lengths negate from the second,
        /// giving 0, -1, 1, -2, 2 for 5.
        /// </summary>
        private int[] GetValues(int lenght)
        {
            int[] sortValues = GetArray(lenght);
            
            if((lenght&1)==0)
                for (int i = 2; i < sortValues.Length; i+=2)
                    sortValues[i] *= -1;
                else
                    for (int i = 1; i < sortValues.Length; i+=2)
                        sortValues[i]*=-1;
            
            return sortValues;
        }
        
        private int[] GetArray(int lenght)
        {
            // Produces 0, 1, 1, 2, 2, 3, and so on: after the zero, each magnitude appears twice,
            // once for each side of the middle.
            int[] sortedValues = new int[lenght];
            int lastElement = 1;

            for (int i = 1; i < lenght; i++)
            {
                sortedValues[i] =  lastElement;
                if ((i & 1) == 0)
                    lastElement++;
            }

            return sortedValues;
        }

        private VisitorSpawnPoint[] BuildSpawnPoints(VisitorSpawnPoint prefab, VisitorsPack pack, float visitorWidth)
        {
            // The spacing is the visitor width plus the pack's gap between visitors.
            SpawnPointPositionUtility util = new SpawnPointPositionUtility(
                pack.totalVisitors,
                pack.yOffsetVisitors,
                visitorWidth + pack.deltaBetweenVisitors);
            KitchenScanner scanner = new KitchenScanner();
            OrderItemAnimationSettings[] animations = scanner.ScanForAvailableAnimations();
            
            VisitorSpawnPoint[] spawnPoints = new VisitorSpawnPoint[pack.totalVisitors];

            for (int i = 0; i < pack.totalVisitors; i++)
            {
                spawnPoints[i] = Object.Instantiate(prefab);
                spawnPoints[i].name = "SpawnPoint" + i;
                spawnPoints[i].Init(pack.bubbleSprite, pack.bubbleLeft, pack.bubbleOffset,animations);
            }
            
            // Every point is shifted by half of bubbleOffset.x: toward positive x when bubbleLeft
            // is set, toward negative x otherwise. For example, an offset x of 1 with the bubble
            // on the left moves all points by 0.5.
            float bubbleOffsetBalance = pack.bubbleLeft ? pack.bubbleOffset.x / 2f : pack.bubbleOffset.x / -2f;
            
            for (int i = 0; i < spawnPoints.Length; i++)
            {
                Vector2 position    = util.GetPosition(i);
                position.x          += bubbleOffsetBalance;
               
                spawnPoints[i].transform.localPosition = position;
            }

            return spawnPoints;
        }

        /// <summary>
        /// Returns the precomputed arrays themselves; an entrance value other than Left or Right
        /// gives null.
        /// </summary>
        public IEnumerable<ISpawnPoint> GetPoints(KitchenEntrance entrance)
        {
            switch (entrance)
            {
                case KitchenEntrance.Left: return leftEnteranceSorted;
                case KitchenEntrance.Right: return rightEnteranceSorted;
            }

            return null;
        }

        /// <summary>
        /// For Left, i counts from the left end; for Right, it counts from the right end. An index
        /// at or above the count gives null.
        /// </summary>
        public ISpawnPoint GetPoint(int i, KitchenEntrance entrance = KitchenEntrance.Left)
        {
            switch (entrance)
            {
                case KitchenEntrance.Left:
                    if (i >= spawnPoint.Count)
                        return null;
                    return spawnPoint[i];
                case KitchenEntrance.Right:
                    if (i >= spawnPoint.Count())
                        return null;
                    return spawnPoint[spawnPoint.Count - 1 - i];
            }

            return null;
        }
    }
}
