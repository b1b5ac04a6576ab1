/*
 * Culture name used as the app's default idiom, Spanish as used in Spain.
 */
namespace Application.Platform.Formats
{
    public static class IdiomFormats
    {
        public const string DefaultIdiom = "es-ES";
    }
}
