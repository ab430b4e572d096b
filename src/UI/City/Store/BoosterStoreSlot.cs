/*
 * Store entry that sells a pack of one booster type for gems. Initialize sets the type, and
 * UpdateView then loads display parameters and pack data by the type's name and fills the labels.
 * The owned count is refreshed on every enable and after each purchase. OnBuy spends gems, grants
 * the pack and reports it to analytics, or switches the store to the gems page when the balance is
 * too low.
 */
using Core;
using Core.Analytics.Metrica;
using Game;
using Game.Boosters;
using Game.Profiles;
using I2.Loc;
using Scripts.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.City.Store
{
	public class BoosterStoreSlot : StoreSlot
	{
		private Booster boosterType;

		[Tooltip("The name of the booster.")]
		public TextMeshProUGUI boosterName;

		[Tooltip("The image of the booster.")]
		public Image boosterImage;

		[Tooltip("The text specified the amount of booster that user gains from this purchase.")]
		public TextMeshProUGUI boosterAmountText;

		[Tooltip("The text specified the amount of booster of that type that user already has.")]
		public TextMeshProUGUI boosterExistText;

		[Tooltip("The price of the booster in crystals.")]
		public TextMeshProUGUI boosterPrice;

		private BoosterParameters boosterParameters;
		private DBoostersInfo boosterData;

		public void Initialize(Booster boosterType)
		{
			this.boosterType = boosterType;
		}

		private void OnEnable()
		{
			UpdateExistText();
		}

		public override void UpdateView()
		{
			// Both records are looked up by the enum value's name, so Initialize must have run
			// before this.
			boosterParameters = Core.Data.DataManager.Data.ById<BoosterParameters>(boosterType.ToString());
			boosterData = Core.Data.DataManager.Data.ById<DBoostersInfo>(boosterType.ToString());

			boosterName.text = LocalizationManager.GetTranslation("UI/" + boosterParameters.storeLocalizedName);
			boosterImage.sprite = boosterParameters.icon;
			boosterImage.SetNativeSize();
			boosterAmountText.text = "x" + boosterData.PackAmount;
			// The pack price is converted to gems by IAPManager, and OnBuy converts it again at
			// purchase time.
			boosterPrice.text = IAPManager.main.GetPriceInGems(boosterData.PackPrice).ToString();
			UpdateExistText();
		}

		private void UpdateExistText()
		{
			boosterExistText.text = Profile.main.GetTotalBoostersOf(boosterType).ToString();
		}

		public void OnInfo()
		{
			storeWidgetController.ShowBoosterInfo(boosterParameters.storeLocalizedName, boosterParameters.localizedDescription, boosterParameters.icon);
		}

		public void OnBuy()
		{
			// A balance equal to the price is enough; for example, 50 gems buy a 50-gem pack and
			// leave zero.
			if (UserResources.main.totalGems >= IAPManager.main.GetPriceInGems(boosterData.PackPrice))
			{
				int price = IAPManager.main.GetPriceInGems(boosterData.PackPrice);
				// Gems are taken before the booster is granted. The spend and the gain are
				// reported as separate analytics events.
				UserResources.main.ChangeCurrencyAmount(Currency.Gem, -price);
				MetricaAnalyticsManager.main.SendSpendGemsEvent(price, AnalyticsBoostersStrings.GetString(boosterType));
				Profile.main.AddBooster(boosterType, boosterData.PackAmount);
				AnalyticsData.main.AddBoostersBought(boosterType, boosterData.PackAmount);
				MetricaAnalyticsManager.main.SendBoosterGetEvent(boosterType, boosterData.PackAmount, BoosterGet.buy);
				UpdateExistText();
			}
			else
			{
				storeWidgetController.OpenGems();
			}
		}
	}
}
