/*
 * Supplies logic-level settings for this build: the portal base address, an initial asset map and
 * the language list offered to the user.
 */
using System.Collections.Generic;
using System.Globalization;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Ui.Container;

namespace MobileApp.Specific.Logic
{
    public static class SpecificLogicConstants
    {
        public const string WebsiteBaseUri = "https://portal.vendor.example";

        /// <summary>
        /// Returns a new empty dictionary on each access, so entries added by one caller are not
        /// seen by another.
        /// </summary>
        public static IDictionary<string, string> InitialAssetsToCopy => new Dictionary<string, string>();

        /// <summary>
        /// Rebuilt on every read from the culture names in the current data content, keeping their
        /// order; an unknown culture name makes the CultureInfo constructor throw.
        /// </summary>
        public static IList<Language> SupportedLanguages
        {
            get
            {
                IList<Language> languages = new List<Language>();
                foreach (string cultureName in LogicState.CurrentDataContent.Languages)
                {
                    languages.Add(Languages.LanguageForCulture(new CultureInfo(cultureName)));
                }

                return languages;
            }
        }
    }
}
