/*
 * Upgrade icon plus per-type parameters, checked with HasParameter and read as strings.
 */
using UnityEngine;

namespace Game.Kitchen.Upgrades
{
    public interface IUpgradeParameters
    {
        Sprite icon { get; }
        bool HasParameter(UpgradeParameterType type);
        string GetParameterString(UpgradeParameterType type);
    }
}
