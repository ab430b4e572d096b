/*
 * Store entry for one in-app product, identified by its inapp id. UpdateView copies the icon,
 * price text and amount from the manager's UI settings for that id, and the buy button passes the
 * id to IAPManager.
 */
using Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.City.Store
{
	public class InappStoreSlot : StoreSlot
	{
		[InappId]
		[SerializeField]
		private string inappId;

		[Tooltip("The icon of the inapp product.")]
		public Image inappIcon;

		[Tooltip("The price of the inapp product.")]
		public TextMeshProUGUI inappPrice;

		[Tooltip("The amount of items (which user buy) that user gains from inapp.")]
		public TextMeshProUGUI itemAmount;

		public void Initialize(string inappId)
		{
			this.inappId = inappId;
		}

		public override void UpdateView()
		{
			// With no manager, or no settings for this id, the slot keeps its current look and
			// does not fail.
			if (IAPManager.main == null)
				return;
			var inappUISettings = IAPManager.main.GetInappUISettingsBy(inappId);
			if (inappUISettings == null)
				return;

			inappIcon.sprite = inappUISettings.icon;
			inappIcon.SetNativeSize();
			inappPrice.text = inappUISettings.price;
			itemAmount.text = "x" + inappUISettings.itemAmountString;
		}

		public void OnBuyButton()
		{
			IAPManager.main.BuyProductBy(inappId);
		}
	}
}
