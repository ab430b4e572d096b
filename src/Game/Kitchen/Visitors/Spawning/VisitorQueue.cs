/*
 * Times the arrival of one wave's visitors. The nested Runner creates a queue and resets its clock
 * and counters. Each Update advances the clock and generates visitors: the first after
 * firstVisitorCooldown, the rest spaced by betweenVisitorsCooldown, up to totalVisitors.
 * hasVisitor reports whether a generated visitor is waiting and its ready time has passed.
 * DequeueVisitor takes that visitor and pushes the next ready time one spacing past now. The queue
 * is finished once all visitors are generated and none is waiting.
 */
using Game.Data.Levels;

namespace Game.Kitchen.Visitors.Spawning
{
    public class VisitorQueue : IVisitorQueue
    {
        private float queueDurationInSeconds;

        public float firstVisitorCooldown { get; private set; }
        
        public float betweenVisitorsCooldown { get; private set; }
        
        public float spanwVisitorCooldown { get; private set; }
        
        public int totalVisitors { get; private set; }
        
        /// <summary>
        /// A queue with TotalVisitors 0 is finished as soon as it starts.
        /// </summary>
        public bool finished => totalGeneratedVisitors == totalVisitors && visitorsInQueue == 0;
        
        private float nextReadyVisitorTime;
        private float nextGeneratedVisitorTime;
        
        private int visitorsInQueue;
        private int totalGeneratedVisitors;

        /// <summary>
        /// Private, so queues come only from Runner, which also resets the timers and counters.
        /// </summary>
        private VisitorQueue(IVisitorsQueueSettings settings)
        {
            firstVisitorCooldown = settings.FirstVisitorCooldown;
            betweenVisitorsCooldown = settings.BetweenVisitorsCooldown;
            spanwVisitorCooldown = settings.SpawnVisitorCooldown;
            totalVisitors = settings.TotalVisitors;
        }
        
        private void BeginVisitorGeneration()
        {
            queueDurationInSeconds = 0f;
            
            nextReadyVisitorTime = firstVisitorCooldown;
            nextGeneratedVisitorTime = firstVisitorCooldown;
            
            visitorsInQueue = 0;
            totalGeneratedVisitors = 0;
        }
        
        public void Update(float deltaTimeSinceLastRequest)
        {
            queueDurationInSeconds += deltaTimeSinceLastRequest;

            GenerateVisitors();
        }

        /// <summary>
        /// The ready time starts at firstVisitorCooldown, so no visitor counts before the first
        /// cooldown has passed.
        /// </summary>
        public bool hasVisitor => (visitorsInQueue > 0) && (nextReadyVisitorTime <= queueDurationInSeconds);
        
        
        public void DequeueVisitor()
        {
            visitorsInQueue--;
            nextReadyVisitorTime = queueDurationInSeconds + betweenVisitorsCooldown;
            // Pulling the generation time back one step lets the next Update generate another
            // visitor straight away, while readiness still waits for nextReadyVisitorTime. For
            // example, with a first cooldown of 2s and spacing of 3s, a dequeue at 2.5s sets ready
            // to 5.5s and generation from 5 back to 2, so the next visitor is queued at once but
            // usable from 5.5s.
            nextGeneratedVisitorTime -= betweenVisitorsCooldown;
        }
        
        private void GenerateVisitors()
        {
            // Runs as a loop, so a large delta can generate several visitors in one Update, one
            // per spacing elapsed, capped at totalVisitors.
            while (queueDurationInSeconds - nextGeneratedVisitorTime >= 0f && totalGeneratedVisitors < totalVisitors)
            {
                nextGeneratedVisitorTime += betweenVisitorsCooldown;
                visitorsInQueue++;
                totalGeneratedVisitors++;
            }
        }

        public class Runner : IVisitorQueueRunner
        {
            public IVisitorQueue RunQueueWith(IVisitorsQueueSettings settings)
            {
                VisitorQueue visitorQueue = new VisitorQueue(settings);
                visitorQueue.BeginVisitorGeneration();
                
                return visitorQueue;
            }
        }
    }
}
