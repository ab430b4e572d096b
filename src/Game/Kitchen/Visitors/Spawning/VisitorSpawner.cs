/*
 * Brings pooled visitors into the kitchen. Each Update advances the spawn law. When the buffer
 * holds a visitor and the law allows spawning, the enter selector picks an x position, its sign
 * chooses the entrance, and the spawn point selector picks a point for that entrance. The hall
 * then places the visitor, and the law removes one from its queue. A visitor that leaves the
 * kitchen is pushed back into the buffer. The nested Builder gathers the five collaborators, and
 * enumerating the spawner enumerates the buffer.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Data.Levels;

namespace Game.Kitchen.Visitors.Spawning
{
    public class VisitorSpawner : ISpawner, IEnumerable<IVisitor>
    {
        public class Builder
        {
            private IVisitorsBuffer buffer;
            private IKitchenHall hall;
            private ISpawnPointSelector spawnPointSelector;
            private IEnterPositionSelector enterPointSelector;
            private ISpawnLaw spawnLaw;
            
            public Builder()
            { }

            public Builder With(IVisitorsBuffer buffer)
            {
                this.buffer = buffer;
                return this;
            }

            public Builder With(IKitchenHall hall)
            {
                this.hall = hall;
                return this;
            }

            public Builder With(ISpawnPointSelector selector)
            {
                spawnPointSelector = selector;
                return this;
            }

            public Builder With(IEnterPositionSelector selector)
            {
                enterPointSelector = selector;
                return this;
            }
            
            public Builder With(ISpawnLaw spawnLaw)
            {
                this.spawnLaw = spawnLaw;
                return this;
            }
            
            public VisitorSpawner Build()
            {
                if (buffer == null ||
                    hall == null ||
                    spawnPointSelector == null ||
                    enterPointSelector == null ||
                    spawnLaw == null)
                {
                    // Returns null rather than throwing when any collaborator is missing, so
                    // callers must check the result.
                    return null;
                }

                return new VisitorSpawner
                {
                    visitorsBuffer = buffer,
                    entranceSelector = enterPointSelector,
                    kitchenHall = hall,
                    spawnLaw = spawnLaw,
                    spawnPointSelector = spawnPointSelector
                };
            }
        }

        private ISpawnPointSelector spawnPointSelector;
        private IEnterPositionSelector entranceSelector;
        private IKitchenHall kitchenHall;
        private ISpawnLaw spawnLaw;
        private  IVisitorsBuffer visitorsBuffer;

        
        public void Update(float deltaTime)
        {
            spawnLaw.Update(deltaTime);
            
            // At most one visitor is added per Update.
            if (visitorsBuffer.hasVisitors && spawnLaw.spawningAllowed)
                TryAddVisitor();
        }

        /// <summary>
        /// The given wave is used in place of the next repository wave when the spawn law next
        /// starts a queue.
        /// </summary>
        public void AdditionalVisitors(WaveSettings nextWave)
        {
            spawnLaw.NextWaveWillBe(nextWave);
        }

        private void TryAddVisitor()
        {
            float? enterPosition = entranceSelector.GetEnterPosition();
            // When no side or no spawn point is free, the visitor stays in the buffer and the
            // queue is untouched, so the attempt repeats on the next Update.
            if (enterPosition.HasValue)
            {
                // Negative x is treated as the left entrance; zero and above as the right.
                KitchenEntrance entrance = enterPosition.Value < 0f ? KitchenEntrance.Left : KitchenEntrance.Right;

                ISpawnPoint spawnPoint = spawnPointSelector.SelectPointFor(entrance);
                if(spawnPoint != null)
                    SpawnVisitorAt(spawnPoint, entrance, enterPosition.Value);
            }
        }
        
        /// <summary>
        /// Skips the buffer check, the spawn law's allowance and the enter selector, and enters
        /// from the right at the chosen point's own x. It still calls RemoveOneVisitor, which needs
        /// a current queue in the spawn law.
        /// </summary>
        public void ForceSpawnVisitor()
        {
            ISpawnPoint spawnPoint = spawnPointSelector.SelectPointFor(KitchenEntrance.Right);
            if(spawnPoint != null)
                SpawnVisitorAt(spawnPoint, KitchenEntrance.Right, spawnPoint.position.x);
        }

        private void SpawnVisitorAt(ISpawnPoint spawnPoint, KitchenEntrance enterance, float pos)
        {
            IVisitor visitor = visitorsBuffer.PopVisitor();
            // On leaving, this handler returns the visitor to the buffer for reuse; the hall
            // attaches its own handler inside AddVisitor.
            visitor.OnVisitorLeftKitchen += OnVisitorLeftKitchen;

            kitchenHall.AddVisitor(visitor, pos, spawnPoint, enterance);
            // Counts the spawn against the current queue, which can start the next wave when this
            // was its last visitor.
            spawnLaw.RemoveOneVisitor();
        }

        private void OnVisitorLeftKitchen(IVisitor visitor)
        {
            visitorsBuffer.PushVisitor(visitor);
            visitor.OnVisitorLeftKitchen -= OnVisitorLeftKitchen;
        }

        public IEnumerator<IVisitor> GetEnumerator()
        {
            return visitorsBuffer.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
