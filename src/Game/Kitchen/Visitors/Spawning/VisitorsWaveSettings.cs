/*
 * Pairs a wave's queue settings with the policy that decides when the wave may start; both are set
 * once in the constructor. SpawnLaw reads the policy to decide whether to start a wave and the
 * queue settings to run it.
 */
namespace Game.Kitchen.Visitors.Spawning
{
    public class VisitorsWaveSettings : IVisitorsWaveSettings
    {
        public IVisitorsQueueSettings queueSettings { get; private set; }
        
        public IStartWavePolicy startWavePolicy { get; private set; }

        public VisitorsWaveSettings(IVisitorsQueueSettings queu,IStartWavePolicy policy)
        {
            queueSettings = queu;
            startWavePolicy = policy;
        }
    }
}
