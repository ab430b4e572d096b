/*
 * View contract for the booster popup button: show a price string or the use-booster text.
 */
using UnityEngine;
namespace UI.Kitchen.BoostersDialogs
{
	public interface IBoosterPopupButtonVisualizer
	{
		void SetPrice(string priceText);
		void ShowUseBoosterText();
	}
}
