/*
 * Reads the current user's lessons, marks and presences for a date range from the local database
 * and joins them by lesson. It turns them into the lists the charts bind to and fetches the class
 * averages from the server on the way. The lists are built one after another, and each raises its
 * flag right after it is filled, so a view can show each part as it becomes ready. The flags are
 * never reset to false here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Infoobmen;
using Newtonsoft.Json;
using static MobileApp.Entity;

namespace MobileApp.ViewModels
{
    /// <summary>
    /// The statistics of the marks page for one period of the current pupil: averages by subject
    /// (the pupil's from the local marks, the class's from the server), absences by subject and by
    /// lesson, weekly averages, best and worst subjects. Each part raises its flag when it is ready.
    /// </summary>
    public class ChartsModel : BaseViewModel
    {
        public Period myCurrentPeriod;

        public List<DepartmentAndUserAverge> departmentAndUserAverge = new List<DepartmentAndUserAverge>();
        public List<DisciplineAbsence> disc_absences = new List<DisciplineAbsence>();
        public List<ThemeAbsence> theme_absences = new List<ThemeAbsence>();
        public List<AverageMark> period_averages = new List<AverageMark>();
        public List<ListMark> best_marks = new List<ListMark>();
        public List<ListMark> worst_marks = new List<ListMark>();

        /// <summary>The week of the period that holds today (or the period's last week).</summary>
        public int WeekNumber;
        /// <summary>The average of all the pupil's marks in the period, to two places.</summary>
        public double AvgAllMarks;

        bool avgDepLoad, absencesDisciplineLoad, absencesThemeLoad, avgLoad, otherDataLoad;
        public bool AvgDepLoad { get => avgDepLoad; set => SetProperty(ref avgDepLoad, value); }
        public bool AbsencesDisciplineLoad { get => absencesDisciplineLoad; set => SetProperty(ref absencesDisciplineLoad, value); }
        public bool AbsencesThemeLoad { get => absencesThemeLoad; set => SetProperty(ref absencesThemeLoad, value); }
        public bool AvgLoad { get => avgLoad; set => SetProperty(ref avgLoad, value); }
        public bool OtherDataLoad { get => otherDataLoad; set => SetProperty(ref otherDataLoad, value); }

        public async Task LoadData(DateTime? startdate, DateTime? enddate)
        {
            var user = AppSetting.Get.currentUser;
            // Without a user or either date nothing changes: the lists and flags keep their
            // earlier values.
            if (user == null || startdate == null || enddate == null)
                return;
            // The end is the day after enddate and is used as an exclusive bound, so a lesson at
            // 18:00 on the last day is still kept.
            DateTime start = startdate.Value.Date, end = enddate.Value.Date.AddDays(1);

            var db = AppSetting.Get.dbClassAsync;
            // Department and Active are filtered in the database query; the date range is applied
            // in memory after loading.
            var lessons = (await db.Table<Lesson>().Where(x => x.DepartmentId == user.DepartmentId && x.Active).ToListAsync())
                .Where(x => x.DateTime >= start && x.DateTime < end).ToList();
            // GroupBy guards against repeated ids by keeping the first title of each, so
            // ToDictionary cannot throw on a duplicate key.
            var disciplines = (await db.Table<Discipline>().ToListAsync()).GroupBy(x => x.Id).ToDictionary(x => x.Key, x => x.First().Title);
            // The join keeps only marks whose lesson is in the range; MarkTypeValueId is averaged
            // as the mark's value throughout.
            var marks = (await db.Table<MarkValue>().Where(x => x.UserId == user.Id && x.Active).ToListAsync())
                .Join(lessons, m => m.LessonId, l => l.Id, (m, l) => (mark: m, lesson: l)).ToList();
            // Every Presence row of the user on a lesson in the range counts as an absence,
            // ordered by lesson time.
            var absences = (await db.Table<Presence>().Where(x => x.UserId == user.Id).ToListAsync())
                .Join(lessons, p => p.LessonId, l => l.Id, (p, l) => (presence: p, lesson: l))
                .OrderBy(x => x.lesson.DateTime).ToList();
            // An id missing from the Discipline table gives an empty name.
            string Name(int disciplineId) => disciplines.TryGetValue(disciplineId, out var title) ? title : "";

            // By subject: the pupil's average against the class's.
            var department = await ClassAverages(user, start, enddate.Value.Date);
            // A subject the server sent no average for gets a class average of 0; the pupil's side
            // is rounded to two places, and the list is sorted by name.
            departmentAndUserAverge = marks.GroupBy(x => x.lesson.DisciplineId).Select(g => new DepartmentAndUserAverge
            {
                DisciplineId = g.Key,
                DisciplineName = Name(g.Key),
                AvgMarkPupil = Math.Round(g.Average(x => x.mark.MarkTypeValueId), 2),
                AvgMarkDepartment = department.FirstOrDefault(d => d.DisciplineId == g.Key)?.AvgMark ?? 0
            }).OrderBy(x => x.DisciplineName).ToList();
            AvgDepLoad = true;

            disc_absences = absences.GroupBy(x => x.lesson.DisciplineId).Select(g => new DisciplineAbsence
            {
                DisciplineId = g.Key,
                DisciplineName = Name(g.Key),
                AbsencesCount = g.Count()
            }).OrderByDescending(x => x.AbsencesCount).ToList();
            AbsencesDisciplineLoad = true;

            theme_absences = absences.Select(x => new ThemeAbsence
            {
                DisciplineId = x.lesson.DisciplineId,
                DisciplineName = Name(x.lesson.DisciplineId),
                Theme = x.lesson.Theme,
                LessonStartTime = x.lesson.DateTime
            }).ToList();
            AbsencesThemeLoad = true;

            // One point a week (weeks from Monday) that has marks.
            period_averages = marks.GroupBy(x => Monday(x.lesson.DateTime)).OrderBy(g => g.Key)
                .Select(g => new AverageMark { StartDate = g.Key, AvgMark = Math.Round(g.Average(x => x.mark.MarkTypeValueId), 2) }).ToList();
            AvgLoad = true;

            // Marks of 4 or more count as good and 2 or less as bad, so a 3 counts in neither.
            var bySubject = marks.GroupBy(x => x.lesson.DisciplineId).Select(g => new ListMark
            {
                Discipline = Name(g.Key),
                DisciplineMarkCount = g.Count(),
                DisciplineAvgMark = Math.Round(g.Average(x => x.mark.MarkTypeValueId), 2),
                BestMarksCount = g.Count(x => x.mark.MarkTypeValueId >= 4),
                BadMarksCount = g.Count(x => x.mark.MarkTypeValueId <= 2)
            }).ToList();
            // Keeps all subjects tied for the highest average; with no marks the list is empty and
            // Max is never called.
            best_marks = bySubject.Where(x => x.DisciplineAvgMark == bySubject.Max(y => y.DisciplineAvgMark)).OrderBy(x => x.Discipline).ToList();
            // Subjects already in best_marks are removed, so with a single subject, or with all
            // averages equal, worst_marks is empty.
            worst_marks = bySubject.Where(x => x.DisciplineAvgMark == bySubject.Min(y => y.DisciplineAvgMark)).Except(best_marks).OrderBy(x => x.Discipline).ToList();
            var lastDay = DateTime.Now.Date < enddate.Value.Date ? DateTime.Now.Date : enddate.Value.Date;
            // Counts whole weeks from the Monday of the start week. A start on a Wednesday and a
            // last day on the next Tuesday are 8 days from that Monday, so 8 / 7 + 1 = week 2. A
            // last day before the start gives 0.
            WeekNumber = lastDay < start ? 0 : (lastDay - Monday(start)).Days / 7 + 1;
            AvgAllMarks = marks.Count == 0 ? 0 : Math.Round(marks.Average(x => x.mark.MarkTypeValueId), 2);
            OtherDataLoad = true;
        }

        static DateTime Monday(DateTime date)
        {
            // DayOfWeek counts from Sunday, so Sunday (0) shifts back 6 days, Monday (1) by 0 and
            // Saturday (6) by 5.
            int shift = ((int)date.DayOfWeek + 6) % 7;
            return date.Date.AddDays(-shift);
        }

        /// <summary>
        /// The class's average by subject for the dates ("department.avgmark.get"); none without
        /// network.
        /// </summary>
        static async Task<List<DisciplineAverage>> ClassAverages(User user, DateTime start, DateTime end)
        {
            // Without a token no request is made, and every class average becomes 0.
            if (user.Login?.Token == null)
                return new List<DisciplineAverage>();
            var response = await DataSender.GetApiData(AppSetting.stringConnection + "department.avgmark.get/?token=" + user.Login.Token
                + "&departmentId=" + user.DepartmentId + "&startDate=" + start.ToString("dd.MM.yyyy") + "&endDate=" + end.ToString("dd.MM.yyyy"));
            // A missing response, a missing status, a reported error or an empty result all give
            // an empty list rather than an exception.
            if (response?.Action.APIStatus == null || response.Action.isHasError || string.IsNullOrEmpty(response.Action.Result))
                return new List<DisciplineAverage>();
            return JsonConvert.DeserializeObject<List<DisciplineAverage>>(response.Action.Result);
        }
    }
}
