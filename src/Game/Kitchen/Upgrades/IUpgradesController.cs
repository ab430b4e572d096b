/*
 * Supplies upgrade UI per kitchen and opens upgrades at start or after a level, given by string.
 */
using Game.Kitchen.Upgrades.Behaviour;

namespace Game.Kitchen.Upgrades
{
    public interface IUpgradesController
    {
        IUpgradeBehaviour[] GetUpgradesUI(string kitchenName);
        void OpenInitialUpgrades(string kitchenName);
        void OpenUpgradesAfterLevel(string levelNumber);
    }
}
