/*
 * Builds a student's weekly timetable, marks and homework from the local SQLite store, after first
 * asking the app to refresh that store from the server when conditions allow. Construction starts
 * Init, which awaits UpdateData and then LoadFromGetawey. LoadFromGetawey reads the calendar,
 * schedules, week slots, lessons, marks and reference tables for the current user's department,
 * links them to each other, gives each week slot a date and works out when each homework is due.
 * It ends by calling SetModelWeek, which groups the dated slots by day for the week of the
 * selected date and publishes them in Data. IsLoad and IsBusy guard against overlapping refreshes
 * and loads, and a failure in either step leaves Data as an empty collection.
 */
using static MobileApp.Entity;
using MobileApp.Models;
using MobileApp.Views;
using Plugin.LocalNotifications;
using SQLite;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp.ViewModels
{
    public class QuabetecModel : BaseViewModel
    {
        /// <summary>
        /// Active lessons of the user's department, limited to lessons with no group or a group the
        /// user belongs to, with marks and bells attached during the load.
        /// </summary>
        List<Lesson> MyLesson;
        /// <summary>
        /// Week slots that got a computed date and passed the group check, each linked to its
        /// Schedule and any matching Lesson.
        /// </summary>
        List<ScheduleToWeek> MyScheduleToWeek;
        /// <summary>
        /// Start moments of the loaded lessons that have a bell, in date-then-bell order; cleared
        /// and rebuilt on every load.
        /// </summary>
        List<DateTime> timeLesson = new List<DateTime>();
        /// <summary>
        /// The user's memberships in department groups that are open-ended or end between now and
        /// the end of the last education period.
        /// </summary>
        List<DepartmentGroup> departamentGroups;
        /// <summary>
        /// Calendar entries for the user's institute, each with its DayType resolved; a non-null
        /// DayType keyword marks the date as special for homework due dates.
        /// </summary>
        public List<Calendar> Calendars;
        public List<Skud> SkudsUserEntrance;
        public List<DateTime> CurrentWeekDates;
        /// <summary>
        /// Bounds of the current period, or the load time for both when there is no current period.
        /// </summary>
        public DateTime start, end;
        /// <summary>
        /// One entry per lesson with homework text, recording the date the homework is due.
        /// </summary>
        public List<HomeWorkObj> MyHomeWork;
        public List<Presence> Presence;
        //Предметы
        public ObservableCollection<Grouping<DateTime, ScheduleToWeek>> Data;
        /// <summary>
        /// Init is async void, so the constructor returns before anything is loaded, and Data and
        /// the lists stay null until LoadFromGetawey fills them.
        /// </summary>
        public QuabetecModel()
        {
            Init();
        }

        /// <summary>
        /// The server refresh runs first so that the following load reads the updated local tables.
        /// </summary>
        private async void Init()
        {
            await UpdateData();
            await LoadFromGetawey();
        }

        /// <summary>
        /// Refreshes only on page 0, with an active network and when the main page asks for a
        /// reload; otherwise it returns without doing anything.
        /// </summary>
        public async Task UpdateData()
        {
            if (AppSetting.goPageId != 0)
                return;
            if (!AppSetting.activeNetwork)
                return;
            if (!MainPage.Get.quabetecReload)
                return;
            try
            {
                // IsLoad stops a second server refresh from starting while one is running.
                if (IsLoad == false)
                {
                    IsLoad = true;
                    await AppSetting.Get.UpdateAndReloadData();
                }
            }
            catch
            {
                // A failed refresh empties Data, but Init still goes on to LoadFromGetawey
                // afterwards.
                Data = new ObservableCollection<Grouping<DateTime, ScheduleToWeek>>();
            }
            finally { IsLoad = false; }
        }

        /// <summary>
        /// A call made while another load is running returns at once and does not wait for that
        /// load's result.
        /// </summary>
        public async Task LoadFromGetawey()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                var user = AppSetting.Get.currentUser;
                MainPage.Get.firstUserId = user.Id;

                #region Выбор календаря текущего Института
                var dayTypes = await AppSetting.Get.dbClassAsync.Table<DayType>().ToListAsync();

                var CurrentPeriod = await AppSetting.Get.GetCurrentPeriod();
                var EducationPeriods = await AppSetting.Get.GetPeriod(false);
                MyHomeWork = new List<HomeWorkObj>(); ;

                // Keeps the institute-wide entries (null DepartmentId) together with those for the
                // user's own department.
                Calendars = await AppSetting.Get.dbClassAsync
                    .Table<Entity.Calendar>()
                    .Where(x => x.InstituteId == user.Department.InstituteId && (x.DepartmentId == null || x.DepartmentId == user.DepartmentId))
                    .ToListAsync();

                foreach (var item in Calendars)
                {
                    item.DayType = dayTypes?.FirstOrDefault(x => x.Keyword == item.DateTypeKeyword);
                }
                #endregion

                #region Выбор расписания
                var Schedules = await AppSetting.Get.dbClassAsync
                    .Table<Schedule>()
                    .Where(x => x.DepartmentId == user.DepartmentId && x.Active)
                    .ToArrayAsync();


                MyScheduleToWeek = new List<ScheduleToWeek>();

                var templist = await AppSetting.Get.dbClassAsync.Table<ScheduleToWeek>().Where(x => x.Active).ToListAsync();
                // Only slots whose schedule is among the department's active schedules are kept,
                // which guarantees that each slot finds its Schedule in the linking loop below.
                foreach (var item in templist)
                {
                    if (Schedules.Any(x => x.Id == item.ScheduleId))
                    {
                        MyScheduleToWeek.Add(item);
                    }
                }
                #endregion

                #region Выгрузка оценок и дз
                // Last() throws when there are no education periods; the outer catch then leaves
                // Data empty.
                var lastDateInLastPeriod = EducationPeriods.Last().EndDate;
                departamentGroups = await AppSetting.Get.dbClassAsync.Table<DepartmentGroup>().Where(x => x.DepartmentId == user.DepartmentId && x.UserId == user.Id && (x.EndDate == null || (x.EndDate <= lastDateInLastPeriod && x.EndDate >= DateTime.Now))).ToListAsync();

                var lastPeriodDeparatmentGroup = departamentGroups.Where(d => d.EndDate <= lastDateInLastPeriod).ToList();

                MyLesson = await AppSetting.Get.dbClassAsync
                        .Table<Lesson>()
                        .Where(x => x.DepartmentId == user.DepartmentId && x.Active)
                        .ToListAsync();

                // A lesson with no group applies to the whole department; a group lesson is kept
                // only for the user's own groups.
                MyLesson = MyLesson.Where(x => x.DepartmentGroupId == null || departamentGroups.Any(t => t.Id == x.DepartmentGroupId)).ToList();

                start = CurrentPeriod?.StartDate ?? DateTime.Now;
                end = CurrentPeriod?.EndDate ?? DateTime.Now;

                var markValues = await AppSetting.Get.dbClassAsync
                        .Table<MarkValue>()
                        .Where(x => x.UserId == user.Id && x.Active)
                        .ToArrayAsync();
                // Attaches to each lesson the user's active marks for that lesson.
                for (int i = 0; i < MyLesson.Count; i++)
                {
                    MyLesson[i].Mark = markValues.Where(x => x.LessonId == MyLesson[i].Id).ToList();
                }
                #endregion

                #region Выгрузка планирование
                var periods = await AppSetting.Get.GetShiftPeriod();
                var Bells = await AppSetting.Get.dbClassAsync.Table<Bell>().ToArrayAsync();
                var Rooms = await AppSetting.Get.dbClassAsync.Table<Room>().ToArrayAsync();
                var Disciplines = await AppSetting.Get.dbClassAsync.Table<Discipline>().ToArrayAsync();
                var InstituteToDiscipline = await AppSetting.Get.dbClassAsync
                  .Table<InstituteToDiscipline>()
                  .Where(x => x.InstituteId == user.Department.InstituteId && x.Active == true)
                  .ToListAsync();
                var Teachers = await AppSetting.Get.dbClassAsync.Table<Teacher>().ToArrayAsync();
                if (Schedules.Count() > 0)
                    foreach (var item in Schedules)
                    {
                        // The discipline is reached through the InstituteToDiscipline link; if
                        // that link is missing, Discipline stays null and the slot later matches
                        // no lesson with a discipline.
                        item.Bell = Bells?.FirstOrDefault(x => x.Id == item.BellId);
                        item.InstituteToDiscipline = InstituteToDiscipline?.FirstOrDefault(x => x.Id == item.InstituteToDisciplineId);
                        item.Room = Rooms?.FirstOrDefault(x => x.Id == item.RoomId);
                        item.Period = EducationPeriods?.FirstOrDefault(x => x.Id == item.PeriodId);
                        item.Discipline = Disciplines?.FirstOrDefault(z => z.Id == InstituteToDiscipline?.FirstOrDefault(x => x.Id == item.InstituteToDisciplineId)?.DisciplineId);
                        item.Teacher = Teachers?.FirstOrDefault(x => x.Id == item.TeacherId);
                    }

                var keptSlots = new List<ScheduleToWeek>();
                if (MyScheduleToWeek.Count > 0)
                    foreach (var item in MyScheduleToWeek)
                    {
                        // Never null here, because of the filter on ScheduleId above.
                        item.Schedule = Schedules?.FirstOrDefault(x => x.Id == item.ScheduleId);
                        if (item.Schedule != null)
                        {
                            item.Schedule.DepartamentGroup = departamentGroups?
                                .FirstOrDefault(x => x.Id == item?.Schedule?.DepartmentGroupId);
                        }
                        // A date is computed only when the schedule's period has a start date and
                        // a shift period with the same ShortTitle exists; otherwise the slot is
                        // not added to keptSlots and drops out.
                        if (item.Schedule?.Period?.StartDate != null && periods.Any(x => x.ShortTitle == item.Schedule.Period.ShortTitle))
                        {
                            // Counts days from the shift period's start: week 2 with DayOrder 3
                            // gives (2 - 1) * 7 + 3 - 1 = 9 days after the start.
                            item.DateTime =
                                        periods
                                        .FirstOrDefault(x => x.ShortTitle == item.Schedule.Period.ShortTitle).StartDate
                                        .AddDays((item.EducationPeriodWeekNumber - 1) * 7 + item.Schedule.DayOrder % 7 - 1);

                            // Group slots survive only when the group is one of the user's
                            // memberships in the user's department.
                            if (item.Schedule.DepartmentGroupId == null || departamentGroups.Any(x => x.Id == item.Schedule.DepartmentGroupId && x.DepartmentId == user.DepartmentId))
                            {
                                keptSlots.Add(item);
                            }
                        }
                        // Picks the lesson with the same date, discipline, bell and group; when
                        // several match, the one with the highest Id wins.
                        item.Lesson =
                        MyLesson.Where(x => x.DateTime == item.DateTime
                        && x.DisciplineId == item?.Schedule?.Discipline?.Id
                        && x.BellId == item?.Schedule?.BellId
                        && x.DepartmentGroupId == item?.Schedule?.DepartmentGroupId)
                        .OrderByDescending(x => x.Id).FirstOrDefault();

                        item.InstituteToDisciplineId = item.Schedule.InstituteToDisciplineId;
                    }
                // From here on, only the dated and group-checked slots are left.
                MyScheduleToWeek = keptSlots;

                // Walks the slots in date order, so homework is recorded before the later slots
                // where it becomes due are reached.
                foreach (var item in MyScheduleToWeek.OrderBy(x => x.DateTime))
                {
                    try
                    {
                        if (item.Lesson != null)
                        {
                            // A lesson with no later slot for the same discipline and group gets
                            // no homework entry.
                            var nextLesson = MyScheduleToWeek.OrderBy(x => x.DateTime)
                                        .FirstOrDefault(d => d.DateTime > item.Lesson.DateTime && d.Schedule?.Discipline?.Id == item.Lesson.DisciplineId && d.Schedule?.DepartmentGroupId == item.Schedule.DepartmentGroupId);
                            if (nextLesson == null)
                                continue;
                            var equals = false;
                            // Ensures at most one homework entry per lesson.
                            var existingHomework = MyHomeWork.FirstOrDefault(x => x.LessonId == item.Lesson.Id);
                            if (existingHomework == null)
                            {
                                equals = true;
                            }

                            if (item.Lesson.HomeWork != null && item.Lesson.HomeWork != "" && equals)
                            {
                                // The due date starts as the date of the next slot of the same
                                // discipline and group.
                                var nextDateLesson = MyScheduleToWeek.Where(d => d.DateTime > item.Lesson.DateTime)
                                                            .OrderBy(x => x.DateTime).FirstOrDefault(c => c.Schedule?.Discipline?.Id == item.Lesson.DisciplineId
                                                           && c.Schedule?.DepartmentGroupId == item.Schedule.DepartmentGroupId).DateTime;
                                // Matches calendar entries by exact DateTime equality with the
                                // slot's date.
                                var calendarItem = Calendars.FirstOrDefault(d => d.CalendarDate == nextDateLesson);
                                if (calendarItem?.DayType?.Keyword != null)
                                {
                                    try
                                    {
                                        var lastItem = nextDateLesson;
                                        // Pushes the due date past marked dates: if the next slot
                                        // falls on a marked date and the slot a week later does
                                        // not, the homework is due on that later slot. If the
                                        // slots run out while every one is marked, the due date
                                        // stays on the last marked slot.
                                        while (lastItem.Date <= EducationPeriods.Last().EndDate)
                                        {
                                            ScheduleToWeek nextScheduleToWeek = MyScheduleToWeek.Where(d => d.DateTime > nextDateLesson)
                                                            .OrderBy(x => x.DateTime).FirstOrDefault(c => c.Schedule?.Discipline?.Id == item.Lesson.DisciplineId && c.Schedule?.DepartmentGroupId == item.Schedule.DepartmentGroupId);

                                            if (nextScheduleToWeek == null)
                                                break;
                                            var keyword = Calendars.FirstOrDefault(d => d.CalendarDate == nextScheduleToWeek.DateTime)?.DayType?.Keyword;
                                            if (keyword == null)
                                            {
                                                nextDateLesson = nextScheduleToWeek.DateTime;
                                                break;
                                            }
                                            else
                                            {
                                                nextDateLesson = nextScheduleToWeek.DateTime;
                                                lastItem = nextDateLesson;
                                            }

                                        }
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }

                                HomeWorkObj homework = new HomeWorkObj()
                                {
                                    LessonId = item.Lesson.Id,
                                    DisciplineId = item.Lesson.DisciplineId,
                                    DisciplineTitle = item.Schedule.Discipline.Title,
                                    HomeWork = item.Lesson.HomeWork,
                                    DateLesson = item.Lesson.DateTime,
                                    NextDateLesson = nextDateLesson,
                                    IsLoadHomeWork = item.Lesson.IsLoadHomework
                                };

                                MyHomeWork.Add(homework);
                            }

                        }
                        else
                        {
                            try
                            {
                                // Slots without a matching lesson get an empty placeholder, so
                                // item.Lesson is never null after this loop.
                                item.Lesson = new Lesson() { Theme = "", HomeWork = "" };
                                if (MyHomeWork.Count != 0)
                                {
                                    var latestHomework = MyHomeWork.OrderByDescending(d => d.NextDateLesson).FirstOrDefault();
                                    var latestDueDate = latestHomework?.NextDateLesson;
                                    // Looks for homework due on exactly this slot's date for the
                                    // same discipline; the group is not compared.
                                    if (latestDueDate != null && MyHomeWork.FirstOrDefault(m => m.NextDateLesson == item.DateTime 
                                    && m.DisciplineId == item.Schedule?.Discipline?.Id) != null)
                                    {
                                        HomeWorkObj newHomework = MyHomeWork.FirstOrDefault(m => m.NextDateLesson == item.DateTime && m.DisciplineId == item.Schedule.Discipline.Id);
                                        // The slot shows the homework on its due date; the
                                        // placeholder takes the homework's text, discipline and
                                        // due date, and its Id keeps the default value.
                                        item.Lesson = new Lesson()
                                        {
                                            HomeWork = newHomework.HomeWork,
                                            IsLoadHomework = newHomework.IsLoadHomeWork,
                                            DisciplineId = newHomework.DisciplineId,
                                            DateTime = newHomework.NextDateLesson
                                        };
                                        // The source slot's lesson is the same object that
                                        // MyLesson holds, so clearing it here also clears that
                                        // lesson's HomeWork in MyLesson, while the MyHomeWork
                                        // entry keeps the text.
                                        var oldSchedule = MyScheduleToWeek.FirstOrDefault(l => l.Lesson?.Id == newHomework.LessonId);
                                        if (oldSchedule != null)
                                        {
                                            oldSchedule.Lesson.HomeWork = "";
                                            oldSchedule.Lesson.IsLoadHomework = false;
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                var orderHW = MyHomeWork.OrderBy(d => d.NextDateLesson);

                for (int i = 0; i < MyLesson.Count; i++)
                {
                    // Gives each lesson its bell, for the ordering and start times below.
                    MyLesson[i].Bell = Bells?.FirstOrDefault(x => x.Id == MyLesson[i].BellId);
                }

                var listLesson = new List<Lesson>();
                // Orders by date and then by bell Id; lessons without a bell have a null key and
                // sort before the others on the same date.
                var orderedLessons = MyLesson.OrderBy(u => u.DateTime).ThenBy(u => u.Bell?.Id);
                listLesson = orderedLessons.ToList();

                #endregion

                #region Проход
                // The user's entrance records from the access system table.
                SkudsUserEntrance = await AppSetting.Get.dbClassAsync.Table<Skud>().Where(x => x.UserId == user.Id && x.TypeKeyword == "Entrance").ToListAsync();
                timeLesson.Clear();
                foreach (var item in listLesson)
                {
                    if (item.Bell != null)
                    {
                        // Uses the start time of the lesson's bell on the lesson's date, with any
                        // weekday-specific times that bell has.
                        timeLesson.Add(GetTimeLesson(item.Bell, item.DateTime.Date, true));
                    }
                }

                #endregion

                #region Присутствующий

                // Loads every presence record with a nonzero LessonId, without filtering by user.
                Presence = await AppSetting.Get.dbClassAsync.Table<Presence>().Where(g => g.LessonId != 0).ToListAsync();

                #endregion

                // Publishes the week that contains the date chosen in the date picker.
                await SetModelWeek(AppSetting.selDatePicker);
            }
            catch (Exception)
            {
                // Keeps Calendars non-null for readers, and leaves an empty Data after any failure
                // in the load.
                if (Calendars == null)
                    Calendars = new List<Calendar>();
                Data = new ObservableCollection<Grouping<DateTime, ScheduleToWeek>>();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Rebuilds CurrentWeekDates and replaces Data for the week containing the given date;
        /// reads MyScheduleToWeek, so LoadFromGetawey must have filled it first.
        /// </summary>
        public async Task SetModelWeek(DateTime date)
        {
            try
            {
                await Task.Delay(10);
                CurrentWeekDates = new List<DateTime>();
                // This moves the date back to Monday. For example, Wednesday (3) goes back 2 days.
                // Sunday (0) goes back 6 days, to the Monday of its week.
                date = date.AddDays(-1 * (((int)date.DayOfWeek + 6) % 7));

                // Keeps slots from the Monday up to but not including six days later, which is
                // Monday to Saturday when the date is at midnight. Slots are grouped by exact
                // DateTime and ordered by bell start and then end time.
                Data = new ObservableCollection<Grouping<DateTime, ScheduleToWeek>>(
                    from x in MyScheduleToWeek
                    where x.DateTime >= date
                    && x.DateTime < date.AddDays(6)
                    group x by x.DateTime into spGroup
                    select new Grouping<DateTime, ScheduleToWeek>(spGroup.Key, (from x in spGroup select x)
                    .OrderBy(zz => zz?.Schedule?.Bell?.StartTime).ThenBy(yy => yy?.Schedule?.Bell?.EndTime)));

                // Adds an empty group for each day of the week that has no slots; these groups are
                // appended after the filled ones, so Data is not necessarily in date order.
                foreach (var item in Entity.GetWeek(date))
                {
                    CurrentWeekDates.Add(item);
                    if (!Data.Any(x => x.Name.Date == item.Date))
                        Data.Add(new Grouping<DateTime, ScheduleToWeek>(item, new ObservableCollection<ScheduleToWeek>()));
                }

            }
            catch (Exception ex)
            {
                // The notification id comes from the current time: 12:34:56.789 gives 3400 + 560 +
                // 789 = 4749, so different moments can share an id.
                if (AppSetting.Get.catchForDebug)
                    CrossLocalNotifications.Current.Show("Отладка QuabetecModel (сообщение catch SetModelWeek)", ex.Message + " " + DateTime.Now.ToString(), DateTime.Now.Minute * 100 + DateTime.Now.Second * 10 + DateTime.Now.Millisecond);
            }
        }
        /// <summary>
        /// Combines a lesson date with a bell time: Tuesday to Friday use the bell's day-specific
        /// start or end time when it is set, and other days use the general times.
        /// </summary>
        public DateTime GetTimeLesson(Bell bell, DateTime? dateLesson, bool start)
        {
            TimeSpan? time;
            string week = dateLesson?.DayOfWeek.ToString();
            switch (week)
            {
                case "Tuesday":
                    if (start)
                        time = bell.StartDateTuesday ?? bell?.StartTime;
                    else
                        time = bell.EndDateTuesday ?? bell?.StartTime;
                    break;
                case "Wednesday":
                    if (start)
                        time = bell.StartDateWednesday ?? bell?.StartTime;
                    else
                        time = bell.EndDateWednesday ?? bell?.StartTime;
                    break;
                case "Thursday":
                    if (start)
                        time = bell.StartDateThursday ?? bell?.StartTime;
                    else
                        time = bell.EndDateThursday ?? bell?.StartTime;
                    break;
                case "Friday":
                    if (start)
                        time = bell.StartDateFriday ?? bell?.StartTime;
                    else
                        time = bell.EndDateFriday ?? bell?.StartTime;
                    break;
                // Covers Monday, Saturday, Sunday and a null date, since DayOfWeek.ToString()
                // gives English day names and a null date gives null.
                default:
                    if (start)
                        time = bell?.StartTime;
                    else
                        time = bell?.EndTime;
                    break;
            }
            // Throws InvalidOperationException when the date is null or no time could be resolved;
            // a Friday with no Friday start time and StartTime 09:00 gives that Friday at 09:00.
            return dateLesson.Value.Add(time.Value);
        }

        /// <summary>
        /// Returns the Id of the latest lesson of the discipline strictly before the given moment,
        /// or 0 when there is none. MyLesson is set only by LoadFromGetawey, so calling this
        /// earlier throws.
        /// </summary>
        public int GetPrevLessonId(DateTime disciplineDate, int disciplineId)
        {
            var PrevLesson = MyLesson.Where(i => i.DisciplineId == disciplineId && i.DateTime < disciplineDate).OrderByDescending(u => u.DateTime).ToList();
            if (PrevLesson.Count != 0)
            {
                return PrevLesson[0].Id;
            }
            return 0;
        }

    }
}
