/*
 * Chooses the culture used by the generated resources and looks up localized strings.
 * SetDisplayLanguage turns a code from its argument, the device or Settings into a supported
 * culture, applies it to AppResources and saves its name as Settings.CustomLanguageCode, which
 * GetString then uses to build its CultureInfo.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using MobileApp.Resx;
using Plugin.Settings;

namespace MobileApp
{
    public sealed class LocaleItemWithCultureCode
    {
        public string CultureCode { get; internal set; }

        public string LanguageCode { get; internal set; }

        public string CountryCode { get; internal set; }
    }



    public class Localize
    {
        public static void SetDisplayLanguage(string languageCode = null)
        {
            CultureInfo osCulture = Constants.EnforcedCulture;   // .NET Locale, which is Apple Locale to other OSes
            
            try
            {
                if (string.IsNullOrEmpty(languageCode))
                {
                    // A device code that differs from the saved one means the device language
                    // changed, so it is saved and used, overriding any custom code; otherwise a
                    // stored custom code wins.
                    if (Settings.DeviceLanguageCode != DependencyService.Get<ILocalize>().GetCurrent())
                        Settings.DeviceLanguageCode = languageCode = DependencyService.Get<ILocalize>().GetCurrent(); // pull device language code and save
                    else
                         languageCode = !string.IsNullOrEmpty(Settings.CustomLanguageCode) ? Settings.CustomLanguageCode : Settings.DeviceLanguageCode;
                }

                // Only the first two characters are the lookup key, so "fr-CA" finds "fr"; a
                // one-character code makes Substring throw, and the catch leaves the enforced
                // culture.
                if (!string.IsNullOrEmpty(languageCode) && Constants.AppSupportedLanguages.ContainsKey(languageCode.Substring(0, 2)))
                    osCulture = Constants.AppSupportedLanguages[languageCode.Substring(0, 2)];
            }
            catch (Exception ex)
            {
                Utils.LogError(ex, "Localize", "Error in Localize SetDisplayLanguage ");
            }
            finally
            {
                // Runs even after an exception, so AppResources always gets a culture and its name
                // is always saved.
                MobileApp.Resx.AppResources.Culture = osCulture;

                Settings.CustomLanguageCode = osCulture.Name; // Save locale shortcode
            }
        }

        public static string Locale()
        {
            return DependencyService.Get<ILocalize>().GetCurrent();
        }

        public static string GetString(string key,string comment)
        {
            // A new ResourceManager is built on each call, keyed to the culture named by the saved
            // custom code.
            return new ResourceManager("MobileApp.Resx.AppResources",typeof(Localize).GetTypeInfo().Assembly).GetString(key,new CultureInfo(Settings.CustomLanguageCode));
        }
    }
}
