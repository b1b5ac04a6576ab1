/*
 * Pins the pure task helpers against fixed inputs: the color and day count derived from a task's
 * dates, the Spanish text built from them, a recurring task's next date, and capitalizing a
 * string's first character. All dates derive from the fixed Today, so results never depend on when
 * the tests run.
 */
using System;
using Application.Platform.Extensions;
using Domain.Enums;
using Xunit;
using PlatformTaskHelpers = Application.Platform.Helpers.TaskHelpers;
using SharedTaskHelpers = Application.Shared.Helpers.TaskHelpers;

namespace TaskApp.Layers.Tests
{
    public class HelperTests
    {
        /// <summary>
        /// At 15:30, the -10 hour shift on start dates gives 05:30 and the +5 hour shift on
        /// deadlines gives 20:30, both on the offset day. The expected counts therefore match whole
        /// calendar days, not elapsed hours.
        /// </summary>
        static readonly DateTime Today = new DateTime(2024, 3, 10, 15, 30, 0);

        // Offsets in days from Today; null = no date.
        [Theory]
        [InlineData(-5, 3, null, TaskColor.Gray, 3)]     // not started yet
        [InlineData(-5, null, null, TaskColor.Blue, 0)]  // no deadline
        [InlineData(-5, -10, -3, TaskColor.Red, -3)]     // overdue
        [InlineData(-5, null, 0, TaskColor.Green, 0)]    // no start date: counts from creation, 0 of 5 days left
        [InlineData(0, null, 0, TaskColor.Green, 0)]     // zero span
        [InlineData(-5, -3, 7, TaskColor.Orange, 7)]     // 7 of 10 days left
        [InlineData(-5, -6, 4, TaskColor.Yellow, 4)]     // 4 of 10
        [InlineData(-5, -8, 2, TaskColor.Green, 2)]      // 2 of 10
        public void GetColorAndDays_ClassifiesByDates(int created, int? start, int? deadline, TaskColor color, int days)
        {
            // With a 10-day span from start to deadline, 7 days left is Orange, 4 is Yellow and 2
            // is Green. A start still ahead is Gray with days until start, a passed deadline is
            // Red with negative days, and no deadline is Blue with 0.
            var result = PlatformTaskHelpers.GetColorAndDays(Today.AddDays(created),
                start.HasValue ? Today.AddDays(start.Value).AddHours(-10) : null,
                deadline.HasValue ? Today.AddDays(deadline.Value).AddHours(5) : null, Today);

            Assert.Equal((color, days), result);
        }

        /// <summary>
        /// A Blue task reads as unscheduled whatever its days. Pending texts count toward the start
        /// or deadline, while Finished texts tell how far from those dates the task was closed. The
        /// singular día is used only for exactly 1.
        /// </summary>
        [Theory]
        [InlineData(5, TaskColor.Blue, TaskStatus.Pending, "Sin agendar")]
        [InlineData(1, TaskColor.Gray, TaskStatus.Pending, "Inicia mañana")]
        [InlineData(3, TaskColor.Gray, TaskStatus.Pending, "3 días para iniciar")]
        [InlineData(-1, TaskColor.Red, TaskStatus.Pending, "Venció ayer")]
        [InlineData(-3, TaskColor.Red, TaskStatus.Pending, "3 días vencidos")]
        [InlineData(0, TaskColor.Green, TaskStatus.Pending, "Vence hoy")]
        [InlineData(1, TaskColor.Yellow, TaskStatus.Pending, "Vence mañana")]
        [InlineData(5, TaskColor.Orange, TaskStatus.Pending, "5 días para vencer")]
        [InlineData(1, TaskColor.Gray, TaskStatus.Finished, "1 día antes de iniciar")]
        [InlineData(4, TaskColor.Gray, TaskStatus.Finished, "4 días antes de iniciar")]
        [InlineData(-1, TaskColor.Red, TaskStatus.Finished, "1 día vencido")]
        [InlineData(-4, TaskColor.Red, TaskStatus.Finished, "4 días vencidos")]
        [InlineData(0, TaskColor.Green, TaskStatus.Finished, "El día que vencía")]
        [InlineData(1, TaskColor.Green, TaskStatus.Finished, "A 1 día de vencer")]
        [InlineData(3, TaskColor.Orange, TaskStatus.Finished, "A 3 días de vencer")]
        public void GetDaysDescription_ReadsColorStateAndDays(int days, TaskColor color, TaskStatus state, string expected) =>
            Assert.Equal(expected, PlatformTaskHelpers.GetDaysDescription(days, color, state));

        /// <summary>
        /// Monthly from the 31st clamps to the last day of the shorter next month, which is 29 in a
        /// leap February. WorkDays from a Friday skips the weekend to Monday.
        /// </summary>
        [Theory]
        [InlineData(TaskRecurrence.Daily, "2024-03-08", "2024-03-09")]    // Friday
        [InlineData(TaskRecurrence.WorkDays, "2024-03-08", "2024-03-11")] // Friday → Monday
        [InlineData(TaskRecurrence.WorkDays, "2024-03-07", "2024-03-08")]
        [InlineData(TaskRecurrence.Weekly, "2024-03-08", "2024-03-15")]
        [InlineData(TaskRecurrence.Monthly, "2024-01-31", "2024-02-29")]
        [InlineData(TaskRecurrence.Annually, "2024-03-08", "2025-03-08")]
        public void GetNextDate_StepsByRecurrence(TaskRecurrence recurrence, string date, string expected) =>
            Assert.Equal(DateTime.Parse(expected), SharedTaskHelpers.GetNextDate(DateTime.Parse(date), recurrence));

        /// <summary>
        /// Only the first character changes: é becomes É, and the rest, including a later capital,
        /// stays as it was.
        /// </summary>
        [Theory]
        [InlineData("projectId", "ProjectId")]
        [InlineData("a", "A")]
        [InlineData("éxito Total", "Éxito Total")]
        public void FirstCharToUpper_ChangesOnlyTheFirstCharacter(string input, string upper) =>
            Assert.Equal(upper, input.FirstCharToUpper());

        /// <summary>
        /// Assert.Throws matches the exact exception type, so null must throw ArgumentNullException
        /// itself and empty must throw plain ArgumentException.
        /// </summary>
        [Fact]
        public void FirstCharToUpper_RejectsNullAndEmpty()
        {
            Assert.Throws<ArgumentNullException>(() => ((string)null).FirstCharToUpper());
            Assert.Throws<ArgumentException>(() => "".FirstCharToUpper());
        }
    }
}
