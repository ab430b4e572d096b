/*
 * An upgrade slot with id, slot number and icon that fills an IUpgradeField and handles clicks.
 */
using UI.City.Upgrades;
using UnityEngine;

namespace Game.Kitchen.Upgrades.Behaviour
{
    public interface IUpgradeBehaviour
    {
        string id { get; }
        int slotNumber { get; }
        Sprite icon { get; }

        void VisualizeField(IUpgradeField field);
        void OnFieldClick();
    }
}
