/*
 * Loads the current user's marks, and optionally their attendance, for one discipline from local
 * database tables. It turns them into flat display rows and groups those rows by period. The view
 * model builds each row as a TabelDetail and places the rows into named TabelDetailGroup
 * collections. It keeps both the flat list and the grouped list as bindable collections. The
 * constructor starts the first load, and the command repeats the same steps on later loads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using MobileApp;
using static MobileApp.Entity;
using Rg.Plugins.Popup.Services;

namespace MobileApp.ViewModels
{
    public class TabelDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Set once in the constructor and used to filter lessons to this discipline.
        /// </summary>
        private int disciplineId;
        public ObservableCollection<TabelDetail> tabelDetail { get; private set; } = new ObservableCollection<TabelDetail>();
        public ObservableCollection<TabelDetailGroup> tabelDetailGroup { get; private set; } = new ObservableCollection<TabelDetailGroup>();
        public Command LoadTabelDetailCommand { get; }
        public Command LoadDisciplineNameCommand { get; }
        public string disciplineName { get; set; }

        /// <summary>
        /// When false, attendance rows are skipped and only mark rows are produced.
        /// </summary>
        bool ShowPresence = true;

        /// <param name="showPresence">Признак отображения данных по посещаемости</param>
        public TabelDetailViewModel(int discId, bool showPresence)
        {
            disciplineId = discId;
            ShowPresence = showPresence;
            // The title is read synchronously from the local database before any loading starts.
            disciplineName = AppSetting.Get.dbClass.Table<Discipline>().FirstOrDefault(x => x.Id == disciplineId).Title;
            LoadTabelDetailCommand = new Command(async () => await ExecuteLoadTabelDetailCommand());
            // The first load starts on a worker thread from the constructor and is not awaited, so
            // the collections are filled after the view may already be bound to them.
            _ = Task.Run(async () => await ExecuteLoadTabelDetailCommand());
        }

        /// <summary>
        /// Rebuilds both collections from scratch: per lesson it appends attendance, then marks,
        /// and finally buckets all rows by period.
        /// </summary>
        async Task ExecuteLoadTabelDetailCommand()
        {
            try
            {
                IsBusy = true;
                // The same collection instances are cleared on each run, so the bound view
                // keeps observing them.
                tabelDetail.Clear();
                tabelDetailGroup.Clear();

                // Periods are only used at the end, for grouping.
                var allPeriods = await AppSetting.Get.GetShiftPeriod();
                var user = AppSetting.Get.currentUser;
                var token = user.Login.Token.ToString();

                // Marks are limited to the current user's active ones; the whole Presence table is
                // read and matched only by lesson id below.
                var myMarkValue = await AppSetting.Get.dbClassAsync.Table<MarkValue>()
                    .Where(x => x.UserId == user.Id && x.Active).ToListAsync();

                var myPresence = await AppSetting.Get.dbClassAsync.Table<Presence>().ToListAsync();

                // Lessons come newest first, so rows are appended in that order and each group
                // lists newer lessons before older ones.
                var allLesson = await AppSetting.Get.dbClassAsync.Table<Lesson>()
                        .Where(x => x.DepartmentId == user.DepartmentId && x.DisciplineId == disciplineId && x.Active == true)
                        .OrderByDescending(x => x.DateTime).ToListAsync();

                for (int i = 0; i < allLesson.Count; i++)
                {
                    allLesson[i].Mark = myMarkValue.Where(x => x.LessonId == allLesson[i].Id).ToList();

                    if (ShowPresence)
                    {
                        // Only the first presence record per lesson is shown; here markDate takes
                        // the lesson's DateTime while lessonDate takes the presence Date.
                        var myPresence1 = myPresence.FirstOrDefault(p => p.LessonId == allLesson[i].Id);
                        if (myPresence1 != null)
                            tabelDetail.Add(new TabelDetail
                            {
                                markValue = myPresence1.Value.ToString(),
                                markBgColor = Color.LightGray,
                                markDate = allLesson.FirstOrDefault(l => l.Id == myPresence1.LessonId).DateTime,
                                lessonDate = myPresence1.Date,
                                lessonTheme = allLesson[i].Theme
                            });
                    }
                    

                    if (allLesson[i].Mark.Count != 0 && allLesson[i].Mark != null)
                        foreach (var mark in allLesson[i].Mark)
                        {
                            // One row per mark, coloured by its mark type value id and dated by
                            // the lesson.
                            tabelDetail.Add(new TabelDetail
                            {
                                markValue = mark.MarkTypeValueId.ToString(),
                                markBgColor = ColorMark.GetMarkColor(mark.MarkTypeValueId),
                                markDate = mark.CreatedDate,
                                lessonDate = allLesson[i].DateTime,
                                lessonTheme = allLesson[i].Theme
                            });
                        }
                }

                // Periods are walked in reverse of the returned order. A row joins every period
                // whose inclusive range covers its lessonDate, so a lesson dated exactly on a
                // period's EndDate still falls inside it. Periods with no rows produce no group.
                foreach (var item in allPeriods.Reverse())
                {
                    var selected = tabelDetail.Where(t => t.lessonDate >= item.StartDate && t.lessonDate <= item.EndDate);
                    if (selected.Any())
                    {
                        // The group copies the matching rows when it is built, so later changes to
                        // tabelDetail don't reach it.
                        tabelDetailGroup.Add(new TabelDetailGroup(item.Title, selected));                       
                    }
                }
            }
            catch(Exception)
            {
                IsBusy = false;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Only raises the busy flag; it does not run the load itself.
        /// </summary>
        public void OnAppearing()
        {
            IsBusy = true;
        }
    }

    /// <summary>
    /// A single display row, holding either an attendance value or one mark, with its colour, the
    /// lesson theme and two dates.
    /// </summary>
    public class TabelDetail
    {
        public string markValue { get; set; }
        public Color markBgColor { get; set; }
        public string lessonTheme { get; set; }
        public DateTime lessonDate { get; set; }
        public DateTime markDate { get; set; }
    }


    /// <summary>
    /// A rows collection that also carries a header Name, so a list can show it as one group.
    /// </summary>
    public class TabelDetailGroup : ObservableCollection<TabelDetail>
    {
        public string Name { get; private set; }

        public TabelDetailGroup(string name) : base()
        {
            Name = name;
        }
        public TabelDetailGroup(string name, IEnumerable<TabelDetail> source) : base(source)
        {
            Name = name;
        }
    }
}
