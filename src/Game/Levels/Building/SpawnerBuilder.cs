/*
 * Assembles the visitor spawner for one level from level data, queue and weight settings. One
 * KitchenHall acts as the hall, the spawned-visitor set and the visitor counter. A SpawnPointsSet
 * made from the spawn point prefab feeds both the entrance selector and the spawn point selector.
 * The spawn law takes its waves from queue.WaveSettings, pre-made visitor instances go into a
 * VisitorsBuffer, and VisitorSpawner.Builder joins all the parts.
 */
using Core.Data.Levels;
using Game.Data.Levels;
using Game.Kitchen;
using Game.Kitchen.Visitors;
using Game.Kitchen.Visitors.Data;
using Game.Kitchen.Visitors.Spawning;
using System.Collections.Generic;
using static Game.Kitchen.Visitors.Spawning.VisitorQueue;

namespace Game.Levels.Building
{
    public class SpawnerBuilder
    {
        private IVisitor[] visitors;

        private VisitorsPack pack;
        private VisitorSpawnPoint spawnPointPrefab;

        /// <summary>
        /// visitors are already instantiated objects, as VisitorsBuilder.Build returns; each Build
        /// call wraps the same array in a new VisitorsBuffer.
        /// </summary>
        public SpawnerBuilder(IVisitor[] visitors, VisitorsPack pack, VisitorSpawnPoint spawnPointPrefab)
        {
            this.visitors = visitors;
            this.pack = pack;
            this.spawnPointPrefab = spawnPointPrefab;
        }

        public VisitorSpawner Build(VisitorSettings visitorSettings, IDLevel levelData, DLevelQueue queue, DWeights weights)
        {
            var kitchenHall = new KitchenHall(levelData, weights, queue, visitorSettings.OrderLimitation);
            var spawnPointsSet = new SpawnPointsSet(spawnPointPrefab, pack, visitorSettings);
            // kitchenHall fills both the spawned-visitor set and the visitor counter parameters,
            // and the visitor width is taken from visitorSize.x.
            var enterSelector = CreateEntranceSelector(kitchenHall, kitchenHall, spawnPointsSet, queue.VisitorEnterance, visitorSettings.visitorSize.x);
            var spawnLaw = CreateSpawnLaw(kitchenHall, levelData.LevelCounter, queue);
            var visitorsBuffer = new VisitorsBuffer(visitors);
            var spawnPointSelector = CreateSpawnPointSelector(spawnPointsSet, queue.Places);

            VisitorSpawner.Builder spawnerBuilder = new VisitorSpawner.Builder();
            return spawnerBuilder
                .With(enterSelector)
                .With(kitchenHall)
                .With(spawnLaw)
                .With(visitorsBuffer)
                .With(spawnPointSelector)
                .Build();
        }

        /// <summary>
        /// queue.Places supplies the order settings; the points set is the same instance the
        /// entrance selector uses.
        /// </summary>
        private ISpawnPointSelector CreateSpawnPointSelector(ISpawnPointsSet pointsSet, int[] spawnPlaces)
        {
            var builder = new SpawnPointSelectorBuilder();

            builder.SetOrderSettings(spawnPlaces);
            builder.SetSpawnPointsSet(pointsSet);

            return builder.Build();
        }

        private IEnterPositionSelector CreateEntranceSelector(
            ISpawnedVisitorsSet spawnedVisitorsSet, 
            IKitchenVisitorsCounter visitorsCounter, 
            ISpawnPointsSet pointsSet, 
            List<KitchenEntrance> orderSettings, 
            float width
        )
        {
            var selectorBuilder = new EnterPositionSelectorBuilder(spawnedVisitorsSet, visitorsCounter, pointsSet, orderSettings, width);

            return selectorBuilder.Build();
        }

        /// <summary>
        /// Builds the wave list. The first wave uses queue.WaveSettings directly and starts
        /// immediately. A visitors-count level adds exactly one more such wave. Any other counter
        /// type adds 100 more waves, each gated by an EmptyKitchenStartWavePolicy over the
        /// spawned-visitor set.
        /// </summary>
        private ISpawnLaw CreateSpawnLaw(
            ISpawnedVisitorsSet spawnedVisitorsSet, 
            LevelParam<CounterType> counterLevel, 
            DLevelQueue queue
        )
        {
            var waveSettingsRepo = new VisitorsWaveSettingsRepository();

            int totalVisitorsInWaves = 0;

            var firstWave = new VisitorsWaveSettings(queue.WaveSettings, new ImmediateStartWavePolicy());
            waveSettingsRepo.Add(firstWave);
            totalVisitorsInWaves += firstWave.queueSettings.TotalVisitors;

            if (counterLevel.Type == CounterType.Visitors)
            {
                // Passes the same WaveSettings instance as the first wave, whereas the loop below
                // gives each wave a new WaveSettings constructed from it.
                waveSettingsRepo.Add(new VisitorsWaveSettings(queue.WaveSettings, new ImmediateStartWavePolicy()));
            }
            else
            {
                for (int i = 0; i < 100; i++)
                {
                    waveSettingsRepo.Add(new VisitorsWaveSettings(new WaveSettings(queue.WaveSettings), new EmptyKitchenStartWavePolicy(spawnedVisitorsSet)));
                }
            }

            var runner = new Runner();
            return new SpawnLaw(waveSettingsRepo, runner);
        }

        private void CheckWaveSettings(int totalVisitorsInWaves, LevelParam<CounterType> counterData)
        {
            if (counterData.Type == CounterType.Visitors)
            {
                var counterParameter = counterData.Parameter;
            }
        }
    }
}
