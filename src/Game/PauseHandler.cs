using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Uses for global pause.
	/// </summary>
	public static class PauseHandler
	{
		/// <summary>
		/// Current pause state.
		/// </summary>
		public static bool IsPaused { get; private set; }

		static HashSet<IPausable> pausables = new HashSet<IPausable>();

		/// <summary>
		/// Call to register any <see cref="IPausable"/>.
		/// </summary>
		/// <param name="pausable">Instance of <see cref="IPausable"/>.</param>
		public static void RegisterPausable(IPausable pausable)
		{
			// The set already ignores duplicates; the check keeps a second registration from
			// calling OnPause again.
			if (!pausables.Contains(pausable))
			{
				pausables.Add(pausable);
				// A pausable registered while paused is paused at once, so late arrivals match the
				// global state.
				if (IsPaused)
				{
					pausable.OnPause();
				}
			}
		}

		/// <summary>
		/// Call when <paramref name="pausable"/> is no need, for exampe when <see cref="UnityEngine.MonoBehaviour"/> is destroyed.
		/// </summary>
		/// <param name="pausable">Which should unregistred.</param>
		public static void UnregisterPausable(IPausable pausable)
		{
			pausables.Remove(pausable);
		}

		/// <summary>
		/// Stop any time depended work.
		/// </summary>
		public static void Pause()
		{
			// Repeated calls are ignored, so OnPause runs once per pause and pairs with a single
			// OnResume.
			if (IsPaused)
			{
				return;
			}
			
			IsPaused = true;
			// Handlers must not register or unregister during this loop, since changing the set
			// while enumerating it throws.
			foreach (IPausable pausable in pausables)
			{
				pausable.OnPause();
			}
		}

		/// <summary>
		/// Resume any depended work.
		/// </summary>
		public static void Resume()
		{
			if (!IsPaused)
			{
				return;
			}
			
			IsPaused = false;
			foreach (IPausable pausable in pausables)
			{
				pausable.OnResume();
			}
		}
	}
}
