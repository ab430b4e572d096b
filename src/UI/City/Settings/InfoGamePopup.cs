/*
 * Shows the game's name and build version, and lets the player open the security policy or erase
 * their data. Erasing first asks for confirmation in a question popup. On yes it clears stored
 * preferences and the profile, then queues a message whose button quits the application.
 */
using Core.UI;
using Game.Profiles;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Game;
using Game.Dialogs;
using I2.Loc;

namespace UI.City.Settings
{
	public class InfoGamePopup : Popup
	{
		[Header("InfoGamePopup Settings")]
		[SerializeField]
		private Button detailBtn;
		[SerializeField]
		private Button removeProfile;
		[SerializeField]
		private TextMeshProUGUI info;

		protected override void InitUI()
		{
			detailBtn.onClick.AddListener(GDPRStartDialog.GoToSecurityPolicy);
			removeProfile.onClick.AddListener(OnClickRemoveData);
			SetText();
		}

		private void OnClickRemoveData()
		{
			Core.UI.PopupController.main.AddToQueue<QuestionPopup>("question").UpdateUI(
				"DELETE_PERSONAL_DATA_QUESTION",
				"YES",
				"NO",
				"PERSONAL_DATA_TITLE",
				OnCloseQuestion);
		}

		private void OnCloseQuestion(bool delete)
		{
			// Only a yes answer erases anything. A no answer leaves all data as it was.
			if (delete)
			{
				PlayerPrefs.DeleteAll();
				ClearDataManager.ClearProfile();
				Core.UI.PopupController.main.AddToQueue<MessagePopup>("message").UpdateUI("MESSAGE_ABOUT_DELETE_PERSONAL_DATA", "PERSONAL_DATA_DELETED",
					"QUIT", Application.Quit);
			}
		}

		private void SetText()
		{
			// The version label and the version value are joined with no separator, so any spacing
			// has to come from the translation itself.
			info.text = Application.productName + "\n" + LocalizationManager.GetTranslation("UI/VERSION") + Game.VersionChecker.BuildVersionAndType.Current;
		}
	}
}
