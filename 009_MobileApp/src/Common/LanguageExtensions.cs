/*
 * Maps a Language value to the two-letter code sent as an API parameter; any unlisted value falls
 * back to French's code.
 */
namespace MobileApp.Common;

using MobileApp.Common.Enums;

public static class LanguageExtensions
{
    public static string GetApiParameter(this Language value) => value switch
    {
        Language.French => "fr",
        Language.English => "en",
        Language.German => "de",
        Language.Italian => "it",
        Language.Portuguese => "pt",
        _ => "fr"
    };
}
