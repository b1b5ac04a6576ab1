using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.PlatformsHooks.Events;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.Pages;

namespace MobileApp
{
    /// <summary>
    /// The content-app engine, .NET MAUI generation (MauiProgram.CreateMauiApp's UseMauiApp). Its window starts on
    /// InitialPage, which loads the customer's content and then calls OpenMainPage: the start page of the
    /// content (tagged "menu.startmenu") on the first opening, else the menu of its navigation type: the shell
    /// of the left menu (NavigationMenu, in the root navigation page whose alerts the pages show) or the grid.
    /// </summary>
    public class App : Application
    {
        private Window window;

        /// <summary>
        /// The page of the app's window, for alerts shown before a navigation page exists.
        /// </summary>
        public static Page AppMainPage => (Current as App)?.window?.Page;

        /// <summary>
        /// The element tagged "menu.startmenu": the page shown before the menu, when the content has one.
        /// </summary>
        public DataContentPageElement MainStartDataContentPageElement { get; set; }

        /// <summary>
        /// True once a main page has been opened in this run.
        /// </summary>
        public bool AppAlreadyLaunched { get; private set; }

        /// <summary>
        /// Asked after a login or a registration, when the content has notification categories: the
        /// notification parameters open with the next main page.
        /// </summary>
        public bool ShowNotificationParameters { get; set; }

        /// <summary>
        /// Pages on which the keyboard may cover the content (web pages with forms) ask for it; kept for the
        /// platform's window.
        /// </summary>
        public bool KeyboardVisibilityEnabled { get; private set; }

        private bool startPageShown;

        protected override Window CreateWindow(IActivationState activationState)
        {
            window = new Window(new InitialPage());
            return window;
        }

        /// <summary>
        /// Back in the foreground: once the content was last checked more than
        /// DataContentHashCheckTimeIntervalInMinutes ago, the app starts again from InitialPage, which checks
        /// the content's hash with the server.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (AppAlreadyLaunched && Settings.LastDataContentHashCheck.AddMinutes(LogicConstants.DataContentHashCheckTimeIntervalInMinutes) < DateTime.UtcNow)
            {
                ReloadMainPage(false);
            }
        }

        public void EnableKeyboardVisibility(bool enabled)
        {
            KeyboardVisibilityEnabled = enabled;
        }

        /// <summary>
        /// Opens the start page (openParentPage, when the content has one) or the menu built for the
        /// content's navigation type. closeModalsAndPutParentPageInNavigation only closes the modal pages and
        /// returns the navigation given to its root, so a page pushed next sits above the main page.
        /// </summary>
        public async void OpenMainPage(INavigation navigation, bool openParentPage, bool closeModalsAndPutParentPageInNavigation)
        {
            if (closeModalsAndPutParentPageInNavigation && window?.Page != null)
            {
                while (window.Page.Navigation.ModalStack.Count > 0)
                {
                    await window.Page.Navigation.PopModalAsync(false);
                }

                await (navigation ?? UiHelper.SafeNavigation())?.PopToRootAsync(false);
                return;
            }

            bool firstOpening = !AppAlreadyLaunched;
            AppAlreadyLaunched = true;
            NavigationState.MenuSelection.MenuItems = BuildMenuItems();
            startPageShown = openParentPage && MainStartDataContentPageElement != null;

            if (startPageShown)
            {
                NavigationState.NavigationMenu = null;
                SetRoot(root => PageManager.CreatePageElement(root, null, PageType.Normal, MainStartDataContentPageElement, null, true));
            }
            else if (LogicState.CurrentDataContent.NavigationType == NavigationType.NavigationGrid)
            {
                NavigationState.NavigationMenu = null;
                SetRoot(root => new NavigationGrid(root));
            }
            else
            {
                var menu = new NavigationMenu();
                SetRoot(root => menu);
                menu.Open();
            }

            if (firstOpening)
            {
                AskForRatingAndUpdate();
            }

            // Once a run, where the platform has notifications: the app listens to them (a message held until then comes
            // now), then the platform registers the device for the customer's pushes (OnNotificationRegistered).
            if (DependencyService.Get<INotificationHook>() is { AreEventsSet: false } notificationHook)
            {
                notificationHook.MessageReceived += OnNotificationMessageReceived;
                notificationHook.AreEventsSet = true;
                notificationHook.InitializeNotifications(LogicState.CurrentDataContent.AndroidNotificationsCode);
            }

            var notificationCategoriesPage = LogicState.CurrentDataContent.FilteredPages.FirstOrDefault(p => p.PageType == PageType.NotificationCategories);
            if (ShowNotificationParameters && notificationCategoriesPage != null)
            {
                ShowNotificationParameters = false;
                await NavigationHelper.FindAndPushMatchingPage(UiHelper.SafeNavigation(), -notificationCategoriesPage.Id);
            }
        }

