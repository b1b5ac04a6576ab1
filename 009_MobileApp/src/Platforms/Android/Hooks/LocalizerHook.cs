/*
 * Converts the Android default locale, for example "de_CH", into the .NET culture "de-CH". When
 * .NET does not know that culture, it falls back to the two-letter language, "de".
 */
using System.Globalization;
using MobileApp.PlatformsHooks;

namespace MobileApp.Platforms.Android.Hooks;

public class LocalizerHook : ILocalizerHook
{
    public CultureInfo CurrentCultureInfo
    {
        get
        {
            string androidLocale = Java.Util.Locale.Default.ToString().Replace("_", "-");

            try
            {
                return new CultureInfo(androidLocale);

            }
            catch (CultureNotFoundException)
            {
                return new CultureInfo(androidLocale.Substring(0, 2));
            }
        }

    }
}
