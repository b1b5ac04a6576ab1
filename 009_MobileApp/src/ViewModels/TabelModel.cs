/*
 * Builds the marks and lessons view from the local database, then refreshes those tables from the
 * server. LoadFromGetawey joins schedule, discipline link, period, lesson and mark rows into two
 * nested groupings, discipline then period. UpdateData pulls each table through
 * AppSetting.Get.UpdateTable. The constructor starts Init without awaiting it, so the local
 * snapshot loads first and the sync runs after it. Nothing shown rebuilds Data or ResultData after
 * the sync, so refreshed rows appear on the next LoadFromGetawey. IsBusy and IsLoad each stop
 * overlapping runs of their own method.
 */
using static MobileApp.Entity;
using MobileApp.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace MobileApp.ViewModels
{
    public class TabelModel : BaseViewModel
    {
        /// <summary>
        /// For each discipline, one group per period holding that discipline's lessons dated inside
        /// the period.
        /// </summary>
        public ObservableCollection<Grouping<Discipline, Grouping<Period, Lesson>>> Data;
        /// <summary>
        /// For each discipline, the user's mark results grouped by period.
        /// </summary>
        public ObservableCollection<Grouping<Discipline, Grouping<Period, MarkResult>>> ResultData;
        public List<MarkResult> markResults;
        public List<Presence> Presence;
    public TabelModel()
        {
            // Not awaited, so Data and ResultData are still null when the constructor returns.
            Init();
        }
        async Task Init()
        {
                await LoadFromGetawey();
            await UpdateData();
        }
        public async Task LoadFromGetawey()
        {
            // A second call while a load is running returns at once; the finally below clears the
            // flag.
            if (IsBusy)
                return;
            try
            {
                IsBusy = true;
                try
                {
                    var period = await AppSetting.Get.GetShiftPeriod();
                    var SelectedPeriod = await AppSetting.Get.GetShiftCurrentPeriod();
                    var user = AppSetting.Get.currentUser;
                    var InstituteToDisciplineId = await AppSetting.Get.dbClassAsync.Table<InstituteToDiscipline>().ToListAsync();
                    var discipline = await AppSetting.Get.dbClassAsync.Table<Discipline>().ToArrayAsync();
                    var schedule = await AppSetting.Get.dbClassAsync.Table<Schedule>().Where(x => x.DepartmentId == user.DepartmentId && x.Active == true).ToArrayAsync();
                    var allMarkResult = await AppSetting.Get.dbClassAsync.Table<MarkResult>().Where(x => x.UserId == user.Id && x.Active == true).ToListAsync();
                    var allMarkResultType = await AppSetting.Get.dbClassAsync.Table<MarkResultType>().ToListAsync();

                    foreach (var item in schedule)
                    {
                        item.Period = period?.FirstOrDefault(x => x.Id == item.PeriodId);
                        // Discipline is found through the link table: the schedule's
                        // InstituteToDisciplineId selects a link row, whose DisciplineId selects
                        // the Discipline. If either lookup misses, Discipline becomes null.
                        item.Discipline = discipline?.FirstOrDefault(z => z.Id == InstituteToDisciplineId?.FirstOrDefault(x => x.Id == item.InstituteToDisciplineId)?.DisciplineId);
                    }
                    // Only schedule rows with a resolved discipline remain, so only these
                    // disciplines appear as outer groups.
                    schedule = schedule.Where(x => x.Discipline != null).ToArray();

                    var allMarkValue = await AppSetting.Get.dbClassAsync.Table<MarkValue>().Where(x => x.UserId == user.Id && x.Active == true).ToListAsync();
                    var allLesson = await AppSetting.Get.dbClassAsync.Table<Lesson>().Where(x => x.DepartmentId == user.DepartmentId).ToListAsync();

                    foreach (var item in allMarkResult)
                    {
                        item.MarkResultType = allMarkResultType?.FirstOrDefault(x => x?.Keyword == item.MarkResultTypeKeyword);
                        // Falls back to 0 when the link row is missing.
                        item.DisciplineId = InstituteToDisciplineId?.FirstOrDefault(x => x?.Id == item.InstituteToDisciplineId)?.DisciplineId ?? 0;
                    }
                    markResults = allMarkResult;
                    foreach (var item in allLesson)
                    {
                        item.Discipline = discipline?.FirstOrDefault(x => x.Id == item.DisciplineId);
                        // Mark is assigned only when at least one value matches; otherwise it
                        // keeps its previous value.
                        if (allMarkValue.Count > 0 && allMarkValue.Any(x => x.LessonId == item.Id))
                            item.Mark = allMarkValue.Where(x => x.LessonId == item.Id).ToList();
                        item.Period = period.FirstOrDefault(x => x.Id == item.PeriodId);
                    }
                    Presence = await AppSetting.Get.dbClassAsync.Table<Presence>().ToListAsync();
                    var periods = await AppSetting.Get.dbClassAsync.Table<Period>().ToListAsync();
                    var newPeriodIndex = new List<Period>();
                    // The user's education-period type comes first, in table order, followed by
                    // every other period. For example, A (type X), B (type Y) and C (type X) with
                    // the user on X give the order [A, C, B].
                    newPeriodIndex = periods.Where(x => x.EducationPeriodTypeKeyword == user.Department.EducationPeriodTypeKeyWord).ToList();
                    foreach (var item in periods)
                    {
                        if (item.EducationPeriodTypeKeyword != user.Department.EducationPeriodTypeKeyWord)
                            newPeriodIndex.Add(item);
                    }

                    // Disciplines come from the distinct schedule pairs, and every Discipline
                    // object comes from the one discipline array, so grouping by instance leaves
                    // one outer group per discipline. Inner groups cover all mark results keyed by
                    // their period in newPeriodIndex, with a null key when it is not found. They
                    // are ordered by index there, with unknown periods last at int.MaxValue, and
                    // filtered to this discipline, so a discipline can get empty period groups.
                    ResultData = new ObservableCollection<Grouping<Discipline, Grouping<Period, MarkResult>>>(schedule.Select(x => new { x.Discipline, x.Period }).Distinct().GroupBy(g => g.Discipline)
                                      .Select(d => new Grouping<Discipline, Grouping<Period, MarkResult>>(
                                              d.Key,
                                              allMarkResult.GroupBy(j => newPeriodIndex.FirstOrDefault(f => f.Id == j.PeriodId))
                                              .OrderBy(x => { var num = newPeriodIndex.IndexOf(x.Key); if (num >= 0) return num; return int.MaxValue; })
                                              .Select(pp => new Grouping<Period, MarkResult>(pp.Key, pp.Where(z => z.DisciplineId == d.Key.Id))))
                                          ).ToList()
                                      );

                    // Only lessons with a period are used, sorted by discipline title and then
                    // date. They are grouped by their shared Period instance and kept when dated
                    // between StartDate and EndDate inclusive and belonging to this discipline.
                    Data = new ObservableCollection<Grouping<Discipline, Grouping<Period, Lesson>>>(schedule.Select(x => new { x.Discipline, x.Period }).Distinct().GroupBy(g => g.Discipline)
                         .Select(d => new Grouping<Discipline, Grouping<Period, Lesson>>(
                                 d.Key,
                                                 allLesson.Where(x => x.Period != null).OrderBy(x => x.Discipline?.Title).ThenBy(x => x.DateTime).GroupBy(gg => gg.Period)
                                                .Select(pp => new Grouping<Period, Lesson>(pp.Key, pp.Where(z => (z.DateTime >= pp.Key.StartDate && z.DateTime <= pp.Key.EndDate) && z.DisciplineId == d.Key.Id))))
                             ).ToList()
                         );

                }
                catch (Exception e)
                {
                    // On any failure Data and markResults are reset to empty, while ResultData and
                    // Presence keep their earlier values.
                    Data = new ObservableCollection<Grouping<Discipline, Grouping<Period, Lesson>>>();
                    markResults = new List<MarkResult>();
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Runs nine table updates in sequence, each awaited before the next.
        /// </summary>
        public async Task UpdateData()
        {
            try
            {

                if (IsLoad)
                    return;
                // With try/finally and no catch, any exception reaches the caller, and IsLoad is
                // reset first.
                IsLoad = true;
                // currentUser and its Login must already be set.
                var token = AppSetting.Get.currentUser.Login.Token;
                var departmentId = AppSetting.Get.currentUser.DepartmentId.ToString();
                var UserId = AppSetting.Get.currentUser.Id.ToString();
                await AppSetting.Get.UpdateTable(
                       new Discipline(),
                       new Dictionary<string, string>() { { "token", token }, { "departmentId", departmentId } },
                       null, false);


                await AppSetting.Get.UpdateTable(
                       new Lesson(),
                       new Dictionary<string, string>() { { "token", token }, { "departmentId", departmentId } },
                       null, false);
                
                await AppSetting.Get.UpdateTable(
                       new InstituteToDiscipline(),
                       new Dictionary<string, string>() { { "token", token }, { "departmentId", departmentId } },
                       null, false);

                await AppSetting.Get.UpdateTable(
                       new Schedule(),
                       new Dictionary<string, string>() { { "token", token }, { "departmentId", departmentId } },
                       null, false);

                await AppSetting.Get.UpdateTable(
                       new ScheduleToWeek(),
                       new Dictionary<string, string>() { { "token", token }, { "departmentId", departmentId } },
                       null, false);

                await AppSetting.Get.UpdateTable(
                       new Calendar(),
                       new Dictionary<string, string>() { { "token", token }, { "departmentId", departmentId } },
                       null, false);

                // The mark tables are filtered by user, while the tables above are filtered by
                // department.
                await AppSetting.Get.UpdateTable(
                       new MarkResult(),
                       new Dictionary<string, string>() { { "token", token }, { "userId", UserId } },
                       null, false);

                await AppSetting.Get.UpdateTable(
                       new MarkValue(),
                       new Dictionary<string, string>() { { "token", token }, { "userId", UserId } },
                       null, false);

                await AppSetting.Get.UpdateTable(
                       new MarkResultType(),
                       new Dictionary<string, string>() { { "token", token }, { "userId", UserId } },
                       null, false);

            }
            finally
            {
                IsLoad = false;
            }
        }


    }
}
