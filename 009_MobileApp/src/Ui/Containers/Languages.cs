/*
 * Builds the list of supported languages with their localized display names and tracks which one
 * is selected, as a bindable object. The constructor fills a dictionary from
 * SpecificLogicConstants.SupportedLanguages. The index-based members read that dictionary in its
 * enumeration order through ToList, so an index means a position in that order. The static helpers
 * convert between the language enum, display text and CultureInfo without using any instance
 * state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using MobileApp.Specific.Logic;
using MobileApp.Translations;
using Enums = MobileApp.Common.Enums;

namespace MobileApp.Ui.Containers
{
    public class Languages : INotifyPropertyChanged
    {
        /// <summary>
        /// Keyed by language and valued with the text from LanguageText; positional lookups below
        /// turn it into a list each time they are called.
        /// </summary>
        private Dictionary<Enums.Language, string> allLanguages;
        /// <summary>
        /// Position of the chosen entry in allLanguages; -1 means nothing is chosen, and the
        /// constructor starts it there.
        /// </summary>
        private int selectedIndex;

        public event PropertyChangedEventHandler PropertyChanged;

        public Languages()
        {
            allLanguages = new Dictionary<Enums.Language, string>();
            selectedIndex = -1;

            LoadData();
        }

        private void LoadData()
        {
            foreach (Enums.Language tmpItem in SpecificLogicConstants.SupportedLanguages)
            {
                // Dictionary.Add throws ArgumentException if SupportedLanguages lists the same
                // language twice.
                allLanguages.Add(tmpItem, LanguageText(tmpItem));
            }
        }

        public Dictionary<Enums.Language, string> AllLanguages 
        { 
            get => allLanguages;
            set
            {
                // Replacing the dictionary leaves selectedIndex as it was, so it now refers to the
                // same position in the new dictionary.
                allLanguages = value;
                OnPropertyChanged(nameof(AllLanguages));
            }
        }

        public Enums.Language SelectedLanguage()
        {
            // Only the lower bound is checked, so callers must keep SelectedIndex below Count;
            // otherwise ElementAt throws ArgumentOutOfRangeException, whereas LanguageForIndex
            // returns None.
            if (selectedIndex >= 0)
            {
                return allLanguages.ToList().ElementAt(selectedIndex).Key;
            }
            else
            {
                return Enums.Language.None;
            }
        }

        public Enums.Language LanguageForIndex(int index)
        {
            // Negative or too-large indexes give None instead of throwing; with five languages,
            // index 5 returns None.
            if (index < 0 || index >= allLanguages.Count)
            {
                return Enums.Language.None;
            }

            return allLanguages.ToList().ElementAt(index).Key;
        }

        public int IndexOfLanguage(Enums.Language language)
        {
            // List.IndexOf gives -1 for a language that is not present, the same value
            // SelectedIndex uses for no selection.
            return allLanguages.Keys.ToList().IndexOf(language);
        }

        public int SelectedIndex 
        { 
            get => selectedIndex;
            set
            {
                // PropertyChanged is raised only on a real change, so setting the same index again
                // notifies nobody.
                if (value != selectedIndex) 
                { 
                    selectedIndex = value;
                    OnPropertyChanged(nameof(SelectedIndex));
                }
            }
        }

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Unmatched values, None included, fall back to the French text.
        /// </summary>
        public static String LanguageText(Enums.Language language)
        {
            if (language == Enums.Language.French)
            {
                return GlobalResources.French;
            }
            else if (language == Enums.Language.German)
            {
                return GlobalResources.German;
            }
            else if (language == Enums.Language.Italian)
            {
                return GlobalResources.Italian;
            }
            else if (language == Enums.Language.English)
            {
                return GlobalResources.English;
            }
            else if (language == Enums.Language.Portuguese)
            {
                return GlobalResources.Portuguese;
            }

            return GlobalResources.French;
        }

        /// <summary>
        /// Unmatched values, None included, fall back to a fr culture, so passing that result to
        /// LanguageForCulture gives French rather than None.
        /// </summary>
        public static CultureInfo CultureForLanguage(Enums.Language language)
        {
            if (language == Enums.Language.French)
            {
                return new CultureInfo("fr");
            }
            else if (language == Enums.Language.German)
            {
                return new CultureInfo("de");
            }
            else if (language == Enums.Language.Italian)
            {
                return new CultureInfo("it");
            }
            else if (language == Enums.Language.English)
            {
                return new CultureInfo("en");
            }
            else if (language == Enums.Language.Portuguese)
            {
                return new CultureInfo("pt");
            }

            return new CultureInfo("fr");
        }

        public static Enums.Language LanguageForCulture(CultureInfo culture)
        {
            // A null culture throws ArgumentNullException before any comparison.
            ArgumentNullException.ThrowIfNull(culture);

            // Only the two-letter ISO name is compared, so regional cultures such as fr-CH or
            // pt-BR map to French and Portuguese; any other language gives None.
            if (culture.TwoLetterISOLanguageName == "fr")
            {
                return Enums.Language.French;
            }
            else if (culture.TwoLetterISOLanguageName == "de")
            {
                return Enums.Language.German;
            }
            else if (culture.TwoLetterISOLanguageName == "it")
            {
                return Enums.Language.Italian;
            }
            else if (culture.TwoLetterISOLanguageName == "en")
            {
                return Enums.Language.English;
            }
            else if (culture.TwoLetterISOLanguageName == "pt")
            {
                return Enums.Language.Portuguese;
            }

            return Enums.Language.None;
        }
    }
}
