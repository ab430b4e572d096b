/*
 * Lets a new visitor wave start only when the spawned-visitors set reports zero visitors.
 */
namespace Game.Kitchen.Visitors.Spawning
{
	public class EmptyKitchenStartWavePolicy : IStartWavePolicy
	{
		public bool canStartNextWave
		{
			get { return spawnedVisitors.totalVisitors == 0; }
		}

		private ISpawnedVisitorsSet spawnedVisitors;

		public EmptyKitchenStartWavePolicy(ISpawnedVisitorsSet spawnedVisitors)
		{
			this.spawnedVisitors = spawnedVisitors;
		}
	}
}
