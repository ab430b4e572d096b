// Stands in for I2 Localization's LocalizationManager (namespace I2.Loc): translations looked up in the in-memory
// Sources for the current language, the current language and its code, and OnLocalizeEvent raised at once by
// LocalizeAll. There is no spreadsheet service here: UpdateSources keeps the sources as they are.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();

        private const string LanguagePrefsKey = "I2 Language";

        /// <summary>The language sources; one (English, no terms) at start. Tests put terms into Sources[0].terms.</summary>
        public static List<LanguageSourceData> Sources = new List<LanguageSourceData> { new LanguageSourceData() };

        /// <summary>Raised by LocalizeAll, synchronously.</summary>
        public static event OnLocalizeCallback OnLocalizeEvent;

        private static string currentLanguage;
        private static string currentLanguageCode;

        /// <summary>
        /// The current language's name: at first the one remembered in PlayerPrefs if a source has it, else the
        /// first language of the sources. Setting it switches to that language (SetLanguageAndCode).
        /// </summary>
        public static string CurrentLanguage
        {
            get
            {
                EnsureLanguage();
                return currentLanguage;
            }
            set { SetLanguageAndCode(value, GetLanguageCode(value)); }
        }

        public static string CurrentLanguageCode
        {
            get
            {
                EnsureLanguage();
                return currentLanguageCode;
            }
            set
            {
                var name = FindLanguageName(value);
                SetLanguageAndCode(name ?? value, value);
            }
        }

        /// <summary>The term's text in the current language (or overrideLanguage), or null when no source holds it.</summary>
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            if (string.IsNullOrEmpty(Term)) return null;
            var language = overrideLanguage ?? CurrentLanguage;
            var code = overrideLanguage != null ? GetLanguageCode(overrideLanguage) : CurrentLanguageCode;
            foreach (var source in Sources)
            {
                if (source == null) continue;
                var text = source.GetTranslation(Term, language, code);
                if (text != null) return text;
            }
            return null;
        }

        /// <summary>The names of the sources' languages, each once, in order.</summary>
        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            var names = new List<string>();
            foreach (var source in Sources)
            {
                if (source == null || source.languages == null) continue;
                foreach (var language in source.languages)
                {
                    if (language != null && !string.IsNullOrEmpty(language.Name) && !names.Contains(language.Name)) names.Add(language.Name);
                }
            }
            return names;
        }

        /// <summary>The code of the named language, or an empty string when no source has it.</summary>
        public static string GetLanguageCode(string language)
        {
            foreach (var source in Sources)
            {
                if (source == null || source.languages == null) continue;
                foreach (var data in source.languages)
                {
                    if (data != null && data.Name == language) return data.Code ?? string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>Switches the language (remembered in PlayerPrefs when asked) and calls LocalizeAll.</summary>
        public static void SetLanguageAndCode(string LanguageName, string LanguageCode, bool RememberLanguage = true, bool Force = false)
        {
            EnsureLanguage();
            if (!Force && currentLanguage == LanguageName && currentLanguageCode == LanguageCode) return;
            currentLanguage = LanguageName;
            currentLanguageCode = LanguageCode ?? string.Empty;
            if (RememberLanguage)
            {
                PlayerPrefs.SetString(LanguagePrefsKey, LanguageName ?? string.Empty);
            }
            LocalizeAll(Force);
        }

        /// <summary>Re-localizes every active Localize component, then raises OnLocalizeEvent, at once.</summary>
        public static void LocalizeAll(bool Force = false)
        {
            foreach (var localize in Object.FindObjectsOfType<Localize>())
            {
                localize.OnLocalize(Force);
            }
            OnLocalizeEvent?.Invoke();
        }

        /// <summary>There is no spreadsheet service to ask: the sources stay as they are. Returns true.</summary>
        public static bool UpdateSources()
        {
            Debug.Log("I2 Localization: no spreadsheet service; keeping the current sources");
            return true;
        }

        private static void EnsureLanguage()
        {
            if (currentLanguage != null) return;
            var languages = GetAllLanguages();
            var remembered = PlayerPrefs.GetString(LanguagePrefsKey, string.Empty);
            currentLanguage = languages.Contains(remembered) ? remembered : languages.Count > 0 ? languages[0] : "English";
            currentLanguageCode = languages.Count > 0 ? GetLanguageCode(currentLanguage) : "en";
        }

        private static string FindLanguageName(string code)
        {
            foreach (var source in Sources)
            {
                if (source == null || source.languages == null) continue;
                foreach (var data in source.languages)
                {
                    if (data != null && data.Code == code) return data.Name;
                }
            }
            return null;
        }
    }
}
