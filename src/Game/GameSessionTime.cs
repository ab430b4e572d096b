/*
 * Sums the frame deltas passed to Update, skipping those that arrive between OnPause and OnResume.
 */
namespace Game
{
	using Core;

	public class GameSessionTime : IGameTimeProvider, IPausable
	{
		bool isGamePause;

		public float gameDuration { get; private set; }

		public void Update(float dt)
		{
			if (!isGamePause)
			{
				gameDuration += dt;
			}
		}

		public void OnPause()
		{
			isGamePause = true;
		}

		public void OnResume()
		{
			isGamePause = false;
		}
	}
}
