/*
 * One opening-hours range, held as time-of-day offsets plus a type tag; nothing here checks that
 * closing comes after opening.
 */
using System;
using ZalriFen.Frontend.Shared.Modules.Contact.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Contact.Models
{
    public class OfficeOpeningHourModel
    {
        public TimeSpan OpeningHour { get; set; }

        public TimeSpan ClosingHour { get; set; }

        public OpeningHourType OpeningHourType { get; set; }
    }
}
