/*
 * Shows a title, a description and an image for a store item, such as a booster's details.
 */
using Core.UI;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.City.Store
{
	public class StoreInfoPopup : Popup
	{
		[Header("StoreInfoPopup Settings")]
		[Tooltip("The tittle of the store info widget.")]
		[SerializeField]
		private TextMeshProUGUI tittle;

		[Tooltip("The description of the store info widget.")]
		[SerializeField]
		private TextMeshProUGUI description;

		[Tooltip("The image of the info.")]
		[SerializeField]
		private Image infoImage;

		public void UpdateUI(string localizedTittle, string localizedDescription,
			Sprite infoIcon)
		{
			// Both texts arrive as bare keys and are looked up under the "UI/" prefix, so callers
			// pass keys, not translated text.
			tittle.text = LocalizationManager.GetTranslation("UI/" + localizedTittle);
			description.text = LocalizationManager.GetTranslation("UI/" + localizedDescription);
			infoImage.sprite = infoIcon;
		}
	}
}
