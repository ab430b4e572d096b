/*
 * Backs the settings popup. Each text property builds a localized label when it is read, and each
 * action method queues another popup, toggles audio, changes the language or opens the update
 * link. Sound and music states live in a SoundSettingsBehavior created along with this object, and
 * they are saved only when CloseWindow applies them. Renaming goes through an input popup whose
 * callback stores the name and queues the settings popup again with this same controller.
 */
using System.Collections.Generic;
using Core;
using Core.UI;
using Game;
using Game.Audio;
using Game.Dialogs;
using Game.Profiles;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI.City.Settings
{
	public class SettingsBehavior : ISettingsController
	{
		private SoundSettingsBehavior _soundSettingsBehavior;

		private List<string> languages;
		private List<string> langCode;

		public string ChangeNameText { get { return LocalizationManager.GetTranslation("UI/" + "SETTINGS_CHANGE_NAME"); } }
		/// <summary>
		/// The current language name is itself passed as a translation term, so the label shows
		/// that name in the active language.
		/// </summary>
		public string ChangeLanguageText { get { return LocalizationManager.GetTranslation("UI/" + "SETTINGS_LANGUAGE") + ": " + LocalizationManager.GetTranslation(LocalizationManager.CurrentLanguage); } }
		public string RateUsText { get { return LocalizationManager.GetTranslation("UI/" + "SETTINGS_RATEUS_TEXT"); } }
		public string ShowInfoText { get { return LocalizationManager.GetTranslation("UI/" + "SETTINGS_INFO_TEXT"); } }
		public string SoundText
		{
			get
			{
				var soundString = LocalizationManager.GetTranslation("UI/" + "SETTINGS_SOUND_TEXT");
				var soundStateString = LocalizationManager.GetTranslation("UI/" + (_soundSettingsBehavior.SoundOn ? "ON" : "OFF"));
				return soundString + ": " + soundStateString;
			}
		}

		public string MusicText
		{
			get
			{
				var musicString = LocalizationManager.GetTranslation("UI/" + "SETTINGS_MUSIC_TEXT");
				var musicStateString = LocalizationManager.GetTranslation("UI/" + (_soundSettingsBehavior.MusicOn ? "ON" : "OFF"));
				return musicString + ": " + musicStateString;
			}
		}

		public SettingsBehavior()
		{
			// The language list is read once, here, so ChangeLanguage never sees languages added
			// later.
			languages = LocalizationManager.GetAllLanguages();
			_soundSettingsBehavior = new SoundSettingsBehavior();
		}

		public void ChangeUserName()
		{
			PopupController.main.AddToQueue<InputPopup>("input").UpdateUI(OnEnterName,
				InputName.Player, Profile.main.PlayerName);
		}

		public void ChangeLanguage()
		{
			// Picks the first language that differs from the current one, so with two languages
			// this toggles between them. With three or more it always lands on the same first
			// non-current entry. If the list holds only the current language, index is -1 and
			// nothing changes.
			var index = languages.FindIndex(o => o != LocalizationManager.CurrentLanguage);
			if (index != -1)
			{
				var langCode = LocalizationManager.GetLanguageCode(languages[index]);
				Debug.Log("Change LanguageCode to " + langCode);
				// The handler is attached before the language is set so that the next localize
				// event is caught. The handler removes itself and quits the application.
				LocalizationManager.OnLocalizeEvent += LocalizationManagerOnLocalizeEvent;
				LocalizationManager.SetLanguageAndCode(languages[index], langCode);
			}
		}
		private void LocalizationManagerOnLocalizeEvent()
		{
			LocalizationManager.OnLocalizeEvent -= LocalizationManagerOnLocalizeEvent;
			Application.Quit();
		}

		public void RateUs() => Application.OpenURL(Game.VersionChecker.VersionCheckerHelper.updateInfo.URL);

		public void ShowInfo()
		{
			PopupController.main.AddToQueue<InfoGamePopup>("infoGame");
		}

		/// <summary>
		/// Closing the window is what saves the audio toggles, through the save event of
		/// SoundSettingsBehavior.
		/// </summary>
		public void CloseWindow() => _soundSettingsBehavior.AplySound();

		public void SoundOnOff() => _soundSettingsBehavior.SoundOn = !_soundSettingsBehavior.SoundOn;

		public void MusciOnOff() => _soundSettingsBehavior.MusicOn = !_soundSettingsBehavior.MusicOn;

		private void OnEnterName(string newName)
		{
			Profile.main.SetPlayerName(newName);
			// After a name is entered, the settings popup is queued again and refreshed with this
			// controller, so its labels are rebuilt.
			PopupController.main.AddToQueue<SettingsPopup>("settings").UpdateUI(this);
		}
	}
}
