/*
 * Stores periods straight into the local table for pupil 1 of department 10 and reads them back
 * through AppSetting's period queries. GetShiftPeriod moves a start date onto a Monday. GetPeriod
 * and GetCurrentPeriod filter by the pupil's department and by period type.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MobileApp;
using Xunit;
using static MobileApp.Entity;

namespace School.Tests
{
    /// <summary>The school periods the diary, the marks register and the charts are cut by.</summary>
    public class PeriodTests : SchoolTest
    {
        /// <summary>
        /// A Wednesday start steps back two days to that week's Monday, a Monday stays, and a
        /// Sunday start steps forward one day to the next Monday.
        /// </summary>
        [Theory]
        [InlineData("2025-09-03", "2025-09-01")] // Wednesday: back to Monday
        [InlineData("2025-09-01", "2025-09-01")] // Monday stays
        [InlineData("2025-09-07", "2025-09-08")] // Sunday: on to the next Monday
        public async Task ShiftPeriodStartsOnAMonday(string start, string shifted)
        {
            await Pupil();
            await Store(new Period { Id = 1, DepartmentId = 10, StartDate = DateTime.Parse(start), EndDate = new DateTime(2025, 10, 26), EducationPeriodTypeKeyword = "Quarter" });

            var period = Assert.Single(await AppSetting.Get.GetShiftPeriod());

            Assert.Equal(DateTime.Parse(shifted), period.StartDate);
        }

        [Fact]
        public async Task PeriodsOfTheClassTypeInOrderAndTheCurrentOne()
        {
            await Pupil();
            var today = DateTime.Now.Date;
            // Period 4 belongs to department 11 and must never appear. Period 3 is a HalfYear
            // covering both quarters.
            await Store(new Period { Id = 1, DepartmentId = 10, Title = "2", StartDate = today.AddDays(-5), EndDate = today.AddDays(5), EducationPeriodTypeKeyword = "Quarter" },
                new Period { Id = 2, DepartmentId = 10, Title = "1", StartDate = today.AddDays(-40), EndDate = today.AddDays(-10), EducationPeriodTypeKeyword = "Quarter" },
                new Period { Id = 3, DepartmentId = 10, Title = "I", StartDate = today.AddDays(-40), EndDate = today.AddDays(40), EducationPeriodTypeKeyword = "HalfYear" },
                new Period { Id = 4, DepartmentId = 11, Title = "other class", StartDate = today.AddDays(-1), EndDate = today.AddDays(1), EducationPeriodTypeKeyword = "Quarter" });

            // Only Quarter periods are returned here, ordered by start, so title 1, starting 40
            // days back, precedes title 2.
            Assert.Equal(new[] { "1", "2" }, (await AppSetting.Get.GetPeriod(false)).Select(x => x.Title));
            // With no argument the HalfYear is included and sorts between the two quarters.
            Assert.Equal(new[] { "1", "I", "2" }, (await AppSetting.Get.GetPeriod()).Select(x => x.Title));
            // The current period is the quarter containing today, even though the half year
            // contains today too.
            Assert.Equal("2", (await AppSetting.Get.GetCurrentPeriod()).Title);
            await AppSetting.Get.dbClassAsync.DeleteAsync<Period>(1);
            // With that quarter deleted none is current, although the half year still covers
            // today.
            Assert.Null(await AppSetting.Get.GetCurrentPeriod());
        }
    }
}
