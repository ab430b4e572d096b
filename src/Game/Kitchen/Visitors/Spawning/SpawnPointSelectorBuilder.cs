/*
 * Builds the spawn point selector and throws if no points set was given. With no order settings,
 * it returns the nearest-free selector over the whole set. Otherwise it returns a fixed selector
 * over the points the settings name by index.
 */
using System;
using System.Collections.Generic;

namespace Game.Kitchen.Visitors.Spawning
{
    public class SpawnPointSelectorBuilder
    {
        private int[] orderSettings;
        private ISpawnPointsSet spawnPointsSet;

        public void SetOrderSettings(int[] orderSettings)
        {
            this.orderSettings = orderSettings;
        }

        public void SetSpawnPointsSet(ISpawnPointsSet spawnPointsSet)
        {
            this.spawnPointsSet = spawnPointsSet;
        }
        
        public ISpawnPointSelector Build()
        {
            Validate();

            if (orderSettings == null || orderSettings.Length == 0)
                return new NearestSpawnPointSelector(spawnPointsSet);
            
            return CreateFixedSpawnPointSelector();
        }

        private void Validate()
        {
            if (spawnPointsSet == null)
                throw new Exception("SpawnPointSelectorBuilder: no spawn points set.");
        }

        private FixedSpawnPointSelector CreateFixedSpawnPointSelector()
        {
            List<ISpawnPoint> pointsSet = new List<ISpawnPoint>();
            // Indices for which GetPoint returns null are dropped, so the fixed selector can get
            // fewer points than there are settings, and possibly an empty array.
            foreach (int settingValue in orderSettings)
            {
                ISpawnPoint point = spawnPointsSet.GetPoint(settingValue);
                if(point != null)
                    pointsSet.Add(point);
            }

            return new FixedSpawnPointSelector(pointsSet.ToArray());
        }
    }
}
