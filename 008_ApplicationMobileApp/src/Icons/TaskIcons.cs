/*
 * Holds one-character strings for task icons: dates, lateness, rest days, scheduling and grid or
 * list views.
 */
namespace Application.MobileApp.Icons
{
    public static class TaskIcons
    {
        /// <summary>
        /// Private Use Area code points, meaningful only in a font that defines them.
        /// </summary>
        public const string CheckDateIcon = "\uE822";
        public const string DaysLateIcon = "\uE826";
        public const string EndDateIcon = "\uE82B";
        public const string GridViewIcon = "\uE825";
        public const string ListViewIcon = "\uE827";
        public const string NoSchedulingIcon = "\uE82A";
        public const string RestDaysIcon = "\uE828";
        public const string StartDateIcon = "\uE82C";
    }
}