        /// <summary>
        /// The platform gave the device its push token: it is kept and the device registered with the push server for
        /// the chosen categories.
        /// </summary>
        public static async void OnNotificationRegistered(object sender, RegisterEventArgs args)
        {
            Settings.NotificationPushToken = args.RegistrationId;
            using var pushApiClient = new PushApiClient();
            await pushApiClient.Initialize();
            await pushApiClient.Register(args.RegistrationId, args.DeviceName, Settings.NotificationCategories ?? string.Empty);
        }

        /// <summary>
        /// Starts again from InitialPage: the content is checked against the server (and downloaded again
        /// when Settings.DataContentVersion was cleared), then the main page opens, the start page only when
        /// openParentPage asks for it.
        /// </summary>
        public void ReloadMainPage(bool openParentPage = false)
        {
            NavigationState.NavigationMenu = null;
            NavigationState.NavigationPage = null;
            AppAlreadyLaunched = AppAlreadyLaunched && !openParentPage;
            window.Page = new InitialPage();
        }

        /// <summary>
        /// From the start page: opens the menu, then the entry holding the element.
        /// </summary>
        public async void ReloadAndOpenDefaultMenuEntryAfterMainStartPage(INavigation navigation, int elementId)
        {
            OpenMainPage(navigation, false, false);
            await NavigationHelper.FindAndPushMatchingPage(UiHelper.SafeNavigation(), elementId, true);
        }

        /// <summary>
        /// Back pressed on the root page. With throwEvent the current page first gets the press; the press
        /// then returns from the menu to the start page. False: the platform may close the app.
        /// </summary>
        public static bool ManageBackPressed(bool throwEvent)
        {
            if (Current is not App app)
            {
                return false;
            }

            if (throwEvent && NavigationState.NavigationPage?.CurrentPage is ContentPageExtended page && page.BackButtonPressed(false))
            {
                return true;
            }

            if (app.MainStartDataContentPageElement != null && !app.startPageShown)
            {
                app.OpenMainPage(null, true, false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Once a run, when the main page first opens: the store rating prompt on the launch the content asks
        /// for (RateHandler), then, when the content asks for it, the store's version check
        /// (VersionCheckHandler).
        /// </summary>
        private async void AskForRatingAndUpdate()
        {
            var page = NavigationState.NavigationPage;
            if (RateHandler.ShouldAskRating() && await page.DisplayAlert(GlobalResources.AppRating, GlobalResources.AskForAppRating, GlobalResources.Yes, GlobalResources.No)
                && RateHandler.GetRateLink() is string rateLink)
            {
                await Launcher.Default.OpenAsync(new Uri(rateLink));
            }

            if (VersionCheckHandler.ShouldCheckVersion() && await VersionCheckHandler.IsAnUpdateAvailable()
                && await page.DisplayAlert(GlobalResources.VersionUpdate, GlobalResources.AskForVersionUpdate, GlobalResources.Yes, GlobalResources.No)
                && VersionCheckHandler.GetStoreLink() is string storeLink)
            {
                await Launcher.Default.OpenAsync(new Uri(storeLink));
            }
        }

        // A push or a notification opened: the page or element its NewsId names opens, as a scanned code opens its
        // linked page; else its text shows.
        private async void OnNotificationMessageReceived(object sender, MessageEventArgs e)
        {
            if (int.TryParse(e.NewsId, out int linkedPageId) && DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, linkedPageId)?.PageOrElementFound == true)
            {
                await NavigationHelper.FindAndPushMatchingPage(UiHelper.SafeNavigation(), linkedPageId, true);
            }
            else
            {
                await AppMainPage.DisplayAlert(LogicState.CurrentDataContent.Name, e.Message, GlobalResources.Ok);
            }
        }

        // The root navigation page of the window: the pages push onto it, and it shows the alerts.
        private void SetRoot(Func<INavigation, Page> root)
        {
            var navigationPage = new NavigationPage();
            var page = root(navigationPage.Navigation);
            navigationPage.PushAsync(page, false);
            NavigationState.NavigationPage = navigationPage;
            window.Page = navigationPage;
        }

        /// <summary>
        /// One entry per menu page (sorted), then the parameters and, in demo mode, the demo entry.
        /// </summary>
        private static ObservableCollection<MenuEntry> BuildMenuItems()
        {
            var items = new ObservableCollection<MenuEntry>();
            int count = LogicState.CurrentDataContent.PagesSorted().Count;
            for (int i = 0; i < count; i++)
            {
                items.Add(new MenuEntry(MenuEntryKind.Page, i));
            }

            if (LogicState.DisplayParametersPage)
            {
                items.Add(new MenuEntry(MenuEntryKind.Parameters, MenuEntry.MenuParameterVirtualPosition));
            }

            if (LogicHelper.IsDemoApplication)
            {
                items.Add(new MenuEntry(MenuEntryKind.Demo, MenuEntry.MenuDemoVirtualPosition));
            }

            return items;
        }
    }
}
