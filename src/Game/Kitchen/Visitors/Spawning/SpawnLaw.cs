/*
 * Decides when visitors may spawn by running one visitor queue at a time. A new queue starts only
 * while the repository's head wave exists and its policy allows starting. A pending extra wave,
 * set through NextWaveWillBe or SetAdditionalVisitors, is used once in place of that head wave
 * without popping it. Update and RemoveOneVisitor both try the next queue once the current one is
 * finished.
 */
using Game.Data.Levels;

namespace Game.Kitchen.Visitors.Spawning
{
    public class SpawnLaw : ISpawnLaw
    {
        private IVisitorsWaveSettingsRepository settingsRepository;
        private IVisitorQueue visitorQueue;
        private readonly IVisitorQueueRunner queueRunner;
        
        /// <summary>
        /// True only while a queue exists and has a visitor ready.
        /// </summary>
        public bool spawningAllowed => visitorQueue != null && visitorQueue.hasVisitor;
        
        /// <summary>
        /// A TotalVisitors of -1 means no extra wave is pending; any positive count makes the next
        /// start use these settings.
        /// </summary>
        private WaveSettings _nextSettings =
            new WaveSettings()
            {
                TotalVisitors = -1
            };

        public void SetAdditionalVisitors(int levelCounterAdditionalValue)
        {
           // Changes only the count on the current pending settings; the other fields stay as they
           // were.
           _nextSettings.TotalVisitors = levelCounterAdditionalValue;
        }

        public SpawnLaw(
            IVisitorsWaveSettingsRepository settingsRepository,
            IVisitorQueueRunner queueRunner)
        {
            this.settingsRepository = settingsRepository;
            this.queueRunner = queueRunner;
            
            // When no wave can start yet, no queue is created, and Update then keeps trying to
            // start one.
            TryStartNextQueue();
        }
        
        public void NextWaveWillBe(WaveSettings nextWave)
        {
            _nextSettings = nextWave;
        }
        private void TryStartNextQueue()
        {
            IVisitorsWaveSettings settings = settingsRepository.PeekSettings();

            // The extra wave also waits for the head repository entry, so with an empty repository
            // nothing starts.
            if (settings == null || settings.startWavePolicy.canStartNextWave == false)
                return;
            
            if (_nextSettings.TotalVisitors>0)
            {
                // The extra wave is used once: its count goes back to -1, and the repository entry
                // stays for a later start.
                visitorQueue = queueRunner.RunQueueWith(_nextSettings);
                _nextSettings.TotalVisitors = -1;
            }
            else
            {
                visitorQueue = queueRunner.RunQueueWith(settings.queueSettings);
                settingsRepository.PopSettings();
            }
        }

        public void Update(float deltaTime)
        {
            // When a new queue starts here, it gets no update for this frame's delta.
            if (visitorQueue == null || visitorQueue.finished)
            {
                TryStartNextQueue();
                return;
            }

            visitorQueue.Update(deltaTime);
        }

        /// <summary>
        /// Called after each spawn. When that visitor was the queue's last, the next queue is tried
        /// at once rather than on the next Update. It needs a current queue.
        /// </summary>
        public void RemoveOneVisitor()
        {
            visitorQueue.DequeueVisitor();
            if (visitorQueue.finished)
            {
                TryStartNextQueue();
            }
        }
    }
}
