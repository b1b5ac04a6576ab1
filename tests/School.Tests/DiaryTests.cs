using System;
using System.Linq;
using System.Threading.Tasks;
using MobileApp;
using MobileApp.ViewModels;
using Xunit;
using static MobileApp.Entity;

namespace School.Tests
{
    /// <summary>The timetable, the marks register and the statistics of one pupil.</summary>
    public class DiaryTests : SchoolTest
    {
        static readonly DateTime Sep = new DateTime(2025, 9, 1);

        /// <summary>
        /// Quarter 1 (from Wednesday 3 Sep) and 2 of class 10: Mathematics on Tuesdays, first bell;
        /// lessons on 9 Sep (mark 5, absence) and 10 Sep (mark 4), Russian on 16 Sep (mark 3).
        /// </summary>
        async Task School()
        {
            await Pupil();
            await Store(
                new Period { Id = 1, DepartmentId = 10, Title = "1 четверть", ShortTitle = "1", StartDate = Sep.AddDays(2), EndDate = new DateTime(2025, 10, 26), EducationPeriodTypeKeyword = "Quarter" },
                new Period { Id = 2, DepartmentId = 10, Title = "2 четверть", ShortTitle = "2", StartDate = new DateTime(2025, 11, 3), EndDate = new DateTime(2025, 12, 28), EducationPeriodTypeKeyword = "Quarter" },
                new Discipline { Id = 3, Title = "Математика" }, new Discipline { Id = 4, Title = "Русский язык" },
                new InstituteToDiscipline { Id = 30, InstituteId = 100, DisciplineId = 3, Active = true },
                new Bell { Id = 1, Title = "1 урок", StartTime = new TimeSpan(8, 30, 0), EndTime = new TimeSpan(9, 15, 0) },
                new Schedule { Id = 50, DepartmentId = 10, InstituteToDisciplineId = 30, BellId = 1, PeriodId = 1, DayOrder = 2, Active = true },
                new ScheduleToWeek { Id = 500, ScheduleId = 50, EducationPeriodWeekNumber = 2, Active = true },
                new Lesson { Id = 900, DepartmentId = 10, DisciplineId = 3, BellId = 1, PeriodId = 1, DateTime = Sep.AddDays(8), Theme = "Дроби", Active = true },
                new Lesson { Id = 901, DepartmentId = 10, DisciplineId = 3, BellId = 1, PeriodId = 1, DateTime = Sep.AddDays(9), Active = true },
                new Lesson { Id = 902, DepartmentId = 10, DisciplineId = 4, BellId = 1, PeriodId = 1, DateTime = Sep.AddDays(15), Active = true },
                new MarkValue { Id = 1, UserId = 1, LessonId = 900, MarkTypeValueId = 5, Active = true },
                new MarkValue { Id = 2, UserId = 1, LessonId = 901, MarkTypeValueId = 4, Active = true },
                new MarkValue { Id = 3, UserId = 1, LessonId = 902, MarkTypeValueId = 3, Active = true },
                new MarkValue { Id = 4, UserId = 1, LessonId = 902, MarkTypeValueId = 2, Active = false },
                new Presence { Id = 1, UserId = 1, LessonId = 900, DisciplineId = 3, Date = Sep.AddDays(8), Value = "Н" });
            MainPageShell();
        }

        [Fact]
        public async Task SCH_2_WeekShowsTheSlotOnItsDayWithLessonAndMarks()
        {
            await School();
            AppSetting.selDatePicker = Sep.AddDays(9);

            var vm = new QuabetecModel();
            await Until(() => vm.Data != null && !vm.IsBusy);

            Assert.Equal(Enumerable.Range(0, 7).Select(i => Sep.AddDays(7 + i)), vm.Data.Select(g => g.Name).OrderBy(d => d));
            var slot = Assert.Single(vm.Data.Single(g => g.Name == Sep.AddDays(8)).MyItem);
            Assert.Equal((900, "Математика", 5), (slot.Lesson.Id, slot.Schedule.Discipline.Title, slot.Lesson.Mark.Single().MarkTypeValueId));
        }

        [Fact]
        public async Task SCH_3_RegisterGroupsLessonsBySubjectAndPeriod()
        {
            await School();
            await Store(new MarkResult { Id = 1, UserId = 1, InstituteToDisciplineId = 30, PeriodId = 1, MarkTypeValueId = 5, Active = true },
                new Lesson { Id = 903, DepartmentId = 10, DisciplineId = 3, BellId = 1, PeriodId = 2, DateTime = new DateTime(2025, 11, 4), Active = true });

            var vm = new TabelModel();
            await Until(() => vm.Data != null && vm.ResultData != null && Server.LastQuery("Dictionary.MarkResultType.get") != null && !vm.IsLoad);

            var subject = Assert.Single(vm.Data);
            Assert.Equal("Математика", subject.Name.Title);
            Assert.Equal(new[] { "1:900,901", "2:903" }, subject.MyItem.Select(p => p.Name.ShortTitle + ":" + string.Join(",", p.MyItem.Select(l => l.Id))));
            Assert.Equal(5, vm.ResultData.Single().MyItem.Single().MyItem.Single().MarkTypeValueId);
        }

        [Fact]
        public async Task SCH_7_StatisticsAverageActiveMarksBySubjectAndWeek()
        {
            await School();
            Server.On("department.avgmark.get", q => new[] { new { DisciplineId = 3, AvgMark = 4.1 } });
            var vm = new ChartsModel();

            await vm.LoadData(Sep, new DateTime(2025, 10, 26));

            Assert.Equal(new[] { "Математика 4.5/4.1", "Русский язык 3/0" }, vm.departmentAndUserAverge.Select(x => $"{x.DisciplineName} {x.AvgMarkPupil}/{x.AvgMarkDepartment}"));
            Assert.Equal(new[] { 4.5, 3.0 }, vm.period_averages.Select(x => x.AvgMark.Value));
            Assert.Equal(("Математика", "Русский язык", 4.0), (vm.best_marks.Single().Discipline, vm.worst_marks.Single().Discipline, vm.AvgAllMarks));
            Assert.Equal(("Математика", 1, "Дроби"), (vm.disc_absences.Single().DisciplineName, vm.disc_absences.Single().AbsencesCount, vm.theme_absences.Single().Theme));
            Assert.True(vm.AvgDepLoad && vm.AbsencesDisciplineLoad && vm.AbsencesThemeLoad && vm.AvgLoad && vm.OtherDataLoad);
        }
    }
}
