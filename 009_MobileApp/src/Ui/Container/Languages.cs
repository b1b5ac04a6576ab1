/*
 * Builds a map from each supported language to its display label and exposes the chosen entry by
 * index so a picker can bind to it. Positions are taken from the dictionary's enumeration order,
 * which is the same order used by SelectedLanguage, LanguageForIndex and IndexOfLanguage.
 * SelectedIndex raises PropertyChanged only when the value actually changes. Static helpers
 * convert between Language, display text and CultureInfo. Unknown languages fall back to French
 * for both text and culture, while unrecognised cultures map to Language.None.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

using MobileApp.Common.Enums;

using MobileApp.Resources;
using MobileApp.Specific.Logic;

namespace MobileApp.Ui.Container
{
    public class Languages : INotifyPropertyChanged
    {
        /// <summary>
        /// Keys come from SpecificLogicConstants.SupportedLanguages and values from LanguageText;
        /// index-based lookups follow this dictionary's enumeration order.
        /// </summary>
        private Dictionary<Language, string> allLanguages;

        /// <summary>
        /// -1 is the "nothing selected" value, and SelectedLanguage turns it into Language.None.
        /// </summary>
        private int selectedIndex = -1;

        public event PropertyChangedEventHandler PropertyChanged;

        public Languages()
        {
            allLanguages = new Dictionary<Language, string>();
            // LoadData must run after the dictionary exists because it calls Add on it, and a
            // duplicate in SupportedLanguages would make Add throw ArgumentException.
            LoadData();
        }

        private void LoadData()
        {
            foreach (Language language in SpecificLogicConstants.SupportedLanguages)
            {
                // The label is resolved once here and stored, so it keeps its text until
                // AllLanguages is reassigned.
                allLanguages.Add(language, LanguageText(language));
            }
        }

        public Dictionary<Language, string> AllLanguages
        {
            get { return allLanguages; }
            set
            {
                allLanguages = value;
                // Replacing the dictionary leaves selectedIndex untouched, so the old index now
                // points into the new collection.
                OnPropertyChanged("AllLanguages");
            }
        }

        public Language SelectedLanguage()
        {
            // ReSharper disable once UseIndexedProperty
            if (selectedIndex >= 0)
            {
                // Converts to a list of key/value pairs to reach the entry at the selected
                // position and returns its key.
                return allLanguages.ToList().ElementAt(selectedIndex).Key;
            }
            return Language.None;
        }

        public Language LanguageForIndex(int index)
        {
            // Out-of-range input such as -1, or an index equal to Count, yields Language.None
            // instead of throwing.
            if (index < 0 || index >= allLanguages.Count)
            {
                return Language.None;
            }
            return allLanguages.ToList().ElementAt(index).Key;
        }

        public int IndexOfLanguage(Language language)
        {
            // Returns -1 when the language is not a key, for example Language.None, which matches
            // the "no selection" value of SelectedIndex.
            return allLanguages.Keys.ToList().IndexOf(language);
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                // Skipping unchanged values avoids redundant PropertyChanged events reaching the
                // bound picker.
                if (value == selectedIndex)
                {
                    return;
                }
                {
                    selectedIndex = value;
                    OnPropertyChanged("SelectedIndex");
                }
            }
        }

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public static string LanguageText(Language language)
        {
            if (language == Language.French)
            {
                return GlobalResources.French;
            }
            if (language == Language.German)
            {
                return GlobalResources.German;
            }
            if (language == Language.Italian)
            {
                return GlobalResources.Italian;
            }
            if (language == Language.English)
            {
                return GlobalResources.English;
            }
            if (language == Language.Portuguese)
            {
                return GlobalResources.Portuguese;
            }
            // Any other value, including Language.None, falls back to the French label.
            return GlobalResources.French;
        }

        public static CultureInfo CultureForLanguage(Language language)
        {
            if (language == Language.French)
            {
                return new CultureInfo("fr");
            }
            if (language == Language.German)
            {
                return new CultureInfo("de");
            }
            if (language == Language.Italian)
            {
                return new CultureInfo("it");
            }
            if (language == Language.English)
            {
                return new CultureInfo("en");
            }
            if (language == Language.Portuguese)
            {
                return new CultureInfo("pt");
            }
            // Fallback is French, so CultureForLanguage(Language.None) gives "fr", which
            // LanguageForCulture maps back to French rather than None.
            return new CultureInfo("fr");
        }

        public static Language LanguageForCulture(CultureInfo culture)
        {
            if (culture == null)
            {
                throw new ArgumentNullException("culture");
            }

            // Only the two-letter code is compared, so regional cultures such as "fr-CH" also map
            // to French, while "es" yields None.
            if (culture.TwoLetterISOLanguageName == "fr")
            {
                return Language.French;
            }
            if (culture.TwoLetterISOLanguageName == "de")
            {
                return Language.German;
            }
            if (culture.TwoLetterISOLanguageName == "it")
            {
                return Language.Italian;
            }
            if (culture.TwoLetterISOLanguageName == "en")
            {
                return Language.English;
            }
            if (culture.TwoLetterISOLanguageName == "pt")
            {
                return Language.Portuguese;
            }
            return Language.None;
        }
    }
}
