using Game;
using UnityEngine;
using Game.Kitchen;
using Game.Kitchen.Upgrades;
using Game.Profiles;

namespace Cheats
{
    /// <summary>
    /// Upgrades set dialog window.
    /// </summary>
    public class SelectUpgradesDialog : MonoBehaviour
    {

    }
}
