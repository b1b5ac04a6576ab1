using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Infoobmen;
using SQLite;
using Xamarin.Forms;
using static MobileApp.Entity;

namespace MobileApp
{
    /// <summary>
    /// The state of the app and its sync engine: the local database, the pupil shown, the logins,
    /// and the calls that bring the server's tables into the database.
    /// </summary>
    public class AppSetting
    {
        public static AppSetting Get { get; } = new AppSetting();

        /// <summary>
        /// Base address of the school API; SCHOOL_API_URL points it elsewhere (a local stand-in).
        /// </summary>
        public static string stringConnection => Environment.GetEnvironmentVariable("SCHOOL_API_URL") ?? "https://api.school-diary.example/api/";

        /// <summary>Set by Connection.IsAvailable; requests are not sent while it is false.</summary>
        public static bool activeNetwork;
        /// <summary>The last service message shown to the user.</summary>
        public static string apiStatus = "";
        /// <summary>The day the diary pages show.</summary>
        public static DateTime selDatePicker = DateTime.Now.Date;
        public static OSAppTheme appTheme = OSAppTheme.Unspecified;
        /// <summary>Page and child a tapped notification asks for (0: none).</summary>
        public static int goPageId;
        public static int goUserId;
        /// <summary>Set while the background service asks for pushes: errors are not toasted then.</summary>
        public static bool callPushService;
        /// <summary>Set while a push is handled, so a second push waits its turn.</summary>
        public static bool UpdateBusy;
        public static bool needUpdateData = true;
        /// <summary>Set while the news are reloaded from scratch.</summary>
        public static bool needDelNews;
        /// <summary>Version of the local database layout.</summary>
        public static int base_version = 1;
        /// <summary>Notify every child, whatever its subscription.</summary>
        public static bool sub_Temp;
        public static string os = Environment.OSVersion.ToString();
        public static string device = Environment.MachineName;
        public static string manufacturer = "";
        public static string idiom = "";
        /// <summary>Styles laid over the card payment form of the Alga account.</summary>
        public static string algaCSS = "body{background:#f7f7f7;font-family:sans-serif;}";

        /// <summary>Progress lines of the log-in, shown on the login page.</summary>
        public ObservableCollection<string> status { get; } = new ObservableCollection<string>();
        /// <summary>Show caught errors as notifications.</summary>
        public bool catchForDebug;
        public User currentUser;

        MyFont myFont;
        MyColor myColor;
        public MyFont MyFont => myFont ?? (myFont = new MyFont());
        public MyColor MyColor => myColor ?? (myColor = new MyColor());

        public SQLiteConnection dbClass => DbClass.GetConnection();
        public SQLiteAsyncConnection dbClassAsync => DbClass.GetAsyncConnection();

        /// <summary>The login the current pupil belongs to.</summary>
        public Logins LoginStudent => currentUser?.Login;

