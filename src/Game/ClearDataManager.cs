/*
 * Wipes saved player data. ClearProfile writes zero bytes to each listed file under
 * persistentDataPath, creating any that are missing. ClearTasks resets the live task and dialog
 * controllers during play and otherwise deletes profile_s.dat.
 */
using System.IO;

using Core;
using Core.Data;

using Game.Kitchen.Upgrades;
using Game.Profiles;

namespace Game
{
	using UnityEngine;

	public static class ClearDataManager
	{
		public static void ClearProfile()
		{
			var items = new[] { "/profile.dat", "/uisdfj.dat", "/profile_r.dat", "/profile_rh.dat", "/profile_s.dat", "/analytics.dat", "/tutorial.dat" };

			foreach (var item in items)
			{
				File.WriteAllBytes(Application.persistentDataPath + item, new byte[] {});
			}
		}

		public static void ClearTasks()
		{
			if (Application.isPlaying)
			{
				Singleton<GameState>.main.TasksController.Reset();
				Singleton<GameState>.main.dialogsController.ShowFirstDialog(null);
			}
			else
			{
				File.Delete(Application.persistentDataPath + "/profile_s.dat");
			}
		}
	}
}
