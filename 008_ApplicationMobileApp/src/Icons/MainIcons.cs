/*
 * Holds one-character strings for navigation, arrow and sort icons.
 */
namespace Application.MobileApp.Icons
{
    public static class MainIcons
    { 
        /// <summary>
        /// Each code point lies in the Unicode Private Use Area, so it shows the intended glyph
        /// only in a font that defines it.
        /// </summary>
        public const string CollaboratorIcon = "\uE808";
        public const string DownArrowIcon = "\uE810";
        public const string LeftArrowIcon = "\uE82F";
        public const string LeaderIcon = "\uE800";
        public const string RightArrowIcon = "\uE80D";
        /// <summary>
        /// Sort icons come in pairs: AZ with ZA, down-date with up-date.
        /// </summary>
        public const string ShortByAZ = "\uE809";
        public const string ShortByDownDate = "\uE832";
        public const string ShortByUpDate = "\uE833";
        public const string ShortByZA = "\uE80A";
        public const string UpArrowIcon = "\uE807";
    }
}
