/*
 * Drives the settings popup from the city HUD through its buttons and checks what each action
 * saves. BuildCity loads the game and builds a canvas with six buttons under "Buttons". It then
 * registers the settings, info, question, message and start-level popups, starts them, shows the
 * HUD and adds the localization terms the sound label uses. Each test opens the settings with
 * hud.OnOpenSettings, runs frames, clicks buttons by index and then reads PlayerPrefs, audio
 * sources, save files or popups. Two of the tests also require that the collected errors stay
 * empty.
 */
using System.IO;
using Core;
using Game.Audio;
using Game.Profiles;
using I2.Loc;
using NUnit.Framework;
using TMPro;
using UI;
using UI.City;
using UI.City.Settings;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>Settings: opened from the HUD; sound and music toggles, language switch, info and personal data deletion.</summary>
    public class SettingsTests : CitySceneTest
    {
        private Button[] buttons;
        private CityHUD hud;

        /// <summary>The settings popup with its six buttons, the info, question and message popups, and the HUD.</summary>
        private void BuildCity()
        {
            LoadGame();
            MakeCanvas();
            var list = Child(canvas, "Buttons").transform;
            buttons = new Button[6];
            for (var i = 0; i < 6; i++)
            {
                buttons[i] = Make<Button>("Button" + i, list);
                Text(buttons[i].transform);
            }
            // The settings popup gets the button list as "_btnsTransform". The tests use button 1
            // for the language, 3 for the info popup, and 4 and 5 to turn both volumes off.
            AddPopup<SettingsPopup>("settings", "_btnsTransform", list);
            AddPopup<InfoGamePopup>("infoGame", "detailBtn", Make<Button>("Details", canvas), "removeProfile", Make<Button>("Remove", canvas), "info", Text(canvas));
            // The question comes over the popup that asks it.
            AddPopup<QuestionPopup>("question", "message", Text(canvas), "acceptLabel", Text(canvas), "rejectLabel", Text(canvas), "tittleLabel", Text(canvas), "overlay", true);
            AddPopup<MessagePopup>("message", "message", Text(canvas), "buttonText", Text(canvas), "tittleLabel", Text(canvas));
            AddStartLevelPopup();
            StartPopups();
            hud = MakeHud();
            hud.gameObject.SetActive(true);
            // These terms build the label that reads "Sound: On" or "Sound: Off".
            Term("UI/SETTINGS_SOUND_TEXT", "Sound");
            Term("UI/ON", "On");
            Term("UI/OFF", "Off");
        }

        private static string Label(Button button)
        {
            return button.GetComponentInChildren<TextMeshProUGUI>().text;
        }

        [Test]
        public void SoundToggleIsSavedWhenTheSettingsClose()
        {
            BuildCity();
            hud.OnOpenSettings();
            Step(10);
            Assert.AreEqual("Sound: On", Label(buttons[4]));

            buttons[4].onClick.Invoke();
            // Clicking 4 and 5 changes the label at once, but the PlayerPrefs are read only after
            // the settings close and ten frames have run.
            buttons[5].onClick.Invoke();
            Assert.AreEqual("Sound: Off", Label(buttons[4]));
            popups.Close("settings");
            Step(10);

            // GetFloat defaults to 1 here, so a key that was never written fails the check instead
            // of passing as 0.
            Assert.AreEqual(0f, PlayerPrefs.GetFloat("SFX_VOLUME", 1f));
            Assert.AreEqual(0f, PlayerPrefs.GetFloat("MUSIC_VOLUME", 1f));
            // The first two AudioSources on the sound controller must both be muted, one for each
            // cleared volume.
            var sources = Singleton<KitchenSoundController>.main.GetComponents<AudioSource>();
            Assert.AreEqual(0f, sources[0].volume);
            Assert.AreEqual(0f, sources[1].volume);
            CollectionAssert.IsEmpty(errors);
        }

        [Test]
        public void LanguageSwitchSavesTheOtherLanguageAndQuits()
        {
            // A second language is added so the switch has another language to select.
            LocalizationManager.Sources[0].languages.Add(new LanguageData("Russian", "ru"));
            BuildCity();
            hud.OnOpenSettings();
            Step(10);

            buttons[1].onClick.Invoke();
            Step();

            Assert.AreEqual("Russian", PlayerPrefs.GetString("I2 Language"));
            // The language is saved to PlayerPrefs under "I2 Language" before the quit is
            // requested.
            Assert.IsTrue(PlayerLoop.quitRequested);
        }

        [Test]
        public void DeletingPersonalDataClearsTheSaves()
        {
            BuildCity();
            // A player name and a PlayerPrefs key are set first so the deletion has something to
            // remove.
            Profile.main.SetPlayerName("Anna");
            PlayerPrefs.SetInt("levelFails1", 2);
            hud.OnOpenSettings();
            Step(10);

            // Button 3 opens the info popup, its "Remove" button asks the question, and accepting
            // the question deletes the data. Each step gets 20 frames.
            buttons[3].onClick.Invoke();
            Step(20);
            canvas.Find("Remove").GetComponent<Button>().onClick.Invoke();
            Step(20);
            popups.GetPopUpWindow<QuestionPopup>().OnAcceptButtonClicked();
            Step(20);

            Assert.IsFalse(PlayerPrefs.HasKey("levelFails1"));
            // The save files must still exist but be empty; FileInfo.Length would throw on a
            // missing file.
            Assert.AreEqual(0, new FileInfo(Path.Combine(dataPath, "profile.dat")).Length);
            Assert.AreEqual(0, new FileInfo(Path.Combine(dataPath, "profile_r.dat")).Length);
            popups.Close("infoGame");
            Step(20);
            // The message popup is expected once the info popup has closed.
            Assert.IsTrue(popups.GetPopUpWindow<MessagePopup>().gameObject.activeSelf);
            CollectionAssert.IsEmpty(errors);
        }
    }
}
