/*
 * Chooses and carries out how an upgrade is paid for. Get returns a coin-only purchaser when the
 * balance covers the price, otherwise one that buys the shortfall with gems. Both capture the
 * shared user resources and data storage in the base constructor, which runs before the subclass
 * constructors use them.
 */
using System;
using Core;
using Core.Data;
using Game.Kitchen.Data;
using Game.Kitchen.Upgrades.Data;
using Game.Profiles;

namespace Game.Kitchen.Upgrades.Behaviour
{
	public abstract class AvailableUpgradePurchaser : IUpgradePurchaser
	{
		protected UserResources _userResources;
		protected GameKit.Data.Provider.IDataStorage _data;

		public UpgradePrice Price { get; protected set; }
		public abstract bool CanBought { get; }
		public abstract void DoPurchase();

		public static AvailableUpgradePurchaser Get(DUpgrade nextDUpgrade)
		{
			if (nextDUpgrade.price <= UserResources.main.totalCoins)
			{
				return new StandartGoldPurchaser(nextDUpgrade);
			}
			else
			{
				return new GemConverterPurchaser(nextDUpgrade);
			}
		}

		protected AvailableUpgradePurchaser()
		{
			_userResources = UserResources.main;
			_data = DataManager.Data;
		}

		public struct UpgradePrice
		{
			public int Gems;
			public int Gold;
		}
	}

	public class StandartGoldPurchaser : AvailableUpgradePurchaser
	{
		public StandartGoldPurchaser(DUpgrade nextDUpgrade)
		{
			Price = new UpgradePrice()
			{
				Gold = nextDUpgrade.price,
				Gems = 0
			};
		}

		public override bool CanBought => Price.Gold <= _userResources.totalCoins;

		public override void DoPurchase()
		{
			_userResources.ChangeCurrencyAmount(Currency.Coins, -Price.Gold);
		}
	}

	public class GemConverterPurchaser : AvailableUpgradePurchaser
	{
		private int goldFromGems;
		private int gradeCoinsPrice;

		public GemConverterPurchaser(DUpgrade nextDUpgrade)
		{
			gradeCoinsPrice = nextDUpgrade.price;

			var gemFactor = InitGemFactor(nextDUpgrade);
			var gemsToBuy = CalcGemsToByUpgrade(nextDUpgrade, gemFactor);

			// These are the coins the gems buy, e.g. 3 × 100 = 300. Price.Gold is then max(0, 1000
			// − 300) = 700.
			goldFromGems = gemsToBuy * gemFactor;

			Price = new UpgradePrice()
			{
				Gems = gemsToBuy,
				Gold = Math.Max(0, nextDUpgrade.price - goldFromGems)
			};
		}

		private int InitGemFactor(DUpgrade nextDUpgrade)
		{
			int gemFactor = _data.ById<DKitchenJson>(nextDUpgrade.kitchenName).GemConvertation;

			// A kitchen value of zero or less falls back to the global coins-per-gem setting.
			if (gemFactor <= 0)
				gemFactor = GlobalSettings.main.OneGemInCoins;

			return gemFactor;
		}

		private int CalcGemsToByUpgrade(DUpgrade nextDUpgrade, int gemFactor)
		{
			var missingGoldForUpgrade = nextDUpgrade.price - _userResources.totalCoins;
			// Rounds the shortfall up to whole gems. With price 1000, coins 750 and factor 100,
			// the shortfall is 250 and 250/100 = 2. Since 200 < 250, the result is 3 gems.
			var gemsToBuy = missingGoldForUpgrade / gemFactor;

			if (gemsToBuy * gemFactor < missingGoldForUpgrade)
				gemsToBuy += 1;

			return gemsToBuy;
		}

		public override bool CanBought => Price.Gems <= _userResources.totalGems;

		public override void DoPurchase()
		{
			// Credits the converted coins and then charges the full price, so the net coin change
			// equals −Price.Gold, e.g. +300 − 1000 = −700.
			_userResources.ChangeCurrencyAmount(Currency.Gem, -Price.Gems);
			_userResources.ChangeCurrencyAmount(Currency.Coins, goldFromGems, false);
			_userResources.ChangeCurrencyAmount(Currency.Coins, -gradeCoinsPrice);
		}
	}
}
