/*
 * Settings screen that reads and writes the current user's preferences in the local database. The
 * constructor fills the switches from the user's NotifySettings row, the "ShowPresence" value and
 * the stored theme. It also shows or hides the OS-theme option depending on a platform check. Each
 * notification handler re-reads that row, changes one flag and writes it back. The theme handlers
 * save the theme as an integer under "AppTheme" and apply it to both Application.Current and the
 * platform IChangeTheme service. Further handlers refresh user tables with the stored login token,
 * edit single tables, and reveal the sv view after seven taps.
 */
using static MobileApp.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        /// <summary>
        /// Read once when the page is built, so later changes to AppSetting.Get.currentUser do not
        /// reach this page; every handler below filters by this user's Id.
        /// </summary>
        User currentUser = AppSetting.Get.currentUser;
        public SettingsPage()
        {
            // Must run before InitSettings, which sets properties on the named controls this call
            // creates.
            InitializeComponent();
            // InitSettings is async void, so the constructor returns before the database reads
            // finish and the switches get their stored values a moment later.
            InitSettings();
        }

        /// <summary>
        /// Загрузка настроек
        /// </summary>
        private async void InitSettings()
        {
            var VersionString = AppInfo.VersionString;
            var Build = AppInfo.BuildString;
            // For example, version "1.2" with build "15" shows "v.1.2(15)".
            versionLabel.Text = "v." + VersionString + "(" + Build + ")";

            // FirstOrDefaultAsync yields null when the user has no row, and the lines below read
            // its fields directly, so a NotifySettings row for the user must exist before this
            // page opens.
            NotifySettings notifySettings = await AppSetting.Get.dbClassAsync.Table<NotifySettings>().FirstOrDefaultAsync(x => x.UserId == currentUser.Id);

            SkudNotify.IsToggled = notifySettings.SkudNotify;
            MarkValueNotify.IsToggled = notifySettings.MarkValueNotify;
            BillNotify.IsToggled = notifySettings.BillNotify;
            // Chat and news switches are forced off and hidden whatever MessageNotify and
            // NewsNotify hold; their Toggled handlers below still exist.
            ChatNotify.IsToggled = false;
            ChatNotify.IsVisible = false;
            NewsNotify.IsToggled = false;
            NewsNotify.IsVisible = false;

            // A missing row or a null Value falls back to "true", so presence starts switched on;
            // ShowPresence writes exactly "true" or "false", which Convert.ToBoolean reads back.
            AppSettings showPresence = await AppSetting.Get.dbClassAsync.Table<AppSettings>().FirstOrDefaultAsync(p => p.Title == "ShowPresence");
            var setting = showPresence?.Value ?? "true";
            presenceChanger.IsToggled = Convert.ToBoolean(setting);

            // Dark turns the manual switch on and Light turns it off. Unspecified disables the
            // manual switch and turns on the OS switch, leaving the manual switch at its XAML
            // default.
            if (AppSetting.appTheme == OSAppTheme.Dark)
            {
                themeChanger.IsToggled = true;
            }
            else if (AppSetting.appTheme == OSAppTheme.Light)
            {
                themeChanger.IsToggled = false;
            }
            else if (AppSetting.appTheme == OSAppTheme.Unspecified)
            {
                themeChanger.IsEnabled = false;
                themeOsChanger.IsToggled = true;
            }

            // If the check returns false or throws (for example when no implementation is
            // registered and Get returns null), the manual switch is re-enabled and the OS option
            // hidden. The manual switch therefore stays usable even when the stored theme was
            // Unspecified.
            try
            {
                if (DependencyService.Get<ICheckAndroidVersion>().CheckAndroidVersionQ())
                {
                    OSTheme.IsVisible = true;
                }
                else
                {
                    themeChanger.IsEnabled = true;
                    OSTheme.IsVisible = false;
                }
            }
            catch
            {
                themeChanger.IsEnabled = true;
                OSTheme.IsVisible = false;
            }
        }
        /// <summary>
        /// Управление уведомлениями
        /// </summary>
        private async void SkudNotify_Toggled(object sender, ToggledEventArgs e)
        {
            // The row is read fresh on each toggle so only this flag changes on top of the latest
            // stored values; InsertOrReplaceAsync then rewrites the whole row by its primary key.
            // With no row for the user nothing is written.
            NotifySettings notifySettings = new NotifySettings();
            notifySettings = await AppSetting.Get.dbClassAsync.Table<NotifySettings>().FirstOrDefaultAsync(i => i.UserId == currentUser.Id);
            if (notifySettings != null)
            {
                notifySettings.SkudNotify = e.Value;
                await AppSetting.Get.dbClassAsync.InsertOrReplaceAsync(notifySettings);
            }
        }

        /// <summary>
        /// Same read-modify-write pattern as SkudNotify_Toggled, for the MarkValueNotify flag.
        /// </summary>
        private async void MarkValueNotify_Toggled(object sender, ToggledEventArgs e)
        {
            NotifySettings notifySettings = new NotifySettings();
            notifySettings = await AppSetting.Get.dbClassAsync.Table<NotifySettings>().FirstOrDefaultAsync(i => i.UserId == currentUser.Id);
            if (notifySettings != null)
            {
                notifySettings.MarkValueNotify = e.Value;
                await AppSetting.Get.dbClassAsync.InsertOrReplaceAsync(notifySettings);
            }
        }

        /// <summary>
        /// Same read-modify-write pattern, for the BillNotify flag.
        /// </summary>
        private async void BillNotify_Toggled(object sender, ToggledEventArgs e)
        {
            NotifySettings notifySettings = new NotifySettings();
            notifySettings = await AppSetting.Get.dbClassAsync.Table<NotifySettings>().FirstOrDefaultAsync(i => i.UserId == currentUser.Id);
            if (notifySettings != null)
            {
                notifySettings.BillNotify = e.Value;
                await AppSetting.Get.dbClassAsync.InsertOrReplaceAsync(notifySettings);
            }
        }

        /// <summary>
        /// The ChatNotify switch maps to the MessageNotify column, not a column named after the
        /// switch.
        /// </summary>
        private async void ChatNotify_Toggled(object sender, ToggledEventArgs e)
        {
            NotifySettings notifySettings = new NotifySettings();
            notifySettings = await AppSetting.Get.dbClassAsync.Table<NotifySettings>().FirstOrDefaultAsync(i => i.UserId == currentUser.Id);
            if (notifySettings != null)
            {
                notifySettings.MessageNotify = e.Value;
                await AppSetting.Get.dbClassAsync.InsertOrReplaceAsync(notifySettings);
            }
        }

        /// <summary>
        /// Same read-modify-write pattern, for the NewsNotify flag.
        /// </summary>
        private async void NewsNotify_Toggled(object sender, ToggledEventArgs e)
        {
            NotifySettings notifySettings = new NotifySettings();
            notifySettings = await AppSetting.Get.dbClassAsync.Table<NotifySettings>().FirstOrDefaultAsync(i => i.UserId == currentUser.Id);
            if (notifySettings != null)
            {
                notifySettings.NewsNotify = e.Value;
                await AppSetting.Get.dbClassAsync.InsertOrReplaceAsync(notifySettings);
            }
        }


        /// <summary>
        /// Переключение темы
        /// </summary>
        private async void ChangeTheme(object sender, ToggledEventArgs e)
        {
            try
            {
                // On means Dark and off means Light; this handler never produces Unspecified,
                // which only ChangeOSTheme sets.
                if (e.Value)
                {
                    AppSetting.appTheme = OSAppTheme.Dark;
                }
                else
                {
                    AppSetting.appTheme = OSAppTheme.Light;
                }

                // Stored as the enum's integer text; with Xamarin.Forms OSAppTheme (Unspecified 0,
                // Light 1, Dark 2), Dark is saved as "2".
                AppSettings appTheme = new AppSettings() { Title = "AppTheme", Value = ((int)AppSetting.appTheme).ToString() };
                await AppSetting.Get.dbClassAsync.InsertOrReplaceAsync(appTheme);

                // The same value goes to the Forms application and, as an int, to the platform
                // service; ?. skips the platform call when no IChangeTheme implementation is
                // registered.
                Application.Current.UserAppTheme = AppSetting.appTheme;
                var change = DependencyService.Get<IChangeTheme>();
                change?.changeTheme((int)AppSetting.appTheme);
            }
            catch (Exception ex)
            {

            }
        }

        private async void ShowPresence(object sender, ToggledEventArgs e)
        {
            try
            {
                // The two branches differ only in the stored text, which InitSettings parses back
                // into the switch state.
                if (e.Value)
                {
                    AppSettings appPresence = new AppSettings() { Title = "ShowPresence", Value = "true" };
                    await AppSetting.Get.dbClassAsync.InsertOrReplaceAsync(appPresence);
                }
                else
                {
                    AppSettings appPresence = new AppSettings() { Title = "ShowPresence", Value = "false" };
                    await AppSetting.Get.dbClassAsync.InsertOrReplaceAsync(appPresence);
                }
            }
            catch (Exception ex)
            {

            }
        }

        private async void ChangeOSTheme(object sender, ToggledEventArgs e)
        {
            try
            {
                // On means follow the system (Unspecified) and lock the manual switch. Off
                // re-enables the manual switch and takes Dark or Light from its current position,
                // which was kept while OS mode was on.
                if (e.Value)
                {
                    AppSetting.appTheme = OSAppTheme.Unspecified;
                    themeChanger.IsEnabled = false;
                }
                else
                {
                    themeChanger.IsEnabled = true;
                    if (themeChanger.IsToggled)
                    {
                        AppSetting.appTheme = OSAppTheme.Dark;
                    }
                    else
                    {
                        AppSetting.appTheme = OSAppTheme.Light;
                    }
                }

                // Persisted and applied exactly as in ChangeTheme, so both handlers leave the
                // "AppTheme" row and the live theme in agreement.
                AppSettings appTheme = new AppSettings() { Title = "AppTheme", Value = ((int)AppSetting.appTheme).ToString() };
                await AppSetting.Get.dbClassAsync.InsertOrReplaceAsync(appTheme);

                Application.Current.UserAppTheme = AppSetting.appTheme;
                var change = DependencyService.Get<IChangeTheme>();
                change?.changeTheme((int)AppSetting.appTheme);
            }
            catch (Exception ex)
            {

            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Finds this page type by its class name on the navigation stack and removes the first
            // match only; break stops the loop right after the removal. Renaming the class would
            // stop the match.
            var count = Navigation.NavigationStack;
            foreach (var page in count)
            {
                if (page.GetType().Name == "SettingsPage")
                {
                    Navigation.RemovePage(page); break;
                }
            }
        }

        /// <summary>
        /// Ручное обновление
        /// </summary>
        private async void MyOnButton_Clicked(object sender, EventArgs e)
        {
            // Start time for the elapsed time shown in the toast at the end; the table reads here
            // use the synchronous dbClass.
            DateTime s = DateTime.Now;
            List<Logins> logins = AppSetting.Get.dbClass.Table<Logins>().ToList();
            // With no Logins rows nothing is refreshed and only the toast appears.
            if (logins.Count() > 0)
            {
                int userId = AppSetting.Get.currentUser.Id;
                List<LoginToUser> loginsToUser = AppSetting.Get.dbClass.Table<LoginToUser>().ToList();
                // The user's LoginToUser row gives the login id, and that login gives the token;
                // both lookups dereference their result, so matching rows must exist.
                int loginToUser = loginsToUser.FirstOrDefault(x => x.UserId == userId).LoginId;
                string token = logins.FirstOrDefault(x => x.Id == loginToUser).Token;

                // Department is refreshed first because the department-scoped tables below need
                // its Id, read from the local table right after this call.
                await AppSetting.Get.UpdateTable(new Department(), new Dictionary<string, string> { { "userId", userId.ToString() }, { "token", token } }, userId, true, true);
                Department Department = await AppSetting.Get.dbClassAsync.Table<Department>().Where(x => x.UserId == userId).FirstOrDefaultAsync();
                // User-scoped tables get userId both in the parameters and as the third argument,
                // and are refreshed one after another in this order.
                await AppSetting.Get.UpdateTable(new Bill(), new Dictionary<string, string> { { "userId", userId.ToString() }, { "token", token } }, userId, true, true);
                await AppSetting.Get.UpdateTable(new DepartmentGroup(), new Dictionary<string, string> { { "userId", userId.ToString() }, { "token", token } }, userId, true, true);
                await AppSetting.Get.UpdateTable(new MarkValue(), new Dictionary<string, string> { { "userId", userId.ToString() }, { "token", token } }, userId, true, true);
                await AppSetting.Get.UpdateTable(new MarkResult(), new Dictionary<string, string> { { "userId", userId.ToString() }, { "token", token } }, userId, true, true);
                await AppSetting.Get.UpdateTable(new FoodTransaction(), new Dictionary<string, string> { { "userId", userId.ToString() }, { "token", token } }, userId, true, true);
                await AppSetting.Get.UpdateTable(new BillReplenishment(), new Dictionary<string, string> { { "userId", userId.ToString() }, { "token", token } }, userId, true, true);
                await AppSetting.Get.UpdateTable(new Skud(), new Dictionary<string, string> { { "userId", userId.ToString() }, { "token", token } }, userId, true, true);
                await AppSetting.Get.UpdateTable(new UserFiles(), new Dictionary<string, string> { { "userId", userId.ToString() }, { "token", token } }, userId, true, true);

                // Department-scoped tables run only when the user has a Department row. They pass
                // departmentId in the parameters and null as the third argument. Presence passes
                // both ids.
                if (Department != null)
                {
                    await AppSetting.Get.UpdateTable(new Lesson(), new Dictionary<string, string> { { "departmentId", Department.Id.ToString() }, { "token", token } }, null, true, true);
                    await AppSetting.Get.UpdateTable(new Period(), new Dictionary<string, string> { { "departmentId", Department.Id.ToString() }, { "token", token } }, null, true, true);
                    await AppSetting.Get.UpdateTable(new Schedule(), new Dictionary<string, string> { { "departmentId", Department.Id.ToString() }, { "token", token } }, null, true, true);
                    await AppSetting.Get.UpdateTable(new ScheduleToWeek(), new Dictionary<string, string> { { "departmentId", Department.Id.ToString() }, { "token", token } }, null, true, true);
                    await AppSetting.Get.UpdateTable(new Presence(), new Dictionary<string, string> { { "userId", userId.ToString() }, { "token", token }, { "departmentId", Department.Id.ToString() } }, userId, true, true);
                }
            }

            await Task.Delay(10);
            // mm:ss shows the minutes and seconds components, for example 75 seconds becomes
            // "01:15".
            TimeSpan p = DateTime.Now - s;
            DependencyService.Get<IToastMessage>().LongAlert("Обновление завершено [" + p.ToString(@"mm\:ss") + "]");
        }

        private void OnButton1_Clicked(object sender, EventArgs e)
        {
            // For each user, deletes the AppSettings row whose primary key equals the user's Id,
            // then inserts one Subscribe row per user.
            User[] users = AppSetting.Get.dbClass.Table<User>().ToArray();

            foreach (User user in users)
            {
                DbClass depTask = new DbClass();
                var setSubs = depTask.connAsync.DeleteAsync<AppSettings>(user.Id);
            }


            // Subscribe ids are assigned 1, 2, 3… in user order. Each row runs from now to two
            // days later with Extend set. For three users the ids are 1 to 3.
            int id = 1;
            foreach (var user in users)
            {
                DbClass depTask = new DbClass();
                // Each write uses its own new DbClass, and the returned task is not awaited, so
                // the handler returns while writes may still be running.
                var setSubs = depTask.connAsync.InsertOrReplaceAsync(new Subscribe { Id = id, UserId = user.Id, StartDate = DateTime.Now, StopDate = DateTime.Now.AddDays(2), Extend = true });
                id++;
            }
        }

        private void OnButton2_Clicked(object sender, EventArgs e)
        {
        }

        private void OnButton3_Clicked(object sender, EventArgs e)
        {
            // Sends a local notification titled with the user's FIO only when SkudNotify is on and
            // the platform is Android; the row must exist because SkudNotify is read directly.
            NotifySettings notifySettings = AppSetting.Get.dbClass.Table<NotifySettings>().FirstOrDefault(i => i.UserId == currentUser.Id);
            if (notifySettings.SkudNotify)
            {
                if (Device.RuntimePlatform == "Android")
                {
                    DependencyService.Get<INotification>().CreateNotification(currentUser.FIO, "[12.11.2020] Оценка: 5 по предмету \"Технология\"", currentUser.Id);
                }
            }

        }

        private void OnButton4_Clicked(object sender, EventArgs e)
        {
        }

        private async void OnButton5_Clicked(object sender, EventArgs e)
        {
            // Each stored login is checked with its login, password and token. A non-null result
            // is then passed as the "tokens" parameter to UpdateTable for Push, with no user id
            // and both flags false.
            Logins[] logins = await AppSetting.Get.dbClassAsync.Table<Logins>().ToArrayAsync();
            if (logins.Count() > 0)
            {
                foreach (var item in logins)
                {
                    string result = await AppSetting.Get.CheckUpdateToken(item.Login, item.Password, item.Token);
                    if (result != null)
                    {
                        await AppSetting.Get.UpdateTable(new Push { }, new Dictionary<string, string> { { "tokens", result } }, null, false, false);
                    }
                }
            }
        }

        private async void OnButton6_Clicked(object sender, EventArgs e)
        {
            // Last() enumerates the table and takes its final row, so an empty table throws before
            // the dialog. The row is deleted by primary key only when the user confirms.
            var row = AppSetting.Get.dbClass.Table<MarkValue>().Last().Id;
            if (await DisplayAlert("Удаление", $"Удалить последнюю запись из MarkValue? {row.ToString()}", "Да", "Нет"))
            {
                AppSetting.Get.dbClass.Delete<MarkValue>(row);
            }
        }

        private async void OnButton7_Clicked(object sender, EventArgs e)
        {
            // Same confirm-and-delete of the final row, for CMessage.
            var row = AppSetting.Get.dbClass.Table<CMessage>().Last().Id;
            if (await DisplayAlert("Удаление", $"Удалить последнюю запись? {row.ToString()}", "Да", "Нет"))
            {
                AppSetting.Get.dbClass.Delete<CMessage>(row);
            }
        }

        private void OnButton8_Clicked(object sender, EventArgs e)
        {
            // InsertOrReplace overwrites any row with the same Id, so repeated taps leave a single
            // row with these literal values.
            AppSetting.Get.dbClass.InsertOrReplace(new MarkValue { Id = 298970132, TeacherId = 1167227, Comment = "", MarkTypeValueId = 3, LessonId = 47221951, UserId = 1223055, MarkUploadDate = Convert.ToDateTime("01.01.0001"), Active = true });
        }

        private async void OnButton9_Clicked(object sender, EventArgs e)
        {
            // Same confirm-and-delete of the final row, for Skud.
            var row = AppSetting.Get.dbClass.Table<Skud>().Last().Id;
            if (await DisplayAlert("Удаление", $"Удалить последнюю запись из Skud? {row.ToString()}", "Да", "Нет"))
            {
                AppSetting.Get.dbClass.Delete<Skud>(row);
            }
        }

        private async void OnButton92_Clicked(object sender, EventArgs e)
        {
            // Same confirm-and-delete of the final row, for FoodTransaction.
            var row = AppSetting.Get.dbClass.Table<FoodTransaction>().Last().Id;
            if (await DisplayAlert("Удаление", $"Удалить последнюю запись из FoodTransaction? {row.ToString()}", "Да", "Нет"))
            {
                AppSetting.Get.dbClass.Delete<FoodTransaction>(row);
            }
        }

        private async void OnButton91_Clicked(object sender, EventArgs e)
        {
            // Same confirm-and-delete of the final row, for News.
            var row = AppSetting.Get.dbClass.Table<News>().Last().Id;
            if (await DisplayAlert("Удаление", $"Удалить последнюю запись из News? {row.ToString()}", "Да", "Нет"))
            {
                AppSetting.Get.dbClass.Delete<News>(row);
            }
        }

        private void OnButton10_Clicked(object sender, EventArgs e)
        {
        }

        private async void OnButton0_Clicked(object sender, EventArgs e)
        {
            Image img = new Image();
            // Runs only when a camera is present and photo capture is supported. The photo goes to
            // the album under "Sample", named after the current time.
            if (Plugin.Media.CrossMedia.Current.IsCameraAvailable && Plugin.Media.CrossMedia.Current.IsTakePhotoSupported)
            {
                var file = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    SaveToAlbum = true,
                    Directory = "Sample",
                    Name = DateTime.Now.ToString("dd.MM.yyyy_hh.mm.ss") + ".jpg"
                }
                );
                // TakePhotoAsync gives null when the capture is cancelled, and the handler then
                // stops.
                if (file == null)
                    return;
                img.Source = ImageSource.FromFile(file.Path);
            }
        }

        private async void OnButton11_Clicked(object sender, EventArgs e)
        {
            // Same confirm-and-delete of the final row, for MarkResult.
            var row = AppSetting.Get.dbClass.Table<MarkResult>().Last().Id;
            if (await DisplayAlert("Удаление", $"Удалить последнюю запись из MarkResult? {row.ToString()}", "Да", "Нет"))
            {
                AppSetting.Get.dbClass.Delete<MarkResult>(row);
            }
        }

        /// <summary>
        /// Tap count kept for the page's lifetime and reset only when the sv view is revealed.
        /// </summary>
        int clickCounter = 0;

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            clickCounter++;
            // The view opens on exactly the seventh tap, and only if a Logins row with this fixed
            // Id exists locally.
            int? user = AppSetting.Get.dbClass.Table<Logins>().FirstOrDefault(u => u.Id == 1222499)?.Id;
            if (clickCounter == 7 && user != null)
            {
                sv.IsVisible = true;
                clickCounter = 0;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Sends a log entry naming this page each time it appears.
            AppSetting.Get.SendLog("Страница-Настройки");
        }
    }
}
