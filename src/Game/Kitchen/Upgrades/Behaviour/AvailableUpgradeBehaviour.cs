/*
 * Drives an upgrade slot whose next level can be bought now. It keeps the current and next level
 * rows, shows the next price and opens the buy popup with itself. On Buy it spends currency,
 * records the new level in the profile and reports analytics.
 */
using I2.Loc;
using UnityEngine;
using Game.Profiles;
using Core;
using Core.Analytics.Metrica;
using UI;
using Core.UI;
using Game.Kitchen.Upgrades.Data;
using UI.City.Upgrades;

namespace Game.Kitchen.Upgrades.Behaviour
{
	public class AvailableUpgradeBehaviour : IUpgradeBehaviour
	{
		private readonly DUpgrade currentData;
		private readonly DUpgrade nextData;
		public string KitchenId => nextData.kitchenName;
		public int slotNumber => nextData.slotNumber;
		public Sprite icon { get; private set; }
		public string id => nextData.UniqueID;
		public IUpgradePurchaser Purchaser { get; private set; }

		private readonly bool isRecommended;

		public string UpgradeNameId => nextData.name;

		public AvailableUpgradeBehaviour(DUpgrade currentData, DUpgrade nextData)
		{
			this.currentData = currentData;
			this.nextData = nextData;
			
			icon = IconsCollectionProvider.main.GetIcon(IconsCollectionProvider.IconType.Upgrade, nextData.icon);
			isRecommended = Profile.main.CurrentLevelInfo.IsPassLockLevel(nextData.recommendedLevel);

			// The purchaser is chosen once, here, from the coin balance at this moment, so its
			// split between gold and gems does not follow later balance changes.
			Purchaser = AvailableUpgradePurchaser.Get(this.nextData);
		}

		public void VisualizeField(IUpgradeField field)
		{
			// Shows the full coin price of the next level, not the purchaser's split.
			field.SetAvailablePrice(nextData.price.ToString());


			if (isRecommended)
			{
				field.SetRecommendedField();
			}
		}

		public void OnFieldClick()
		{
			PopupController.main.AddToQueue<BuyUpgradePopup>().UpdateUI(this);
		}

		public IUpgradeParameters GetOldUpgradeParameters()
		{
			return new UpgradeParameters(currentData);
		}
		public IUpgradeParameters GetNewUpgradeParameters()
		{
			return new UpgradeParameters(nextData);
		}

		public void Buy()
		{
			Purchaser.DoPurchase();
			
			Profile.main.SetUpgradeLevel(nextData.name, nextData.level, nextData.kitchenName, true);
			
			MetricaAnalyticsManager.main.SendUpgradeEvent(
				nextData.UniqueID, 
				Purchaser.Price.Gold, 
				Purchaser.Price.Gems);


			if(Purchaser.Price.Gems > 0)
			{
				// Tags the gem spend with name and level: an upgrade named oven at level 3 gives
				// oven_3.
				string purchaseIncomeLocationString = nextData.name + "_" + nextData.level;
				MetricaAnalyticsManager.main.SendSpendGemsEvent(Purchaser.Price.Gems, purchaseIncomeLocationString);
			}
		}
	}
}
