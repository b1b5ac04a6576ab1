/*
 * Turns a Language value into the two-letter code sent as an API parameter.
 */
namespace MobileApp.Common.Enums
{
    public static class Extensions
    {
        public static string GetApiParameter(this Language value)
        {
            switch (value)
            {
                case Language.French:
                    return "fr";
                case Language.English:
                    return "en";
                case Language.German:
                    return "de";
                case Language.Italian:
                    return "it";
                case Language.Portuguese:
                    return "pt";
                // Any value not listed above falls back to "fr", the same result as French.
                default:
                    return "fr";
            }
        }
    }
}
