/*
 * Asset that groups an array of Upgrade entries into one pack.
 */
using Game.Kitchen.Upgrades;
using UnityEngine;

namespace Game.Kitchen
{
    public class UpgradesPack : ScriptableObject
    {
        [Tooltip("")]
        public Upgrade[] upgrades;
    }
}
