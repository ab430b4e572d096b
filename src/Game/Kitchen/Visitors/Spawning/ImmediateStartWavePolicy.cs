/*
 * Wave policy that always allows the next wave to start.
 */
namespace Game.Kitchen.Visitors.Spawning
{
	public class ImmediateStartWavePolicy : IStartWavePolicy
	{
		public bool canStartNextWave { get { return true; } }
	}
}
