/*
 * Contract for a settings screen: six read-only label strings and seven parameterless actions
 * covering name, language, rating, info, closing, sound and music.
 */
using I2.Loc;
namespace UI.City.Settings
{
	public interface ISettingsController
	{
		string ChangeNameText { get; }
		string ChangeLanguageText { get; }
		string RateUsText { get; }
		string ShowInfoText { get; }
		string SoundText { get; }
		string MusicText { get; }
		void ChangeUserName ();
		void ChangeLanguage ();
		void RateUs ();
		void ShowInfo ();
		void CloseWindow ();
		void SoundOnOff ();
		void MusciOnOff ();
	}
}
