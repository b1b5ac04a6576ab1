/*
 * Keeps the current user's access records (Skud) from the local database and a Monday-to-Sunday
 * week of dates for display. The constructor loads the local rows and then asks the server,
 * through AppSetting.Get.UpdateTable, whether newer ones exist, reloading when they do. IsBusy
 * guards the database read and IsLoad guards the server check.
 */
using static MobileApp.Entity;
using MobileApp.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MobileApp.ViewModels
{
    public class SkudModel : BaseViewModel
    {
        public List<Skud> allSkud;

        public DateTime start;

        public DateTime end;

        public List<DateTime> CurrentWeekDates;

        public SkudModel()
        {
            LoadData();
        }

        async void LoadData()
        {
            try
            {
                // Any failure in either step is swallowed here.
                await LoadFromGetawey();
                await UpdateData();
            }
            catch (Exception)
            {
            }
        }

        public async Task LoadFromGetawey()
        {
            if (IsBusy) return;

            IsBusy = true;

            try
            {
                List<Skud> skudList =
                     (await AppSetting.Get.dbClassAsync.Table<Entity.Skud>().ToListAsync()).Where(x =>
                     x.UserId == AppSetting.Get?.currentUser?.Id).ToList();

                // Rows are sorted by time and only one row is kept per exact timestamp, so two
                // records at 08:00:00.000 become one.
                allSkud = skudList.OrderBy(a => a.DateTime).ToLookup(p => p.DateTime.Ticks).Select(coll => coll.First()).ToList();

            }
            catch (Exception)
            {
                allSkud = new List<Skud>();
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task UpdateData()
        {
            try
            {
                // A check that is already running makes a second call return; IsLoad is still
                // cleared by the finally block.
                if (IsLoad) return;
                IsLoad = true;
                await Task.Delay(25);

                string token = AppSetting.Get.currentUser.Login.Token;
                string userId = AppSetting.Get.currentUser.Id.ToString();
                // For example, ids 4 and 9 send "9"; an empty or null list sends "-1".
                int lastId = allSkud?.Count > 0 ? allSkud.Max(x => x.Id) : -1;

                if ((await Task.Run(() => AppSetting.Get.UpdateTable(new Skud(),
                    new Dictionary<string, string>
                    {
                        { "userId", userId},
                        { "token",token},
                        { "lastId",lastId.ToString() }
                    }))).needUpdate)
                {
                    await LoadFromGetawey();
                }
            }
            finally
            {
                IsLoad = false;
            }
        }

        public async Task SetModelWeek(DateTime date)
        {
            try
            {
                await Task.Delay(10);
                // The list is replaced before filling, so an exception leaves it partly filled.
                CurrentWeekDates = new List<DateTime>();
                // Moves the date back to Monday, for example a Wednesday (DayOfWeek 3) minus 2
                // days. Sunday (0) goes back 6 days, to the Monday of its week.
                date = date.AddDays(-1 * (((int)date.DayOfWeek + 6) % 7));
                // The dates come from Entity.GetWeek, starting at the Monday computed above.
                foreach (DateTime dt in Entity.GetWeek(date))
                    CurrentWeekDates.Add(dt);
            }
            catch { }
        }
    }
}
