/*
 * Contract that sets an upgrade field to a locked, priced, recommended or maximum-upgrade form.
 */
using DG.Tweening;
using UnityEngine;
namespace UI.City.Upgrades
{
	public interface IUpgradeField
	{
		void SetLockedPrice ();
		void SetAvailablePrice (string priceString);
		void SetRecommendedField ();
		void SetMaxUpgradeField ();
	}
}
