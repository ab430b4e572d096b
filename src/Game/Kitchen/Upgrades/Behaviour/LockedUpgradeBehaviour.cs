/*
 * Represents an upgrade whose next level is still locked behind a game level. The field shows a
 * locked price, and a click queues a message popup.
 */
using I2.Loc;
using UnityEngine;
using UI;
using Core.UI;
using Game.Kitchen.Upgrades.Data;
using UI.City.Upgrades;

namespace Game.Kitchen.Upgrades.Behaviour
{
	public class LockedUpgradeBehaviour : IUpgradeBehaviour
	{
		public int slotNumber => data.slotNumber;
		public Sprite icon { get; private set; }
		public string id => data.UniqueID;

		private DUpgrade data;
		private string lockLevelString;

		public LockedUpgradeBehaviour(DUpgrade data)
		{
			this.data = data;
			icon = IconsCollectionProvider.main.GetIcon(IconsCollectionProvider.IconType.Upgrade, this.data.icon);
			
			lockLevelString = data.lockLevel;
		}

		public void VisualizeField(IUpgradeField field)
		{
			field.SetLockedPrice();
		}

		public void OnFieldClick()
		{
			var message = LocalizationManager.GetTranslation("UI/UPGRADE_CLOSED_MESSAGE");
			// The %LEVEL% placeholder in the localized text is filled with the lock level id
			// stored from the data row.
			message = message.Replace("%LEVEL%", lockLevelString);
			PopupController.main.AddToQueue<MessagePopup>("message").UpdateUI(message, "OK");
		}
	}
}
