using System;

namespace MobileApp.Helpers
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// The date the server sends for an unset date or time.
        /// </summary>
        public static readonly DateTime MinDateTime = new DateTime(1900, 1, 1);

        public const string DefaultDateTimeFormat = "dd.MM.yyyy HH:mm";
    }
}
