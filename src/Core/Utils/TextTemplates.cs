using System.Collections.Generic;
using Game.Profiles;
using I2.Loc;

namespace Core.Utils
{
    /// <summary>
    /// Puts the player's names into localized text. The tokens follow the game's other text
    /// placeholders (%TASK_NAME%, %LEVEL%): %PLAYER_NAME% and %PET_NAME%.
    /// </summary>
    public static class TextTemplates
    {
        public const string PLAYER_NAME = "%PLAYER_NAME%";
        public const string PET_NAME = "%PET_NAME%";

        /// <summary>
        /// The pet's name before the player has given one, as the dialogs show it.
        /// </summary>
        private const string DEFAULT_PET_NAME_TERM = "UI/PUPPY";

        private static Dictionary<string, string> _templates;

        /// <summary>
        /// Rebuilds the values from the profile; call it after a name changes.
        /// </summary>
        public static void ReInitTemplates()
        {
            Profile profile = Profile.main;
            string petName = profile.PetName;
            if (string.IsNullOrEmpty(petName))
            {
                petName = LocalizationManager.GetTranslation(DEFAULT_PET_NAME_TERM) ?? string.Empty;
            }

            _templates = new Dictionary<string, string>
            {
                { PLAYER_NAME, profile.PlayerName ?? string.Empty },
                { PET_NAME, petName }
            };
        }

        public static string FindAndReplace(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            if (_templates == null)
            {
                ReInitTemplates();
            }

            foreach (KeyValuePair<string, string> template in _templates)
            {
                text = text.Replace(template.Key, template.Value);
            }
            return text;
        }
    }
}
