/*
 * Turns a task's dates into a colour and a day count, then into a Spanish label. GetColorAndDays
 * compares the start date, or the created date if there is none, and the deadline with a reference
 * day. It returns Gray before the start, Blue with no deadline and Red after the deadline.
 * Otherwise it returns Green, Yellow or Orange by the share of the start-to-deadline span still
 * left. GetDaysDescription turns that pair and the task status into pending or finished wording.
 */
using System;
using TaskColor = Domain.Enums.TaskColor;
using State = Domain.Enums.TaskStatus;

namespace Application.Platform.Helpers
{
    public static class TaskHelpers
    {
        public static (TaskColor, int) GetColorAndDays(
            DateTime createdDate,
            DateTime? startDate,
            DateTime? deadline,
            DateTime referenceDate)
        {
            // Only calendar days count: every date is cut to midnight, so each difference is a
            // whole number of days and the int casts lose nothing.
            referenceDate = referenceDate.Date;

            var taskStartDateValue = startDate.HasValue
                ? startDate.GetValueOrDefault().Date
                : createdDate.Date;

            // If the start is 3 days ahead, the result is (Gray, 3); because the start must be
            // strictly later, Gray days are always at least 1.
            if (taskStartDateValue > referenceDate)
            {
                var days = (int)(taskStartDateValue - referenceDate).TotalDays;

                return (TaskColor.Gray, days);
            }

            if (!deadline.HasValue)
            {
                return (TaskColor.Blue, 0);
            }

            var deadlineValue = deadline.Value.Date;

            var deadlineDays = (int)(deadlineValue - referenceDate).TotalDays;

            if (deadlineValue < referenceDate)
            {
                return (TaskColor.Red, deadlineDays);
            }

            // Here start ≤ reference ≤ deadline, so the span is never negative; zero means start
            // and deadline are both today, which returns (Green, 0) before the division.
            var totalDaysValue = (int)(deadlineValue - taskStartDateValue).TotalDays;
            if (totalDaysValue.Equals(0))
            {
                return (TaskColor.Green, deadlineDays);
            }

            // Integer division runs before the decimal cast, so the share is truncated: 8 days
            // left of a 10-day span gives 80 (Orange), 2 of 3 gives 66 (Yellow, not above 66), and
            // 3 of 10 gives 30 (Green).
            var percentageDaysValue = (decimal)(deadlineDays * 100 / totalDaysValue);
            if (percentageDaysValue > 66)
            {
                return (TaskColor.Orange, deadlineDays);
            }

            return (percentageDaysValue > 33 ? TaskColor.Yellow : TaskColor.Green, deadlineDays);
        }

        /// <summary>
        /// Blue takes precedence over the status and gives the unscheduled label; otherwise Pending
        /// picks the pending wording and every other status picks the finished wording, using the
        /// colour and days as given.
        /// </summary>
        public static string GetDaysDescription(
            int days,
            TaskColor taskColor,
            State taskState)
        {
            if (taskColor.Equals(TaskColor.Blue))
            {
                return "Sin agendar";
            }

            if (taskState.Equals(State.Pending))
            {
                return GetPendingDaysDescription(days, taskColor);
            }

            return GetFinishedDaysDescription(days, taskColor);
        }

        private static string GetFinishedDaysDescription(int days, TaskColor taskColor)
        {
            if (taskColor.Equals(TaskColor.Gray))
            {
                if (days <= 1)
                {
                    return "1 día antes de iniciar";
                }

                return $"{days} días antes de iniciar";
            }

            if (taskColor.Equals(TaskColor.Red))
            {
                // Red days are negative: -1 and above give the singular text, and -5 is negated to
                // print 5.
                if (days >= -1)
                {
                    return "1 día vencido";
                }

                return $"{days * -1} días vencidos";
            }

            if (days <= 0)
            {
                return "El día que vencía";
            }

            if (days == 1)
            {
                return "A 1 día de vencer";
            }

            return $"A {days} días de vencer";
        }

        private static string GetPendingDaysDescription(int days, TaskColor taskColor)
        {
            if (taskColor.Equals(TaskColor.Gray))
            {
                if (days <= 1)
                {
                    return "Inicia mañana";
                }

                return $"{days} días para iniciar";
            }

            if (taskColor.Equals(TaskColor.Red))
            {
                if (days >= -1)
                {
                    return "Venció ayer";
                }

                return $"{days * -1} días vencidos";
            }

            if (days <= 0)
            {
                return "Vence hoy";
            }

            if (days == 1)
            {
                return "Vence mañana";
            }

            return $"{days} días para vencer";
        }
    }
}
