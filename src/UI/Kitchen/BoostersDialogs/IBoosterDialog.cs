/*
 * Two contracts split a booster dialog: the behaviour supplies localization ids, an icon and a
 * balance flag, and handles apply and failed purchase. It also drives the item view and the
 * apply-button visualizer through their interfaces, passing amount or price text as strings.
 */
using UnityEngine;
namespace UI.Kitchen.BoostersDialogs
{
	public interface IBoosterItem
	{
		void SetAmount(string amountString);
		void HideAmount();
	}
	public interface IBoosterDialogBehaviour
	{
		string headerLocalizedId { get; }
		string boosterLocalizedNameId { get; }
		string questionMessageLocalizedId { get; }
		Sprite boosterIcon { get; }
		bool isBalanceShown { get; }

		void Apply();
		void OnFailedPurchase();

		void VisualizeBoosterItem(IBoosterItem view);
		void VisualizeApplyButton(IBoosterPopupButtonVisualizer visualizer);
	}
}
