/*
 * Popup that shows the parameters of an upgrade already at its highest level, using one parameter
 * panel.
 */
using Core.UI;
using Game.Kitchen.Upgrades;
using Game.Kitchen.Upgrades.Data;
using UnityEngine;

namespace UI.City.Upgrades
{
    public class MaxUpgradePopup : Popup
    {
        [HeaderAttribute("MaxUpgradePopup Settings")]
        [SerializeField]
        private UpgradeParametersField maxUpgrade;

        public void UpdateUI(IUpgradeParameters maxUpgradeParameters)
        {
            maxUpgrade.UpdateUI(maxUpgradeParameters);
        }
    }
}
