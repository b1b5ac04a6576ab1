/*
 * Builds a calendar entry from a content title, a description and a date container, and puts
 * defaults in place of any missing value.
 */
using MobileApp.Common.ApiContainer;
using System;

namespace MobileApp.Common
{
    public class CalendarEvent
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTime Date { get; set; }
        public DateTime DateEnd { get; set; }

        /// <summary>
        /// Null or empty text leaves the empty string, and a missing start date becomes the current
        /// local time. A missing end date leaves DateEnd at DateTime.MinValue. contentDate must not
        /// be null, because its two parsed values are read unconditionally.
        /// </summary>
        public CalendarEvent(string contentTitle, string contentDescription, DataContentDate contentDate)
        {
            Title = string.Empty;
            Description = string.Empty;
            Date = DateTime.Now;

            if (!string.IsNullOrEmpty(contentTitle))
                Title = contentTitle;
            if (!string.IsNullOrEmpty(contentDescription))
                Description = contentDescription;
            if (contentDate.ValueDateTimeParsed.HasValue)
                Date = contentDate.ValueDateTimeParsed.Value;
            if (contentDate.ValueEndDateTimeParsed.HasValue)
                DateEnd = contentDate.ValueEndDateTimeParsed.Value;
        }
    }
}
