/*
 * Exposes one upgrade data record as displayable parameters. The icon is resolved once, in the
 * constructor, and each parameter type maps to a numeric field of the record.
 */
using Core;
using Game.Kitchen.Upgrades.Data;
using UnityEngine;

namespace Game.Kitchen.Upgrades
{
    public class UpgradeParameters : IUpgradeParameters
    {
        private DUpgrade data;
        public Sprite icon { get; private set; }

        public UpgradeParameters(DUpgrade data)
        {
            this.data = data;
            icon = UI.IconsCollectionProvider.main.GetIcon(UI.IconsCollectionProvider.IconType.Upgrade, this.data.icon);
        }

        /// <summary>
        /// A parameter counts as present only when its amount is positive, so zero or negative
        /// values are reported as absent.
        /// </summary>
        public bool HasParameter(UpgradeParameterType type)
        {
            return GetParameterAmount(type) > 0;
        }

        public string GetParameterString(UpgradeParameterType type)
        {
            // Uses the default float ToString, which follows the current culture's formatting.
            return GetParameterAmount(type).ToString();
        }

        /// <summary>
        /// Any type not listed in the switch yields 0, which HasParameter then reports as missing.
        /// </summary>
        private float GetParameterAmount(UpgradeParameterType type)
        {
            switch (type) {
                case UpgradeParameterType.ProductPrice:
                    return data.productPrice;
                case UpgradeParameterType.CookingTime:
                    return data.cookingTime;
                case UpgradeParameterType.Quantity:
                    return data.quantity;
            }

            return 0;
        }
    }
}
