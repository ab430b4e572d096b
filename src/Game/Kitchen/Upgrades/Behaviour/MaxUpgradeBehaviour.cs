/*
 * Represents an upgrade already at its top level. The field shows the max state, and a click opens
 * a popup with that level's parameters.
 */
using UnityEngine;
using UI;
using Core.UI;
using Game.Kitchen.Upgrades.Data;
using UI.City.Upgrades;

namespace Game.Kitchen.Upgrades.Behaviour
{
	public class MaxUpgradeBehaviour : IUpgradeBehaviour
	{
		public int slotNumber => data.slotNumber;
		public Sprite icon { get; private set; }
		public string id => data.UniqueID;

		private DUpgrade data;

		public MaxUpgradeBehaviour(DUpgrade data)
		{
			this.data = data;
			icon = IconsCollectionProvider.main.GetIcon(IconsCollectionProvider.IconType.Upgrade, data.icon);
		}

		public void VisualizeField(IUpgradeField field)
		{
			field.SetMaxUpgradeField();
		}

		public void OnFieldClick()
		{
			PopupController.main.AddToQueue<MaxUpgradePopup>("maxUpgrade").UpdateUI(new UpgradeParameters(data));
		}
	}
}
