/*
 * Loads users, their bills, departments and logins from the local database, builds carousel
 * profile cards and filters news for the current user. The constructor starts LoadFromGetawey
 * without awaiting it. That method attaches related rows to each User, then hands off to
 * FillDataUsers, which reorders Users and builds Profiles from them. UpdateData passes the current
 * user's id and token to AppSetting.Get.UpdateTable for News and calls FillDataNews when it
 * reports changes. IsBusy guards loading and IsLoad guards updating against overlapping calls.
 */
using static MobileApp.Entity;
using MobileApp.Infoobmen;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace MobileApp.ViewModels
{
    public class HomeViewModel : BaseViewModel
    {
        /// <summary>
        /// Коллекция пользователей
        /// </summary>
        public ObservableCollection<User> Users;
        /// <summary>
        /// Карточки пользователей для карусели
        /// </summary>
        public ObservableCollection<UserProfile> Profiles;
        /// <summary>
        /// список всех доступных новостей для пользователя
        /// </summary>
        public List<News> allNews;

        public HomeViewModel()
        {
            // Init is async void, so the constructor returns before loading ends and Users,
            // Profiles and allNews stay null until it completes.
            Init();
        }

        /// <summary>
        /// Инициализация
        /// </summary>
        private async void Init()
        {
            await LoadFromGetawey();
        }

        /// <summary>
        /// Загрузка данных из бд
        /// </summary>
        /// <returns></returns>
        public async Task LoadFromGetawey()
        {
            // A second call while a load is running returns at once instead of waiting for it.
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                List<User> dbUsers = await AppSetting.Get.dbClassAsync.Table<User>().ToListAsync();
                Users = new ObservableCollection<User>(dbUsers);

                // With no users and no current user, loading stops here and Profiles is never
                // built; finally still clears IsBusy. Otherwise the first stored user becomes
                // current if none is set.
                if (Users.Count == 0 && AppSetting.Get.currentUser == null)
                    return;
                else if (AppSetting.Get.currentUser == null)
                    await AppSetting.Get.SetCurrentUser(Users[0].Id);

                await AppSetting.Get.currentUser.Update();

                Bill[] Bills = await AppSetting.Get.dbClassAsync.Table<Bill>().ToArrayAsync();
                Department[] Department = await AppSetting.Get.dbClassAsync.Table<Department>().ToArrayAsync();
                List<Logins> dbLogins = await AppSetting.Get.dbClassAsync.Table<Logins>().ToListAsync();
                ObservableCollection<Logins> Logins = new ObservableCollection<Logins>(dbLogins);
                List<LoginToUser> dbLoginToUser = await AppSetting.Get.dbClassAsync.Table<LoginToUser>().ToListAsync();
                ObservableCollection<LoginToUser> LoginToUser = new ObservableCollection<LoginToUser>(dbLoginToUser);
                if(Users != null)
                    foreach (User item in Users)
                    {
                        // Each user gets every bill whose UserId matches, but only the first
                        // matching department.
                        item.Bills = Bills?.Where(x => x.UserId == item.Id).ToList() ?? default;
                        item.Department = Department?.FirstOrDefault(x => x.UserId == item.Id) ?? default;
                        // The login is found through the first LoginToUser row for the user. For
                        // example, user 5 linked to login 9 gets the Logins row with Id 9, and a
                        // user with no link row gets null.
                        item.Login = Logins?.Where(x => x?.Id == LoginToUser?.FirstOrDefault(xx => xx?.UserId == item?.Id)?.LoginId).FirstOrDefault() ?? default;
                    }

                // FillDataUsers runs on a pool thread and swallows its own exceptions, so failures
                // there never reach the catch below.
                await Task.Run(async () => await FillDataUsers());
            }
            catch (Exception e)
            {
                // Any failure leaves empty Users and allNews, while Profiles keeps whatever it
                // held before.
                Users = new ObservableCollection<User>();
                allNews = new List<News>();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Заполнение данных о пользователях
        /// </summary>
        /// <returns></returns>
        public async Task FillDataUsers()
        {
            try
            {
                List<LoginToUser> LoginToUser = await AppSetting.Get.dbClassAsync.Table<LoginToUser>().ToListAsync();

                List<LoginToUser> indexList = LoginToUser;

                ObservableCollection<User> t = new ObservableCollection<User>();
                foreach (var userId in indexList.Select(x => x.UserId).Distinct())
                {
                    // Users are reordered to follow the row order of LoginToUser. Users without
                    // a link row keep their place after the linked ones.
                    User linked = Users.FirstOrDefault(z => z.Id == userId);
                    if (linked != null)
                        t.Add(linked);
                }
                // User ids are deduplicated above, so each linked user is added once before the
                // unlinked ones are appended.
                foreach (User u in Users)
                    if (!t.Contains(u))
                        t.Add(u);

                Users = t;

                Profiles = new ObservableCollection<UserProfile>();
                foreach (User item in Users)
                {
                    // ShortName joins the first letters of surname and first name, so "Ivanova"
                    // and "Anna" give "IA". An empty or null name throws, and the empty catch
                    // leaves Profiles only partly filled. A missing bill of either type gives a
                    // balance of 0.
                    Profiles.Add(new UserProfile
                    {
                        Id = item.Id,
                        Name = item.FirstName,
                        Surname = item.Surname,
                        Patronumic = item.Patronumic,
                        ShortName = item.Surname.Substring(0, 1) + item.FirstName.Substring(0, 1),
                        DepartmentTitle = item.Department?.UserClass,
                        InstituteTitle = item.Department?.Title,
                        UserPictureUrl = "profile_placeholder",
                        BuffetMoney = item.Bills?.FirstOrDefault(x => x.BillType == "Buffet")?.Balance ?? 0,
                        DiningroomMoney = item.Bills?.FirstOrDefault(x => x.BillType == "Diningroom")?.Balance ?? 0,
                        AlgaMoney = 0.00F
                    });
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Загрузка и добавление всех новостей
        /// </summary>
        /// <returns></returns>
        public async Task FillDataNews()
        {
            try
            {
                User curUser = AppSetting.Get.currentUser;
                List<News> news = await AppSetting.Get.dbClassAsync.Table<News>().OrderByDescending(y => y.StartDate).ToListAsync();
                // News comes sorted newest StartDate first. A Parent login sees all visible news
                // for the user, and other login types see only items with IsParent equal to 0. A
                // null current user or login throws, and allNews keeps its old value.
                if ((await AppSetting.Get.dbClassAsync.Table<Logins>().FirstOrDefaultAsync(m => m.Id == curUser.Login.Id))?.Type == LoginType.Parent)
                    allNews = news.Where(x => x.UserId == curUser.Id && x.Visible == 1).ToList();
                else
                    allNews = news.Where(x => x.UserId == curUser.Id && x.Visible == 1 && x.IsParent == 0).ToList();
            }
            catch (Exception e)
            {
                
            }
        }

        /// <summary>
        /// Обновление данных
        /// </summary>
        /// <returns></returns>
        public async Task UpdateData()
        {
            // The update is skipped while news deletion is pending, without a network, or while
            // another update runs.
            if (AppSetting.needDelNews)
                return;
            if (!AppSetting.activeNetwork)
                return;
            if (IsLoad == true)
                return;
            try
            {
                IsLoad = true;

                User usr = AppSetting.Get.currentUser;
                if (usr != null)
                {
                    // There is no catch here, so a null Login or a failing UpdateTable reaches the
                    // caller after finally clears IsLoad.
                    string token = usr.Login.Token;
                    var resUpdate = await Task.Run(() => AppSetting.Get.UpdateTable(new News(), new Dictionary<string, string>()
                        { { "childId", usr.Id.ToString()}, { "token", token } }, null, false, false));

                    // News is refiltered only when the table update reports new data.
                    if (resUpdate.needUpdate)
                    {
                        await FillDataNews();
                    }
                }
            }
            finally
            {
                IsLoad = false;
            }
        }
    }
}
