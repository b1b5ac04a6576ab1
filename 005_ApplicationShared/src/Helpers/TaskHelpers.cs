/*
 * Computes the next date of a recurring task from a TaskRecurrence value. It adds days, months or
 * years with DateTime arithmetic, which keeps the time of day unchanged.
 */
using Domain.Enums;
using System;

namespace Application.Shared.Helpers
{
    public static class TaskHelpers
    {
        /// <summary>
        /// Daily, WorkDays, Weekly and Monthly are matched explicitly; every other value falls
        /// through to the yearly step.
        /// </summary>
        public static DateTime GetNextDate(this DateTime date, TaskRecurrence taskRecurrence)
        {
            if (taskRecurrence.Equals(TaskRecurrence.Daily))
            {
                return date.AddDays(1);
            }
            else if (taskRecurrence.Equals(TaskRecurrence.WorkDays))
            {
                // Friday plus three days lands on Monday, which skips the weekend.
                if (date.DayOfWeek.Equals(DayOfWeek.Friday))
                {
                    return date.AddDays(3);
                }
                else
                {
                    return date.AddDays(1);
                }
            }
            else if (taskRecurrence.Equals(TaskRecurrence.Weekly))
            {
                return date.AddDays(7);
            }
            else if (taskRecurrence.Equals(TaskRecurrence.Monthly))
            {
                // AddMonths clamps to the last day of the target month. For example, the 31st
                // followed by a 30-day month becomes the 30th.
                return date.AddMonths(1);
            }
            else // Year
            {
                // AddYears moves a leap day to the 28th of February in a non-leap year.
                return date.AddYears(1);
            }
        }
    }
}