        /// <summary>
        /// A centred message for a page with nothing to show.
        /// </summary>
        public static StackLayout GetStackPageNotLoad(string text)
        {
            var stack = new StackLayout { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            stack.Children.Add(new Label { Text = text, FontSize = 16, TextColor = Color.Gray, HorizontalTextAlignment = TextAlignment.Center });
            return stack;
        }

        #region Sync

        /// <summary>
        /// Asks the server for the rows of one table (parametrs are the query: token, userId,
        /// departmentId, lastId…) and writes them to the local table. checkNetwork probes the
        /// server first; userId says whose data it is (kept in UpdateTableLog). An error or no
        /// network gives an empty response (needUpdate false).
        /// </summary>
        public async Task<UpdateTableResponse> UpdateTable(APISync type, Dictionary<string, string> parametrs, int? userId = null, bool first = false, bool checkNetwork = false)
        {
            if (checkNetwork)
                await Connection.IsAvailable();
            var response = await new DataSender().Import(type, parametrs, first);
            if (response.result != null && !(type is Push))
                await dbClassAsync.InsertAsync(new UpdateTableLog { Method = type.Method, UserId = userId, Date = DateTime.Now, Count = response.result.Count });
            return response;
        }

        /// <summary>
        /// Logs in: the server answers "User.Logins.get" with the login (id, token, type) and
        /// "User.User.get" with its pupils; both are stored with their links and the pupils' data
        /// is loaded. The first pupil becomes current.
        /// </summary>
        public async Task<APIStatus> LogIn(string login, string password)
        {
            status.Clear();
            if (!activeNetwork)
                await Connection.IsAvailable();
            if (!activeNetwork)
                return new APIStatus("Сервис временно не доступен", 0);

            status.Add("Авторизация...");
            var answer = await RequestLogin(login, password, null);
            if (answer == null)
                return new APIStatus("Ошибка авторизации", 0);
            if (answer.Action.isHasError)
            {
                status.Clear();
                return answer.Action.APIStatus;
            }
            var logins = await StoreLogin(answer.Action.Result, login, password);
            if (logins == null)
                return new APIStatus("Ошибка авторизации", 0);

            status.Add("Загрузка списка учащихся...");
            var users = (await UpdateTable(new User(), new Dictionary<string, string> { { "token", logins.Token } })).result?.Cast<User>().ToList() ?? new List<User>();
            foreach (var user in users)
            {
                if (await dbClassAsync.Table<LoginToUser>().FirstOrDefaultAsync(x => x.LoginId == logins.Id && x.UserId == user.Id) == null)
                    await dbClassAsync.InsertAsync(new LoginToUser { LoginId = logins.Id, UserId = user.Id });
            }
            foreach (var user in users)
            {
                status.Add("Загрузка данных: " + user.FIO);
                await LoadUserData(user.Id, logins.Token);
            }
            if (users.Count > 0)
                await SetCurrentUser(users[0].Id);
            status.Add("Готово");
            return answer.Action.APIStatus;
        }

        /// <summary>
        /// Logs in again with the stored login and password so the stored token stays valid.
        /// Returns the token to use (possibly a new one, which is stored), or null when the server
        /// cannot be asked or refuses the login.
        /// </summary>
        public async Task<string> CheckUpdateToken(string login, string password, string token)
        {
            if (!activeNetwork)
                return null;
            var answer = await RequestLogin(login, password, token);
            if (answer == null || answer.Action.isHasError)
                return null;
            return (await StoreLogin(answer.Action.Result, login, password))?.Token;
        }

        Task<BasicResponse> RequestLogin(string login, string password, string token)
        {
            var parametrs = new Dictionary<string, string> { { "login", Uri.EscapeDataString(login ?? "") }, { "password", Uri.EscapeDataString(password ?? "") } };
            if (token != null)
                parametrs.Add("token", token);
            return new ProcessingClient().Infoobmen(new BasicRequest { Action = new BasicAction { Element = new Logins(), Parametr = parametrs } });
        }

        /// <summary>
        /// Stores the login of a reply with the password it was asked with; a changed token of a
        /// known login replaces the stored one.
        /// </summary>
        async Task<Logins> StoreLogin(string result, string login, string password)
        {
            // Written once, with the password: a start-up call reading the logins meanwhile finds a whole row.
            var logins = string.IsNullOrEmpty(result) ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<List<Logins>>(result)?.FirstOrDefault();
            if (logins == null)
                return null;
            logins.Login = login;
            logins.Password = password;
            await dbClassAsync.InsertOrReplaceAsync(logins);
            if (currentUser?.Login?.Id == logins.Id)
                currentUser.Login = logins;
            return logins;
        }

        /// <summary>
        /// Loads everything the pages of one pupil show: the pupil's own tables, then the tables
        /// of the pupil's class and the dictionaries.
        /// </summary>
        async Task LoadUserData(int userId, string token)
        {
            var byUser = new Dictionary<string, string> { { "userId", userId.ToString() }, { "token", token } };
            await UpdateTable(new Department(), byUser, userId, true);
            var department = await dbClassAsync.Table<Department>().FirstOrDefaultAsync(x => x.UserId == userId);
            foreach (APISync table in new APISync[] { new Bill(), new DepartmentGroup(), new MarkValue(), new MarkResult(), new FoodTransaction(), new BillReplenishment(), new Skud(), new UserFiles(), new KshpHash(), new Card(), new Subscribe() })
                await UpdateTable(table, byUser, userId, true);
            await UpdateTable(new News(), new Dictionary<string, string> { { "childId", userId.ToString() }, { "token", token } }, userId, true);
            foreach (APISync table in new APISync[] { new DayType(), new MarkTypeValue(), new MarkResultType() })
                await UpdateTable(table, new Dictionary<string, string> { { "token", token } });
            if (department == null)
                return;
            var byDepartment = new Dictionary<string, string> { { "departmentId", department.Id.ToString() }, { "token", token } };
            foreach (APISync table in new APISync[] { new Period(), new Discipline(), new InstituteToDiscipline(), new Bell(), new Room(), new Teacher(), new Lesson(), new Schedule(), new ScheduleToWeek(), new Calendar(), new TeacherFiles() })
                await UpdateTable(table, byDepartment, null, true);
            await UpdateTable(new Presence(), new Dictionary<string, string> { { "userId", userId.ToString() }, { "token", token }, { "departmentId", department.Id.ToString() } }, userId, true);
        }

        /// <summary>
        /// Reloads the current pupil's data from the server.
        /// </summary>
        public async Task UpdateAndReloadData()
        {
            var user = currentUser;
            if (user?.Login?.Token == null)
                return;
            await LoadUserData(user.Id, user.Login.Token);
            await user.Update();
        }

        /// <summary>
        /// Reloads the periods of every pupil's class.
        /// </summary>
        public async void UpdatePeriodTable()
        {
            try
            {
                foreach (var user in await User.GetAllUser())
                {
                    if (user.Department == null || user.Login?.Token == null)
                        continue;
                    await UpdateTable(new Period(), new Dictionary<string, string> { { "departmentId", user.Department.Id.ToString() }, { "token", user.Login.Token } });
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Loads every pupil's news again, then drops the stored news the server no longer sends:
        /// the home page, reading the news meanwhile (each start), never finds them gone.
        /// </summary>
        public async Task FullUpdateNews()
        {
            if (!activeNetwork)
                return;
            needDelNews = true;
            try
            {
                var users = await User.GetAllUser();
                var loaded = new List<int>();
                var unanswered = new List<int?>();
                foreach (var user in users.Where(x => x.Login?.Token != null))
                {
                    var result = (await UpdateTable(new News(), new Dictionary<string, string> { { "childId", user.Id.ToString() }, { "token", user.Login.Token } }, user.Id, true)).result;
                    if (result == null)
                        unanswered.Add(user.Id);
                    loaded.AddRange(result?.Select(x => ((News)x).Id) ?? new int[0]);
                }
                // A pupil whose fetch brought no answer keeps the news stored for it.
                if (users.Count > 0)
                    await dbClassAsync.Table<News>().DeleteAsync(x => !loaded.Contains(x.Id) && !unanswered.Contains(x.UserId));
            }
            finally
            {
                needDelNews = false;
            }
        }

        /// <summary>
        /// Sends the name of an opened page to the server's usage log; nothing waits for it and a
        /// failure is ignored.
        /// </summary>
        public async void SendLog(string page)
        {
            if (!activeNetwork || currentUser?.Login?.Token == null)
                return;
            try
            {
                await new ProcessingClient().Infoobmen(new BasicRequest
                {
                    Action = new BasicAction
                    {
                        Method = "app.log.add",
                        Parametr = new Dictionary<string, string> { { "token", currentUser.Login.Token }, { "userId", currentUser.Id.ToString() }, { "page", Uri.EscapeDataString(page) } }
                    }
                });
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Users

        const string LastUserKey = "LastUserId";

        /// <summary>
        /// Makes a pupil current (with login, class and bills) and remembers it for the next start.
        /// </summary>
        public async Task SetCurrentUser(int userId)
        {
            var user = await dbClassAsync.Table<User>().FirstOrDefaultAsync(x => x.Id == userId);
            if (user == null)
                return;
            await user.Update();
            currentUser = user;
            await dbClassAsync.InsertOrReplaceAsync(new AppSettings { Title = LastUserKey, Value = userId.ToString() });
        }

        /// <summary>
        /// Makes the pupil of the last run current again, else the first stored pupil.
        /// </summary>
        public void LoadLastUser()
        {
            var db = dbClass;
            var last = db.Table<AppSettings>().FirstOrDefault(x => x.Title == LastUserKey);
            var user = (last != null && int.TryParse(last.Value, out int id) ? db.Table<User>().FirstOrDefault(x => x.Id == id) : null)
                ?? db.Table<User>().FirstOrDefault();
            if (user == null)
                return;
            var link = db.Table<LoginToUser>().FirstOrDefault(x => x.UserId == user.Id);
            if (link != null)
                user.Login = db.Table<Logins>().FirstOrDefault(x => x.Id == link.LoginId);
            user.Department = db.Table<Department>().FirstOrDefault(x => x.UserId == user.Id);
            user.Bills = db.Table<Bill>().Where(x => x.UserId == user.Id).ToList();
            currentUser = user;
        }

        /// <summary>
        /// Tables holding a pupil's own rows (by UserId), cleared with the pupil.
        /// </summary>
        static readonly Type[] userTables = { typeof(Department), typeof(DepartmentGroup), typeof(Bill), typeof(MarkValue), typeof(MarkResult), typeof(FoodTransaction), typeof(BillReplenishment), typeof(Skud), typeof(UserFiles), typeof(KshpHash), typeof(Card), typeof(Subscribe), typeof(Presence), typeof(NotifySettings), typeof(News), typeof(Chat) };

        /// <summary>
        /// Removes a login from the phone, with the pupils no other login holds and their data.
        /// The current pupil, when removed, gives way to the first one left.
        /// </summary>
        public async Task RemoveLogin(Logins login)
        {
            var db = dbClassAsync;
            var links = await db.Table<LoginToUser>().Where(x => x.LoginId == login.Id).ToListAsync();
            await db.ExecuteAsync("DELETE FROM LoginToUser WHERE LoginId = ?", login.Id);
            await db.DeleteAsync<Logins>(login.Id);
            foreach (var link in links)
            {
                if (await db.Table<LoginToUser>().FirstOrDefaultAsync(x => x.UserId == link.UserId) != null)
                    continue;
                foreach (var table in userTables)
                {
                    await db.CreateTableAsync(table);
                    await db.ExecuteAsync("DELETE FROM " + db.GetConnection().GetMapping(table).TableName + " WHERE UserId = ?", link.UserId);
                }
                await db.DeleteAsync<User>(link.UserId);
            }
            if (currentUser == null || await db.Table<User>().FirstOrDefaultAsync(x => x.Id == currentUser.Id) == null)
            {
                currentUser = null;
                var first = await db.Table<User>().FirstOrDefaultAsync();
                if (first != null)
                    await SetCurrentUser(first.Id);
            }
        }

        #endregion

        #region Periods

        /// <summary>
        /// The periods of the current pupil's class, ordered by start. all = false keeps only the
        /// periods of the class's own period type (its quarters, say, without the half-years).
        /// </summary>
        public async Task<Period[]> GetPeriod(bool all = true)
        {
            var periods = await dbClassAsync.Table<Period>().ToListAsync();
            if (currentUser != null)
                periods = periods.Where(x => x.DepartmentId == currentUser.DepartmentId).ToList();
            var periodType = currentUser?.Department?.EducationPeriodTypeKeyWord;
            if (!all && periodType != null)
                periods = periods.Where(x => x.EducationPeriodTypeKeyword == periodType).ToList();
            return periods.OrderBy(x => x.StartDate).ThenBy(x => x.EndDate).ToArray();
        }

        /// <summary>
        /// The period (of the class's type) holding today, or null between periods.
        /// </summary>
        public async Task<Period> GetCurrentPeriod()
        {
            return Current(await GetPeriod(false));
        }

        /// <summary>
        /// The class's periods with each start moved back to the Monday of its week, so that week
        /// 1 of a period begins on a Monday (a Sunday start moves on to the next Monday).
        /// </summary>
        public async Task<Period[]> GetShiftPeriod()
        {
            var periods = await GetPeriod(false);
            foreach (var period in periods)
                period.StartDate = period.StartDate.AddDays(-1 * (int)period.StartDate.DayOfWeek + 1).Date;
            return periods;
        }

        public async Task<Period> GetShiftCurrentPeriod()
        {
            return Current(await GetShiftPeriod());
        }

        static Period Current(Period[] periods)
        {
            var today = DateTime.Now.Date;
            return periods.FirstOrDefault(x => x.StartDate.Date <= today && x.EndDate.Date >= today);
        }

        #endregion

        #region Look

        /// <summary>
        /// The user's font scale of the device (1 where the device does not tell).
        /// </summary>
        public float GetFontScale()
        {
            return DependencyService.Get<INativeFont>()?.GetFontScale() ?? 1f;
        }

        /// <summary>
        /// A font size in the device's pixels, for text drawn by the charts.
        /// </summary>
        public float GetFontSize(float size)
        {
            return DependencyService.Get<INativeFont>()?.GetNativeSize(size) ?? size;
        }

        /// <summary>
        /// Applies the stored theme ("AppTheme": the number of an OSAppTheme) to the app and the
        /// platform.
        /// </summary>
        public void SetAppTheme()
        {
            try
            {
                var stored = dbClass.Table<AppSettings>().FirstOrDefault(x => x.Title == "AppTheme");
                if (stored != null && int.TryParse(stored.Value, out int theme))
                    appTheme = (OSAppTheme)theme;
                if (Application.Current != null)
                    Application.Current.UserAppTheme = appTheme;
                DependencyService.Get<IChangeTheme>()?.changeTheme((int)appTheme);
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
