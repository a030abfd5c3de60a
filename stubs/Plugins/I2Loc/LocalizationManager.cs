// Stand-in for I2.Loc.LocalizationManager (I2 Localization): the game's languages and terms, read from
// Resources/I2Languages.json beside the program; the chosen language is remembered in PlayerPrefs as I2 does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();

        public static event OnLocalizeCallback OnLocalizeEvent;

        private const string LanguagePrefKey = "I2 Language";

        // The data file: the languages in order, and each term's translations in that order.
        private class Source
        {
            public List<string> languages = new List<string>();
            public Dictionary<string, string[]> terms = new Dictionary<string, string[]>();
        }

        private static List<string> _languages;
        private static List<TermData> _terms;
        private static Dictionary<string, TermData> _termsByName;
        private static string _currentLanguage;

        private static void Initialize()
        {
            if (_languages != null) return;
            var path = Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.json");
            var source = JsonConvert.DeserializeObject<Source>(File.ReadAllText(path));
            _languages = source.languages;
            _terms = source.terms.Select(pair => new TermData { Term = pair.Key, Languages = pair.Value }).ToList();
            _termsByName = _terms.ToDictionary(term => term.Term);
            _currentLanguage = SupportedLanguage(PlayerPrefs.GetString(LanguagePrefKey)) ?? _languages.FirstOrDefault();
        }

        // The game's own name for a language, matched regardless of case; null when the game has no such language.
        private static string SupportedLanguage(string language)
        {
            Initialize();
            if (string.IsNullOrEmpty(language)) return null;
            return _languages.FirstOrDefault(l => l == language) ?? _languages.FirstOrDefault(l => string.Equals(l, language, StringComparison.OrdinalIgnoreCase));
        }

        public static string CurrentLanguage
        {
            get
            {
                Initialize();
                return _currentLanguage;
            }
            set
            {
                var language = SupportedLanguage(value);
                if (language == null || language == _currentLanguage) return;
                _currentLanguage = language;
                PlayerPrefs.SetString(LanguagePrefKey, language);
                LocalizeAll();
            }
        }

        // Every active Localize shows the new language (inactive ones catch up when enabled), then listeners are told.
        private static void LocalizeAll()
        {
            foreach (var localize in UnityEngine.Object.FindObjectsOfType<Localize>()) localize.OnLocalize();
            OnLocalizeEvent?.Invoke();
        }

        // The game's data has no disabled languages, so SkipDisabled changes nothing.
        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            Initialize();
            return new List<string>(_languages);
        }

        public static bool HasLanguage(string Language)
        {
            return SupportedLanguage(Language) != null;
        }

        public static TermData GetTermData(string term)
        {
            Initialize();
            return term != null && _termsByName.TryGetValue(term, out var data) ? data : null;
        }

        // All terms, or those whose category (the term up to its last '/') is the one given.
        public static List<string> GetTermsList(string Category = null)
        {
            Initialize();
            return _terms.Select(t => t.Term).Where(term => string.IsNullOrEmpty(Category) || CategoryOf(term) == Category).ToList();
        }

        private static string CategoryOf(string term)
        {
            int separator = term.LastIndexOf('/');
            return separator < 0 ? "Default" : term.Substring(0, separator);
        }

        // The term in the current language, falling back to the first language that has it; null for an unknown term.
        public static string GetTranslation(string Term)
        {
            var data = GetTermData(Term);
            if (data == null) return null;
            int index = _languages.IndexOf(CurrentLanguage);
            if (index >= 0 && index < data.Languages.Length && !string.IsNullOrEmpty(data.Languages[index])) return data.Languages[index];
            return data.Languages.FirstOrDefault(text => !string.IsNullOrEmpty(text));
        }

        public static string GetTermTranslation(string Term)
        {
            return GetTranslation(Term);
        }
    }
}
