/*
 * Builds a day-grouped list of the current user's money movements from the local database, then
 * asks the server whether newer rows exist. LoadFromGetawey reads the user's active food
 * transactions and bill replenishments, makes spending negative, adds each replenishment as a
 * positive entry and groups everything by calendar day into Data. UpdateTable then sends the
 * highest known id of each table to AppSetting.Get.UpdateTable and reloads from the database when
 * either reply reports new data. IsBusy guards the database read and IsLoad marks the server
 * check.
 */
using static MobileApp.Entity;
using MobileApp.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileApp.ViewModels
{
    public class FoodModel : BaseViewModel
    {
        public List<FoodTransaction> foodTransactions;
        public List<BillReplenishment> billReplenishmebt;

        public ObservableCollection<Grouping<DateTime, FoodTransaction>> Data;
		public Command LoadItemsCommand { get; set; }

        public Command LoadDate { get; set; }

        public ObservableCollection<bool> Update;

        public FoodModel()
        {
            Update = new ObservableCollection<bool>();
            // This call is not awaited, so the constructor returns at once and Data is filled
            // later.
            LoadData();
        }

        public async void LoadData()
        {
            await LoadFromGetawey();
            await UpdateTable();
        }

        public async Task LoadFromGetawey()
        {
            // A second call made while a load is running returns at once and leaves Data as it
            // was.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                await AppSetting.Get.GetCurrentPeriod();
                User user = AppSetting.Get.currentUser;
                // Bills are read from the local table only when the user has none loaded yet.
                if (user.Bills.Count == 0)
                    user.Bills = AppSetting.Get.dbClass.Table<Bill>().Where(b => b.UserId == user.Id).ToList();
                Views.MainPage.Get.firstUserId = user.Id;

                List<FoodTransaction> FoodTransaction =
                    await AppSetting.Get.dbClassAsync.Table<FoodTransaction>()?.Where(x =>
                    x.UserId == user.Id && x.Active == true).ToListAsync();
                foodTransactions = FoodTransaction;

                List<BillReplenishment> billReplenishmebt =
                    await AppSetting.Get.dbClassAsync.Table<BillReplenishment>()?.Where(x =>
                    x.UserId == user.Id).ToListAsync();
                this.billReplenishmebt = billReplenishmebt;

                // Each call reads fresh rows, so a sum is never negated twice: spending shows as,
                // for example, -150 and a replenishment as +500.
                foreach (var el in foodTransactions)
				{
                    el.Sum = -el.Sum;
				}

                foreach(var el in billReplenishmebt)
				{
                    foodTransactions.Add(new FoodTransaction() { Sum = el.Sum, ProcessingDate = el.CreatedDate });
				}

                if (foodTransactions != null)
                    Data = new ObservableCollection<Grouping<DateTime, FoodTransaction>>(foodTransactions.GroupBy(x => { return x.ProcessingDate.Date; })
                    .Select(x => new Grouping<DateTime, FoodTransaction>(x.Key, x)));

            }
            catch (Exception)
            {
                // If any step fails, Data is set to an empty collection.
                Data = new ObservableCollection<Grouping<DateTime, FoodTransaction>>();
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task UpdateTable()
        {
            try
            {
                IsLoad = true;
                User cUser = AppSetting.Get.currentUser;
                string token = cUser.Login.Token;
                string userId = cUser.Id.ToString();
                bool ftUpdate = false;
                bool brUpdate = false;


                // The server receives the largest known id, for example 12 for ids 3, 7 and 12, or
                // -1 when nothing is loaded.
                int lastId = billReplenishmebt?.Count > 0 ? billReplenishmebt?.Max(x => x.Id) ?? -1 : -1;
                Infoobmen.UpdateTableResponse res = await AppSetting.Get.UpdateTable(new BillReplenishment(),
                            new Dictionary<string, string>
                            {
                                { "token", token },
                                { "userId", userId },
                                { "lastId", lastId.ToString() }
                            }).ConfigureAwait(true);
                brUpdate = res.needUpdate;

                lastId = foodTransactions?.Count > 0 ? foodTransactions?.Max(x => x.Id) ?? -1 : -1;
                res = await AppSetting.Get.UpdateTable(new FoodTransaction(),
                            new Dictionary<string, string>
                            {
                                { "token", token },
                                { "userId", userId },
                                { "lastId", lastId.ToString() }
                            }).ConfigureAwait(true);

                ftUpdate = res.needUpdate;
                
                await cUser.Update();

                // Replenishments are checked first, then transactions, and a single reload covers
                // both. With no catch here, a failed request skips the reload and only IsLoad is
                // reset.
                if (ftUpdate || brUpdate)
                    await LoadFromGetawey();
            }
            finally
            {
                IsLoad = false;
            }

        }

    }
}
