/*
 * Holds the JSON media type string as a shared constant.
 */
namespace Application.Shared.Formats
{
    public static class APIFormats
    {
        public const string ApplicationMediaType = "application/json";
    }
}
