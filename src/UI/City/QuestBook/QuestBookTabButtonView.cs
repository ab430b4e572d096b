/*
 * Fills one visual state of a tab button with an icon and a localized name.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace UI.City.QuestBook
{
	public class QuestBookTabButtonView : MonoBehaviour
	{
		[SerializeField] private Image iconImage;
		[SerializeField] private Localize nameLocalize;

		public void InitializeView(QuestBookTabButtonSettings tabButtonSettings)
		{
			iconImage.sprite = tabButtonSettings.icon;
			// The key is looked up under the "UI/" category, for example "UI/" + "Mail".
			nameLocalize.Term = "UI/" + tabButtonSettings.nameLocalizationKey;
		}
	}
}
