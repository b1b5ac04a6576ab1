/*
 * The timetable (QuabetecModel), the register (TabelModel) and the statistics (ChartsModel) of
 * pupil 1 are checked against the stored lessons of department 10 and discipline 1, together with
 * the pupil's active marks.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MobileApp;
using MobileApp.ViewModels;
using Xunit;
using static MobileApp.Entity;

namespace School.Tests
{
    /// <summary>The timetable, the marks register and the statistics of the stand-in school's pupil of 5 А.</summary>
    public class DiaryTests : SchoolTest
    {
        [Theory]
        [InlineData(2)]
        [InlineData(6)]
        public async Task SCH_2_WeekShowsMondaysLessonsWithTheirMarks(int pickedDay)
        {
            await LogIn();
            MainPageShell();
            // Whether the picked day is Wednesday (+2) or Sunday (+6), the week shown must be the
            // one starting on Monday.
            AppSetting.selDatePicker = Monday.AddDays(pickedDay);

            var vm = new QuabetecModel();
            await Until(() => vm.Data != null && !vm.IsBusy);

            Assert.Equal(GetWeek(Monday), vm.Data.Select(g => g.Name).OrderBy(d => d));
            var monday = vm.Data.Single(g => g.Name == Monday).MyItem.ToList();
            Assert.Equal(new[] { "Математика", "Русский язык", "Английский язык", "Физическая культура" }, monday.Select(x => x.Schedule.Discipline.Title));
            Assert.All(monday, x => Assert.StartsWith(x.Schedule.Discipline.Title + ": урок", x.Lesson.Theme));
            var marks = await AppSetting.Get.dbClassAsync.Table<MarkValue>().Where(x => x.UserId == 1 && x.Active).ToListAsync();
            // Each lesson's marks must be exactly user 1's active marks for that lesson, compared
            // by sorted Id.
            Assert.All(monday, x => Assert.Equal(marks.Where(m => m.LessonId == x.Lesson.Id).Select(m => m.Id).OrderBy(m => m), x.Lesson.Mark.Select(m => m.Id).OrderBy(m => m)));
        }

        [Fact]
        public async Task SCH_3_RegisterGroupsLessonsBySubjectAndQuarterWithTheQuarterMark()
        {
            await LogIn();
            MainPageShell();

            var vm = new TabelModel();
            await Until(() => vm.Data != null && vm.ResultData != null && !vm.IsBusy && !vm.IsLoad);

            var math = vm.Data.Single(g => g.Name.Title == "Математика");
            Assert.Equal(new[] { "1", "2" }, math.MyItem.Select(p => p.Name.ShortTitle));
            var lessons = await AppSetting.Get.dbClassAsync.Table<Lesson>().Where(x => x.DepartmentId == 10 && x.DisciplineId == 1).ToListAsync();
            // Each quarter's lessons, ordered by date, must match the stored lessons with that
            // PeriodId.
            Assert.All(math.MyItem, p => Assert.Equal(lessons.Where(l => l.PeriodId == p.Name.Id).OrderBy(l => l.DateTime).Select(l => l.Id), p.MyItem.Select(l => l.Id)));
            var marks = (await AppSetting.Get.dbClassAsync.Table<MarkValue>().Where(x => x.UserId == 1 && x.Active).ToListAsync())
                .Where(m => lessons.Any(l => l.Id == m.LessonId && l.PeriodId == math.MyItem[0].Name.Id)).ToList();
            var quarterMark = vm.ResultData.Single(g => g.Name.Title == "Математика").MyItem.Single(p => p.Name?.ShortTitle == "1").MyItem.Single();
            // The quarter mark is the average rounded away from zero: marks 4 and 5 give 4.5 and
            // then 5, where banker's rounding would give 4.
            Assert.Equal((int)Math.Round(marks.Average(m => m.MarkTypeValueId), MidpointRounding.AwayFromZero), quarterMark.MarkTypeValueId);
        }

        [Fact]
        public async Task SCH_7_StatisticsOfTheFirstQuarterBesideTheClassAverage()
        {
            await LogIn();
            // The first period returned by GetPeriod(false) serves as the first quarter.
            var quarter = (await AppSetting.Get.GetPeriod(false)).First();
            var vm = new ChartsModel();

            await vm.LoadData(quarter.StartDate, quarter.EndDate);

            var lessons = await AppSetting.Get.dbClassAsync.Table<Lesson>().Where(x => x.DepartmentId == 10 && x.DisciplineId == 1 && x.PeriodId == quarter.Id).ToListAsync();
            var marks = (await AppSetting.Get.dbClassAsync.Table<MarkValue>().Where(x => x.UserId == 1 && x.Active).ToListAsync()).Where(m => lessons.Any(l => l.Id == m.LessonId));
            var math = vm.departmentAndUserAverge.Single(x => x.DisciplineName == "Математика");
            // The pupil's average is rounded to two places; marks 4, 5 and 5 give 4.67.
            Assert.Equal(Math.Round(marks.Average(m => m.MarkTypeValueId), 2), math.AvgMarkPupil);
            Assert.InRange(math.AvgMarkDepartment, 2, 5);
            Assert.NotEqual(math.AvgMarkPupil, math.AvgMarkDepartment);
            // Физическая культура is on Monday's timetable but must have no row among the
            // averages.
            Assert.DoesNotContain(vm.departmentAndUserAverge, x => x.DisciplineName == "Физическая культура");
            // All five load flags must be set once LoadData returns.
            Assert.True(vm.AvgDepLoad && vm.AbsencesDisciplineLoad && vm.AbsencesThemeLoad && vm.AvgLoad && vm.OtherDataLoad);
        }
    }
}
