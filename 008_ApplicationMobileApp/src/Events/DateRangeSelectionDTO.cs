/*
 * Holds a start date and a deadline, both set once by the constructor.
 */
using System;

namespace Application.MobileApp.Events
{
    public class DateRangeSelectionDTO
    {
        public DateTime Deadline { get; private set; }
        public DateTime StartDate { get; private set; }


        /// <summary>
        /// Takes the deadline before the start date; swapped arguments of the same type still
        /// compile.
        /// </summary>
        public DateRangeSelectionDTO(DateTime deadline, DateTime startDate)
        {
            Deadline = deadline;
            StartDate = startDate;
        }
    }
}
