/*
 * Custom DateTime format strings; the quoted 'de' keeps its d from being read as a day specifier.
 */
namespace Application.Platform.Formats
{
    public static class DateFormats
    {
        public const string LargeDate = "dddd dd 'de' MMMM 'de' yyyy";

        public const string ShortDate = "yyyy-MM-dd";

        public const string ShortDateAndHour = "yyyy-MM-dd HH:mm:ss";
    }
}
