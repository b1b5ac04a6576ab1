/*
 * Main tabbed shell of the app, kept as a single static instance that other code reaches through
 * Get. On construction it runs startup work (database checks, period and news refresh, token
 * checks or a login prompt, then a server version check) and opens the tab named by a pending push
 * notification. Each tab is a NavigationPage whose stack is rebuilt by LoadPages and
 * QuabetecChangePage, which insert a fresh page and pop to the root. OnCurrentPageChanged
 * refreshes the page now shown, and OnBackButtonPressed maps the visible page type to the tab
 * stack it should pop.
 */
using static MobileApp.Entity;
using Rg.Plugins.Popup.Services;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.LocalNotifications;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApp.Infoobmen;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : TabbedPage
    {
        /// <summary>
        /// Returns the stored instance, or builds a new one; the constructor assigns startPage, so
        /// that new page becomes the shared instance.
        /// </summary>
        public static MainPage Get => startPage ?? (new MainPage());
        public int firstUserId; 
        /// <summary>
        /// Starts true and is cleared whenever the home or diary page is shown in
        /// OnCurrentPageChanged.
        /// </summary>
        public bool quabetecReload = true;

        private static MainPage startPage;

        /// <summary>
        /// Index of the diary dropdown choice used by QuabetecChangePage: 0 diary, 1 and 2
        /// TabelPage, 3 TabelItogPage.
        /// </summary>
        public int dropdownIndex;
        public MainPage()
        {
            // Assigned first so that Get, when called during the rest of construction, returns
            // this page.
            startPage = this;
            AppSetting.Get.catchForDebug = false;
            AppSetting.callPushService = false;
            this.dropdownIndex = 0;

            // Page id 13 preselects dropdown index 3, the choice QuabetecChangePage maps to
            // TabelItogPage.
            if (AppSetting.goPageId == 13) this.dropdownIndex = 3;

            // Init is async void and is not awaited: it runs up to its first await and the
            // constructor then continues, so the UI is built while the database and network work
            // is still running.
            Init();
            InitializeComponent();
            AppSetting.Get.SetAppTheme();

            // Push navigation runs only when both a target user and a target page id are set.
            if (AppSetting.goUserId !=0 && AppSetting.goPageId != 0)
            {
                GotoPush();
            }
        }

        private async void Init()
        {
            try
            {
                //проверка на наличие таблиц
                var Infotable = await AppSetting.Get.dbClassAsync.GetTableInfoAsync("AppSetting");
                // When the AppSetting table is missing, all data refresh and login handling is
                // skipped and only the version check runs.
                if (Infotable.Any())
                {
                    var periods = await AppSetting.Get.dbClassAsync.Table<Entity.Period>()?.ToListAsync();
                    if (periods.Count != 0)
                    {
                        // Periods are refreshed only when both stored periods and at least one
                        // stored login exist.
                        if ((await AppSetting.Get.dbClassAsync.Table<Entity.Logins>().ToListAsync()).Count > 0)
                        {
                            AppSetting.Get.UpdatePeriodTable();
                        }
                    }

                    //обновление новостей
                    await AppSetting.Get.FullUpdateNews();

                    if (await AppSetting.Get.dbClassAsync.Table<Entity.Logins>().CountAsync() > 0)
                    {
                        // The list is read through the synchronous dbClass, while the count above
                        // uses dbClassAsync.
                        var listData = AppSetting.Get.dbClass.Table<Entity.Logins>().ToList();
                        foreach (var dat in listData)
                        {
                            // Each stored login's token is checked in turn, one await after
                            // another.
                            await AppSetting.Get.CheckUpdateToken(dat.Login, dat.Password, dat.Token);
                        }
                    }
                    else
                    {
                        // With no stored login, the login page is shown as a modal.
                        await Login();
                    }
                }

                await CheckVersion();
            }
            catch (Exception e)
            {
                // Exceptions are shown only when catchForDebug is set, and the constructor sets it
                // to false; otherwise they are ignored.
                if (AppSetting.Get.catchForDebug)
                {
                    // The notification id comes from the current time, e.g. 12:34:56.789 gives
                    // 34*100 + 56*10 + 789 = 4749.
                    CrossLocalNotifications.Current.Show("Отладка LoginPage (сообщение catch LoadData)",
                    e.Message+" "+DateTime.Now.ToString(),
                    DateTime.Now.Minute * 100 + DateTime.Now.Second * 10 + DateTime.Now.Millisecond);
                }
            }
        }

        // Проверка версии
        private async Task<APIStatus> CheckVersion()
        {
            AppSetting.callPushService = false;
            // Offline, no request is sent: the status text is set for autonomous mode, shown as a
            // long toast, and a status with code 0 is returned.
            if (AppSetting.activeNetwork)
            {
                try
                {
                    BasicRequest basicRequest = new BasicRequest();
                    basicRequest.Action = new BasicAction()
                    {
                        Method = "app.version.get",
                        Parametr = new Dictionary<string, string>() {
                        { "version", "1.6" }
                    }
                    };

                    DataSender dataSender = new DataSender();
                    BasicResponse response = await dataSender.client.Infoobmen(basicRequest);

                    // Codes 999 and 666 both set the shared status text; 666 also shows an alert
                    // and closes the app. Any other error code is returned without side effects.
                    if (response.Action.isHasError)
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
                    return response.Action.APIStatus;
                }
                catch
                {
                    // Any exception during the request is turned into a status with code 0, the
                    // same one returned when offline.
                    return new APIStatus("Ошибка проверки версии", 0);
                }
            }
            else
            {
                AppSetting.apiStatus = "Сервис временно не доступен. Автономная работа.";
                DependencyService.Get<IToastMessage>().LongAlert(AppSetting.apiStatus);
                return new APIStatus("Ошибка проверки версии", 0);
            }
        }
        #region Перейти в уведомление
        private void GotoPush()
        {
            // Page ids below 4 are used directly as tab indexes. Id 13 maps to tab 1: (13 - (13 -
            // 10)) / 10 = 10 / 10 = 1. Any other id opens tab 4, and in that case goUserId is left
            // unchanged.
            AppSetting.needUpdateData = false;//для чатов не нужно обновлять данные
            if (AppSetting.goPageId <4 || AppSetting.goPageId == 13)
            {
                if (AppSetting.goPageId == 13)
                {
                    this.CurrentPage = Children[((AppSetting.goPageId) - (AppSetting.goPageId - 10)) / 10];
                }
                else
                {
                    this.CurrentPage = Children[AppSetting.goPageId];
                }
                AppSetting.goUserId = 0;
            }
            else
            {
                this.CurrentPage = Children[4];
                
            }
        }
        #endregion

        #region Обработчки свитчей
        //смена страницы таббар
        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();

            // On each tab switch, every page except MorePage is removed from the more tab's stack,
            // so returning to that tab shows its root. Pages are matched by type name here.
            if (morePage.Navigation.NavigationStack.Count() > 1) 
            {
                foreach (Page itempage in morePage.Navigation.NavigationStack.ToList())
                {
                   
                    if (itempage.GetType().Name != "MorePage")
                    {
                        morePage.Navigation.RemovePage(itempage);
                    };
                }

            }
            // The connectivity check is started in the background and its result is not awaited.
            Task.Run(() =>
            {
                return Connection.IsAvailable();
            });

            // Assumes every tab child is a NavigationPage; the page checked is the one on top of
            // that tab's stack.
            Page page = ((NavigationPage)this.CurrentPage).CurrentPage;

            // Page types are tested one after another, and only the type that matches has its
            // refresh method called.
            if (page is HomePage hp) { hp.CreateNews(); quabetecReload = false; }

            if (page is QuabetecPage dp) { dp.MyOnAppearing(); quabetecReload = false; }

            if (page is TabelPage tp) tp.MyOnAppearing();

            if (page is TabelItogPage ti) ti.MyOnAppearing();

            if (page is FoodPage fp) fp.MyOnAppearing();
            if (page is ChartsPage cp) cp.MyOnAppearing();
            if (page is MorePage mr) mr.MyOnAppearing();
        }
        #endregion

        #region Авторизация
        private async Task Login()
        {
            await Connection.IsAvailable();
            await Navigation.PushModalAsync(new LoginPage());

        }
        #endregion

        #region Обработчки смены смены страниць
        //кнопка на главную
        public async void GoHome(bool loadpages = true)
        {
            // Closes pages opened from the more tab and selects the first tab, then closes the top
            // modal, such as the login page pushed by Login. It rebuilds the tabs only when
            // loadpages is true.
            if (morePage.Navigation.NavigationStack.Count > 0)
            {
                foreach (Page page in morePage.Navigation.NavigationStack.ToList())
                {
                    if (page.GetType() != typeof(MorePage))
                    {
                        morePage.Navigation.RemovePage(page);
                    }
                }
                this.CurrentPage = Children[0];
            }
            if (Navigation.ModalStack.Count > 0) await Navigation.PopModalAsync();
            if (loadpages) await LoadPages(true);
        }

        /// <summary>
        /// Rebuilds the tabs in a fixed order: home (only when loadHome is true), diary, food,
        /// charts, more. An exception stops the remaining tabs from being rebuilt and is discarded.
        /// </summary>
        public async Task LoadPages(bool loadHome = false)
        {
            try
            {
                if (loadHome)
                {
                    if (profilePage.Navigation.NavigationStack.Count > 0)
                    {
                        // A fresh root is inserted before the current root page, and the stack is
                        // then popped to that root. This rebuilds the tab without a visible push
                        // animation. The Else branch only runs when the stack is empty.
                        Page pg = profilePage.Navigation.NavigationStack[0];
                        profilePage.Navigation.InsertPageBefore(new HomePage(), pg);
                        await profilePage.PopToRootAsync();
                    }
                    else
                    {
                        await profilePage.PushAsync(new HomePage());
                    }
                }

                // Same root swap as the home tab, applied to the diary tab.
                if (quabetecPage.Navigation.NavigationStack.Count > 0)
                {
                    Page pg = quabetecPage.Navigation.NavigationStack[0];
                    quabetecPage.Navigation.InsertPageBefore(new QuabetecPage(), pg);
                    await quabetecPage.PopToRootAsync();
                }
                else
                {
                    await quabetecPage.PushAsync(new QuabetecPage());
                }

                if (foodPage.Navigation.NavigationStack.Count > 0)
                {
                    Page pg = foodPage.Navigation.NavigationStack[0];
                    foodPage.Navigation.InsertPageBefore(new FoodPage(), pg);
                    await foodPage.PopToRootAsync();
                }
                else
                {
                    await foodPage.PushAsync(new FoodPage());
                }

                if (chartsPage.Navigation.NavigationStack.Count > 0)
                {
                    // Here the new page is inserted before the top of the stack instead of the
                    // root; with a single page, top and root are the same, so the new ChartsPage
                    // becomes the root.
                    Page pg = chartsPage.Navigation.NavigationStack[chartsPage.Navigation.NavigationStack.Count - 1];
                    chartsPage.Navigation.InsertPageBefore(new ChartsPage(), pg);
                    await chartsPage.PopToRootAsync();
                }
                else
                {
                    await chartsPage.PushAsync(new ChartsPage());
                }

                if (morePage.Navigation.NavigationStack.Count > 0)
                {
                    // Same top-of-stack insertion as the charts tab. With a single page, the new
                    // MorePage replaces it as the root.
                    Page pg = morePage.Navigation.NavigationStack[morePage.Navigation.NavigationStack.Count - 1];
                    morePage.Navigation.InsertPageBefore(new MorePage(), pg);
                    await morePage.PopToRootAsync();
                }
                else
                {
                    await morePage.PushAsync(new MorePage());
                }
            }
            catch (Exception)
            {
            }


        }

        #endregion

        #region Смена страниц дневника

        /// <summary>
        /// Replaces the diary tab's content with the view for indx (0 to 3), using the same
        /// insert-then-pop-to-root swap. Other values change nothing. The tab's stack must not be
        /// empty.
        /// </summary>
        public async void QuabetecChangePage(int indx)
        {
            // The new page is inserted before the current top page. With a one-page stack, the new
            // page becomes the root.
            Page page = quabetecPage.Navigation.NavigationStack[quabetecPage.Navigation.NavigationStack.Count - 1];

            if (indx == 0)
            {
                // Already showing the diary, so nothing is rebuilt and no log is sent.
                if (quabetecPage.Navigation.NavigationStack[quabetecPage.Navigation.NavigationStack.Count - 1].GetType().Name == "QuabetecPage") return;
                this.dropdownIndex = indx;
                AppSetting.Get.SendLog("Страница-Дневник");
                quabetecPage.Navigation.InsertPageBefore(new QuabetecPage(), page);
                await quabetecPage.PopToRootAsync(); 
            }
            if (indx == 1)
            {
                // Indexes 1 and 2 both use TabelPage, so the type name alone cannot tell them
                // apart. The guard also compares dropdownIndex and rebuilds when switching between
                // 1 and 2.
                if (quabetecPage.Navigation.NavigationStack[quabetecPage.Navigation.NavigationStack.Count - 1].GetType().Name == "TabelPage" && dropdownIndex == indx) return;
                // dropdownIndex is updated before the new TabelPage is constructed.
                this.dropdownIndex = indx;
                AppSetting.Get.SendLog("Страница-Табель_основной");
                quabetecPage.Navigation.InsertPageBefore(new TabelPage(), page);
                await quabetecPage.PopToRootAsync();
            }
            if (indx == 2)
            {

                if (quabetecPage.Navigation.NavigationStack[quabetecPage.Navigation.NavigationStack.Count - 1].GetType().Name == "TabelPage" && dropdownIndex == indx) return;
                this.dropdownIndex = indx;
                AppSetting.Get.SendLog("Страница-Табель_посещаемость");
                quabetecPage.Navigation.InsertPageBefore(new TabelPage(), page);
                await quabetecPage.PopToRootAsync();
            }
            if (indx == 3)
            {
                if (quabetecPage.Navigation.NavigationStack[quabetecPage.Navigation.NavigationStack.Count - 1].GetType().Name == "TabelItogPage") return;
                this.dropdownIndex = indx;
                AppSetting.Get.SendLog("Страница-итоговые");
                quabetecPage.Navigation.InsertPageBefore(new TabelItogPage(), page);
                await quabetecPage.PopToRootAsync();
            }

        } 
        #endregion

        #region Обработчик кнопки назад

        /// <summary>
        /// Always returns true, so the platform's default back action never runs. The page on top
        /// of the current tab decides what happens.
        /// </summary>
        protected override bool OnBackButtonPressed()//Обработчик кнопки назад
        {
            Task.Run(() =>
            {
                return Connection.IsAvailable();
            });

            string page = ((NavigationPage)this.CurrentPage).CurrentPage.GetType().Name;

            // The HomePage check comes before the popup check, so on the home page the exit
            // question appears even when a popup is open.
            if (page == "HomePage")
            {
                // DisplayAlert is awaited inside a main-thread callback because this override must
                // return synchronously.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (await DisplayAlert("Выход", "Выйти из приложения?", "Да", "Нет"))
                    {
                        switch (Device.RuntimePlatform)
                        {
                            case Device.UWP: break;
                            case Device.iOS: break;
                            // Only Android closes the app, through the ICloseApplication service
                            // when it is registered. On UWP and iOS, confirming does nothing.
                            case Device.Android:
                                ICloseApplication closer = DependencyService.Get<ICloseApplication>();
                                if (closer != null) closer.closeApplication();
                                break;
                        }
                    }
                });
            }
            else if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                // Every open popup is closed in one step, and the call is not awaited.
                PopupNavigation.Instance.PopAllAsync();
            }
            else if (page== "NewsDetaliPage")
            {
                // Each detail page is popped from the tab stack that hosts it: news from the home
                // tab, tabel details from the diary tab, payment and transfer from the food tab,
                // and the rest from the more tab.
                profilePage.PopAsync();
            }
            else if (page == "TabelDetailPage" )
            {
                quabetecPage.PopAsync();
            }
            else if (page == "PayPage")
            {
                foodPage.PopAsync();
            }
            else if (page == "TransferPage")
            {
                foodPage.PopAsync();
            }
            else if (page == "SkudPage" )
            {
                morePage.PopAsync();
            }
            else if (page == "ChatPage")
            {
                morePage.PopAsync();
            }
            else if (page == "ChatDetailPage")
            {
                morePage.PopAsync();
            }
            else if (page == "SettingsPage")
            {
                morePage.PopAsync();
            }
            else if (page == "LoginChoosePage")
            {
                morePage.PopAsync();
            }
            else if (page == "LoginPage")
            {
                morePage.PopAsync();
            }
            else if (page == "SchoolPage" )
            {
                morePage.PopAsync();
            }
            else if (page == "ContingentPage")
            {
                morePage.PopAsync();
            }
            else if (page == "FaqPage")
            {
                morePage.PopAsync();
            }
            else if (page == "FeedbackPage")
            {
                morePage.PopAsync();
            }
            else if (page == "AboutPage" )
            {
                morePage.PopAsync();
            }
            else
            {
                // Any other page type, including the root pages of the other tabs, sends the user
                // back to the first tab.
                this.CurrentPage = Children[0];
            }
            return true;
        }
        #endregion


    }
}
