/*
 * Contract to show booster details from already localized strings and a sprite, or to open gems.
 */
using UnityEngine;
namespace UI.City.Store
{
	public interface IStorePopupController
	{
		void ShowBoosterInfo (string localizedName, string localizedDescription, Sprite boosterSprite);
		void OpenGems ();
	}
}
