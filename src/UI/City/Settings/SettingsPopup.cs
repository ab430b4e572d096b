/*
 * Drives a six-button settings menu through an ISettingsController. Buttons are found under one
 * transform and matched to labels and handlers by their index in that order, so the hierarchy
 * order decides what each button does. UpdateUI must supply the controller before labels are built
 * or any button is pressed. Closing the popup tells the controller to apply audio changes.
 */
using System.Linq;
using Core.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.City.Settings
{
	public class SettingsPopup : Popup
	{
		[Header("SettingsPopup Settings")]
		[SerializeField]
		private Transform _btnsTransform;

		private Button[] btns;
		private TextMeshProUGUI[] btnText;

		private ISettingsController controller;

		protected override void InitUI()
		{
			btns = _btnsTransform.GetComponentsInChildren<Button>(true);
			// Each label is the first TextMeshProUGUI under its button, kept in the same index
			// order as btns.
			btnText = btns.Select(o => o.GetComponentInChildren<TextMeshProUGUI>(true)).ToArray();
			InitBtnsClick();
			// The lambda reads the controller field only when the popup closes, so the controller
			// set later by UpdateUI is the one used.
			onClosed += () => controller.CloseWindow();
		}

		public void UpdateUI(ISettingsController controller)
		{
			this.controller = controller;
			InitBtnsText();
		}

		private void InitBtnsText()
		{
			for (int i = 0; i < btns.Length; i++)
			{
				btnText[i].text = GetBtnText(i);
			}
		}

		private void InitBtnsClick()
		{
			for (int i = 0; i < btns.Length; i++)
			{
				var handler = GetBtnHandler(i);
				btns[i].onClick.AddListener(handler);
			}
		}

		private string GetBtnText(int i)
		{
			// Indexes 0 to 5 map to name, language, rating, info, sound and music. Any further
			// button gets null.
			switch (i)
			{
				case 0: return controller.ChangeNameText;
				case 1: return controller.ChangeLanguageText;
				case 2: return controller.RateUsText;
				case 3: return controller.ShowInfoText;
				case 4: return controller.SoundText;
				case 5: return controller.MusicText;
				default: return null;
			}
		}

		private UnityEngine.Events.UnityAction GetBtnHandler(int i)
		{
			switch (i)
			{
				case 0: return OnChangeName;
				case 1: return OnChangeLanguage;
				case 2: return OnRateUs;
				case 3: return OnShowInfo;
				case 4: return OnChangeSound;
				case 5: return OnChangeMuzic;
				default: return null;
			}
		}

		private void OnChangeLanguage()
		{
			controller.ChangeLanguage();
		}

		/// <summary>
		/// Only the toggled label is rebuilt, so index 5 must stay the music button and index 4 the
		/// sound button.
		/// </summary>
		private void OnChangeMuzic()
		{
			controller.MusciOnOff();
			btnText[5].text = controller.MusicText;
		}

		private void OnChangeSound()
		{
			controller.SoundOnOff();
			btnText[4].text = controller.SoundText;
		}

		/// <summary>
		/// The name, rating and info actions close this popup after starting. Sound, music and
		/// language leave it open.
		/// </summary>
		private void OnChangeName()
		{
			controller.ChangeUserName();
			Close();
		}

		private void OnRateUs()
		{
			controller.RateUs();
			Close();
		}

		private void OnShowInfo()
		{
			controller.ShowInfo();
			Close();
		}
	}
}
