/*
 * Stores wave settings first in, first out. PeekSettings lets SpawnLaw check the next wave's start
 * policy without removing it, and PopSettings removes the wave once its queue has started. Both
 * return null instead of throwing when the store is empty, and the 20 is only the initial
 * capacity.
 */
using System.Collections.Generic;

namespace Game.Kitchen.Visitors.Spawning
{
    public class VisitorsWaveSettingsRepository : IVisitorsWaveSettingsRepository
    {
        private Queue<IVisitorsWaveSettings> waveSettings 
            = new Queue<IVisitorsWaveSettings>(20);
        
        public void Add(IVisitorsWaveSettings settings)
        {
            waveSettings.Enqueue(settings);
        }

        public IVisitorsWaveSettings PeekSettings()
        {
            if (waveSettings.Count == 0)
                return null;

            return waveSettings.Peek();
        }

        public IVisitorsWaveSettings PopSettings()
        {
            if (waveSettings.Count == 0)
                return null;

            return waveSettings.Dequeue();
        }
    }
}
