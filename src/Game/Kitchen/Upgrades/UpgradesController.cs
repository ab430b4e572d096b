/*
 * Builds the upgrade slots for a kitchen and opens first levels in the profile. GetUpgradesUI
 * filters the kitchen's rows and groups them by upgrade name. For each group it picks a max,
 * available or locked behaviour from the stored profile level and the next row's lock level.
 * OpenInitialUpgrades and OpenUpgradesAfterLevel set level 1 for upgrades whose lock is already
 * passed or matches the level just finished.
 */
using System.Collections.Generic;
using System.Linq;
using GameKit.Data.Provider;
using Game.Profiles;
using Game.Kitchen.Upgrades.Data;
using Game.Kitchen.Upgrades.Behaviour;

namespace Game.Kitchen.Upgrades
{
	public class UpgradesController : IUpgradesController
	{	
		private readonly IDataStorage data;

		public UpgradesController(IDataStorage data)
		{
			this.data = data;
		}
		
		public IUpgradeBehaviour[] GetUpgradesUI(string kitchenName)
		{
			var upgrades = GetUpgradesDataForKitchen(kitchenName).Where(u => u.slotNumber != -1)
				.GroupBy(u => u.name);

			// Count() runs the lazy grouping query once to size the array, and the foreach runs it
			// again. Groups come in the order of each name's first row.
			var upgradesBehaviours = new IUpgradeBehaviour[upgrades.Count()];
			var counter = 0;
			
			foreach (var upgradesByName in upgrades)
			{
				var currentUpgradeLevel = Profile.main.GetUpgradeLevel(upgradesByName.Key, kitchenName);

				var nextData = upgradesByName.FirstOrDefault(u => u.level == currentUpgradeLevel + 1);

				// Max is detected by the stored level equalling the number of rows, which assumes
				// levels 1..N. With rows 1, 2 and 3, level 3 is max, while level 2 looks up row
				// 3's lock level.
				if (currentUpgradeLevel == upgradesByName.Count())
				{
					upgradesBehaviours[counter] = GetMaxLevelBehaviour(upgradesByName, currentUpgradeLevel);
				}
				else if (Profile.main.CurrentLevelInfo.IsPassLockLevel(nextData.lockLevel))
				{
					upgradesBehaviours[counter] = GetAvailableBehavior(upgradesByName, currentUpgradeLevel);
				}
				else
				{
					upgradesBehaviours[counter] = GetLockedBehaviour(upgradesByName, currentUpgradeLevel);
				}

				counter++;
			}

			return upgradesBehaviours;
		}

		private IUpgradeBehaviour GetMaxLevelBehaviour(IGrouping<string, DUpgrade> upgradesByName, int currentUpgradeLevel)
		{
			return new MaxUpgradeBehaviour(upgradesByName.First(u => u.level == currentUpgradeLevel));
		}

		private IUpgradeBehaviour GetAvailableBehavior(IGrouping<string, DUpgrade> upgradesByName, int currentUpgradeLevel)
		{
			var currentData = upgradesByName.First(u => u.level == currentUpgradeLevel);
			var nextData = upgradesByName.First(u => u.level == currentUpgradeLevel + 1);

			return new AvailableUpgradeBehaviour(currentData, nextData);
		}

		private IUpgradeBehaviour GetLockedBehaviour(IGrouping<string, DUpgrade> upgradesByName, int currentUpgradeLevel)
		{
			return new LockedUpgradeBehaviour(upgradesByName.First(u => u.level == currentUpgradeLevel + 1));
		}

		private IEnumerable<DUpgrade> GetUpgradesDataForKitchen(string kitchenName)
		{
			// Kitchen names match ignoring case.
			return data.All<DUpgrade>().Where(u => u.kitchenName.Equals(kitchenName, System.StringComparison.OrdinalIgnoreCase));
		}

		public void OpenInitialUpgrades(string kitchenName)
		{
			var levelChecker = Profile.main.CurrentLevelInfo;
			var initialUpgrades = GetUpgradesDataForKitchen(kitchenName).Where(u => u.level == 1 && levelChecker.IsPassLockLevel(u.lockLevel));

			foreach (var upgrade in initialUpgrades)
			{
				Profile.main.SetUpgradeLevel(upgrade.name, 1, kitchenName, false);
			}
		}

		public void OpenUpgradesAfterLevel(string finishedLeveldId)
		{
			// Scans every kitchen, comparing lock level ids with exact ordinal equality.
			var unlockedUpgrades = data.All<DUpgrade>().Where(u => u.level == 1 && u.lockLevel == finishedLeveldId);

			foreach (var upgrade in unlockedUpgrades)
			{
				Profile.main.SetUpgradeLevel(upgrade.name, 1, upgrade.kitchenName, true);
			}
		}
	}
}
