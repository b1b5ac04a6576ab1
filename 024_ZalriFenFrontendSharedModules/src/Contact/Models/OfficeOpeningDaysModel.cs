/*
 * Groups an office's opening hours under a title, with each weekday mapping to a list of hour
 * ranges.
 */
using System;
using System.Collections.Generic;

namespace ZalriFen.Frontend.Shared.Modules.Contact.Models
{
    public class OfficeOpeningDaysModel
    {
        public string Title { get; set; }

        public Dictionary<DayOfWeek, List<OfficeOpeningHourModel>> OpeningDays { get; set; }
    }
}
