// Stands in for I2 Localization's LanguageSourceData (namespace I2.Loc): one source of languages and terms, kept as
// a plain in-memory structure (no spreadsheet, no asset): languages (name and code) and terms keyed by term, then
// by language code (or name).
using System;
using System.Collections.Generic;

namespace I2.Loc
{
    [Serializable]
    public class LanguageData
    {
        public string Name;
        public string Code;

        public LanguageData()
        {
        }

        public LanguageData(string name, string code)
        {
            Name = name;
            Code = code;
        }
    }

    public class LanguageSourceData
    {
        /// <summary>The name of the Google sheet the real plugin would download the terms from.</summary>
        public string Google_SpreadsheetName = string.Empty;

        public List<LanguageData> languages = new List<LanguageData> { new LanguageData("English", "en") };

        /// <summary>term -> language code (or language name) -> text.</summary>
        public Dictionary<string, Dictionary<string, string>> terms = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>The term's text for the language (looked up by code, then by name), or null.</summary>
        public string GetTranslation(string term, string languageName, string languageCode)
        {
            if (terms == null || term == null || !terms.TryGetValue(term, out var texts) || texts == null) return null;
            if (!string.IsNullOrEmpty(languageCode) && texts.TryGetValue(languageCode, out var text) && text != null) return text;
            if (!string.IsNullOrEmpty(languageName) && texts.TryGetValue(languageName, out text) && text != null) return text;
            return null;
        }
    }
}
