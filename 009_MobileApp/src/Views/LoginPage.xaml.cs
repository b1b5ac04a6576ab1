/*
 * A login page that starts up the app: when it appears, it checks the app version with the server,
 * creates the local database tables on first launch, and then either signs in again with the
 * stored logins or unlocks the login form. The shared status collection in AppSetting drives the
 * status label. The form controls stay locked until OnAppearing runs. A successful manual login
 * either replaces the application's main page or returns to home, depending on how deep the
 * navigation stack is.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApp.Infoobmen;
using System.Linq;
using System.Collections.Generic;
using static MobileApp.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Threading.Tasks;
using System.Collections.Specialized;
using Xamarin.Essentials;
using Plugin.LocalNotifications;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// When true, LoadData stops after the version check and only unlocks the form, so stored
        /// logins are not used to sign in automatically.
        /// </summary>
        public bool ShowForm = false;
        /// <summary>
        /// Holds the startup spinner and label. It is hidden once the stored logins have been
        /// checked again.
        /// </summary>
        StackLayout loginStack = new StackLayout();
        public LoginPage()            
        {
            InitializeComponent();
            // The Status label mirrors the latest entry of the shared status collection.
            AppSetting.Get.status.CollectionChanged += Status_CollectionChanged;           
            // Locked at construction. OnAppearing unlocks the controls before it loads data.
            FormLock(true);
        }

        private void Status_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            // An emptied collection clears the label instead of calling Last, which would throw on
            // an empty sequence.
            if (AppSetting.Get.status.Count > 0)
                Status.Text = AppSetting.Get.status.Last();
            else
                Status.Text = "";

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Yields once, so the following steps run as a continuation after OnAppearing has
            // returned to its caller.
            await Task.Delay(1);

            // A single page on the stack means this page is the root at startup, so the title
            // margin is reset to zero.
            if (Navigation.NavigationStack.Count == 1)
            {
                titleViewLabel.Margin = new Thickness(0, 0, 0, 0);                
            }
            FormLock(false);
            await LoadData();
        }

        /// <summary>
        /// Sends app.version.get with a fixed version parameter. If the server reports an error
        /// with code 999 or 666, a warning is stored in AppSetting.apiStatus; code 666 also shows
        /// an alert and then closes the app through IMyPLC. The server status is returned either
        /// way. A locally built status with code 0 is returned when offline or when the call
        /// throws.
        /// </summary>
        async Task<APIStatus> CheckVersion()
        {
            if (AppSetting.activeNetwork)
            {
                try
                {
                    BasicRequest request = new BasicRequest();
                    var basicAction = new BasicAction { Method = "app.version.get", Parametr = new Dictionary<string, string> { { "version", "1.6" } } };
                    request.Action = basicAction;
                    var response = await new MobileApp.Infoobmen.DataSender().client.Infoobmen(request);
                    if (response.Action.isHasError == true)
                    {
                        if (response.Action.APIStatus.Code == 999 || response.Action.APIStatus.Code == 666)
                        {
                            if (response.Action.APIStatus.Code == 666)
                            {
                                await DisplayAlert("Внимание", response.Action.APIStatus.GetDescription, "OK");
                                DependencyService.Get<IMyPLC>().CloseApp();
                            }
                            AppSetting.apiStatus = "Внимание! " + response.Action.APIStatus.GetDescription;

                        }
                        return response.Action.APIStatus;
                    }
                    else
                    {
                        return response.Action.APIStatus;
                    }
                }
                catch
                {
                    // Any failure in the request or the response handling ends up here, without
                    // touching apiStatus.
                    return new APIStatus("Ошибка проверки версии", 0);
                }
            }
            else
            {
                // Without a network, the offline message is both stored and shown as a long toast.
                AppSetting.apiStatus = "Сервис временно не доступен. Автономная работа.";
                DependencyService.Get<IToastMessage>().LongAlert(AppSetting.apiStatus);
                return new APIStatus("Ошибка проверки версии", 0);
            }
        }

       



        /// <summary>
        /// The order matters: version check, first-run setup, period refresh, token checks, then
        /// navigation. Any exception is swallowed; when catchForDebug is set, it appears only as a
        /// local notification.
        /// </summary>
        async Task LoadData()
        {
            try
            {
                await CheckVersion();

                await Task.Delay(1);

                if (ShowForm == true)
                {
                    FormLock(false);
                    return;
                }

                int z = 1;
                // z is 1 when no AppSettings row titled DbCreate exists. If the list came back
                // null, the null-conditional skips FirstOrDefault and z stays 1.
                if ((await AppSetting.Get.dbClassAsync.Table<AppSettings>().ToListAsync())?.FirstOrDefault(x => x.Title == "DbCreate") != null) z = 0;

                if (z == 1)
                {
                    DbClass dbClass = new DbClass();
                    await dbClass.CreateDateBaseTable();
                    // These rows mark the database as created, so later launches skip this branch
                    // and go on to the login checks.
                    await AppSetting.Get.dbClassAsync.InsertOrReplaceAsync(new AppSettings { Title = "DbCreate", Value = DateTime.Now.ToString() });
                    await AppSetting.Get.dbClassAsync.InsertOrReplaceAsync(new AppSettings { Title = "AppTheme", Value = "1" });
                    await AppSetting.Get.dbClassAsync.InsertOrReplaceAsync(new AppSettings { Title = "ShowPresence", Value = "true" });
                    FormLock(false);
                    BrowseItemsPage.IsVisible = true;
                    return;
                }

                // The startup indicator and period update run only when both the Period and Logins
                // tables have rows.
                int x = (await AppSetting.Get.dbClassAsync.Table<Period>().ToListAsync()).Count;                

                if (x != 0)
                {
                    int loginCount = (await AppSetting.Get.dbClassAsync.Table<Logins>().ToListAsync()).Count;
                    if (loginCount > 0)
                    {
                        LoadAppIndicator();
                        AppSetting.Get.UpdatePeriodTable();
                    }                    
                }

                int i = await AppSetting.Get.dbClassAsync.Table<Logins>().CountAsync();

                if (i > 0)
                {                                              
                    // Uses the synchronous connection. Each stored login's token is checked in
                    // turn and awaited before the user is restored and sent home.
                    var result = AppSetting.Get.dbClass.Table<Logins>().ToList();
                    foreach (var res in result)
                    {
                        await AppSetting.Get.CheckUpdateToken(res.Login, res.Password, res.Token);
                    }
                   
                    loginStack.IsVisible = false;
                    AppSetting.Get.LoadLastUser();
                    MainPage.Get.GoHome(true);
                }
                else
                {
                    BrowseItemsPage.IsVisible = true;
                    FormLock(false);
                }
            }
            catch(Exception e)
            {
                // The notification id is built from the current time. For example, 34 minutes, 56
                // seconds and 789 ms give 34*100 + 56*10 + 789 = 4749.
                if(AppSetting.Get.catchForDebug==true)
                    CrossLocalNotifications.Current.Show("Отладка LoginPage (сообщение catch LoadData)", e.Message +" "+ DateTime.Now.ToString(), (DateTime.Now.Minute * 100) + (DateTime.Now.Second * 10) + (DateTime.Now.Millisecond));
            }
        }

        /// <summary>
        /// Replaces BrowseItemsPage's content with a centred spinner and label. Their colours come
        /// from application resources for the light and dark themes, so those four resource keys
        /// must exist.
        /// </summary>
        void LoadAppIndicator()
        {
            BrowseItemsPage.IsVisible = true;
            var indicator = new ActivityIndicator { IsRunning = true, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            indicator.SetAppThemeColor(ActivityIndicator.ColorProperty, (Color)Application.Current.Resources["ActivityIndicator_light"], (Color)Application.Current.Resources["ActivityIndicator_dark"]);
            
            
            Label label = new Label { Text = "Запуск приложения...", HorizontalOptions = LayoutOptions.Center, FontSize = 14 };
            label.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["ActivityIndicator_text_light"], (Color)Application.Current.Resources["ActivityIndicator_text_dark"]);

            
            loginStack.Children.Add(indicator);
            loginStack.Children.Add(label);
            loginStack.HorizontalOptions = LayoutOptions.Center;
            loginStack.VerticalOptions = LayoutOptions.Center;            
            BrowseItemsPage.Content = loginStack;
        }

        async private void Button_Clicked(object sender, EventArgs e)
        {
            // Both fields must be non-empty. Otherwise an alert is shown and the form stays
            // usable.
            if (!String.IsNullOrEmpty(loginEditor.Text) && !String.IsNullOrEmpty(passwordEditor.Text))
            {
                Button button = (Button)sender;

                // Locking prevents repeated taps while LogIn runs. LogIn unlocks the form only on
                // failure.
                FormLock(true);

                button.Text = "Авторизация";
                AuthHint.IsVisible = false;
                
                await LogIn(loginEditor.Text, passwordEditor.Text);
            }
            else
            {
                await DisplayAlert("Ошибка", "Не заполнены все требуемые поля", "OK");
                FormLock(false);
            }
        }

        /// <summary>
        /// On failure, the fields, status and button text are reset and the hint is shown again. On
        /// success, navigation depends on how many pages are on the stack.
        /// </summary>
        async Task LogIn(string login, string password)
        {
            APIStatus ret = await AppSetting.Get.LogIn(login, password);
            if (ret.isHasError)
            {
                await DisplayAlert("Ошибка", ret.GetDescription, "Ок");
                loginEditor.Text = "";
                passwordEditor.Text = "";
                Status.Text = "";
                loginButton.Text = "Войти";
                AuthHint.IsVisible = true;
                FormLock(false);
            }
            else
            {
                // Replacing Application.Current.MainPage discards this login page as the root at
                // first sign-in.
                if (Navigation.NavigationStack.Count == 1) // если это первая авторизация при запуске
                {
                    Application.Current.MainPage = new MainPage();
                    await Navigation.PopToRootAsync();
                }

                if (Navigation.NavigationStack.Count > 1) // если это смена пользователя
                {
                    MainPage.Get.GoHome(true);
                }
            }
        }

        /// <summary>
        /// The parameter means "lock": true disables the editors, the button and the show-password
        /// box, and false enables them.
        /// </summary>
        public void FormLock(bool visible)
        {
            loginEditor.IsEnabled = !visible;
            passwordEditor.IsEnabled = !visible;
            loginButton.IsEnabled = !visible;
            viewPassword.IsEnabled = !visible;
        }

        void viewPassword_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // A checked box shows the password as plain text.
            passwordEditor.IsPassword = !e.Value;
        }

        /// <summary>
        /// Returning true always consumes the back press. The question runs on the main thread, and
        /// a "yes" closes the app only on Android, through ICloseApplication when that service is
        /// registered.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var isAnswer = await DisplayAlert(
                    title: "Выход",
                    message: "Выйти из приложения?",
                    accept: "Да",
                    cancel: "Нет");
                if (isAnswer)
                {
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        ICloseApplication closer = DependencyService.Get<ICloseApplication>();
                        if (closer != null)
                            closer.closeApplication();
                    }
                }
            });
            return true;
        }

        /// <summary>
        /// Requests the periods of a department and returns the StartDate of the first one. It
        /// returns default(DateTime) when the response is null or has an error, and when anything
        /// throws, including indexing an empty list.
        /// </summary>
        private async Task<DateTime> GetApiPeriods(string depId, string token)
        {            
            try
            {
                var request = new BasicRequest();
                var basicAction = new BasicAction { Method = "Department.Period.get", Parametr = new Dictionary<string, string> { { "departmentId", depId }, { "token", token } } };
                request.Action = basicAction;
                var response = await new MobileApp.Infoobmen.DataSender().client.Infoobmen(request);
                if(response != null && response.Action.isHasError == false)
                {
                    var period = new Entity.Period();
                    Type type = period.GetType();
                    // The type built here is List<Entity.Period>, which matches the cast after
                    // deserialization.
                    Type genericListType = typeof(List<>).MakeGenericType(type);

                    // Dates arrive as day.month.year followed by the hour without a leading zero,
                    // minutes and seconds.
                    var dateTimeConvert = new IsoDateTimeConverter { DateTimeFormat = "dd.MM.yyyy H:mm:ss" };
                    var periods = Newtonsoft.Json.JsonConvert.DeserializeObject(response.Action.Result, Activator.CreateInstance(genericListType).GetType(), dateTimeConvert) as List<Entity.Period>;

                    return periods[0].StartDate;
                }                
                return new DateTime();
            }
            catch(Exception)
            {
                return new DateTime();
            }

        }
    }
}
