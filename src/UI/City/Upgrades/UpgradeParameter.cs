using Game.Kitchen.Upgrades;
using UnityEngine;
using UnityEngine.UI;

namespace UI.City.Upgrades
{
    /// <summary>
    /// Parameter label that the inspector binds to one upgrade parameter type.
    /// </summary>
    public class UpgradeParameter : IconTextField
    {
        [Tooltip("Specifies the type of the upgrade parameter that should be shown.")]
        public UpgradeParameterType type;
    }
}
