using System.Collections.ObjectModel;
using System.Linq;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Ui.Container;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.Pages;
using MobileApp.Ui.ViewElement;
using Xamarin.Forms;

namespace MobileApp
{
    /// <summary>
    /// The content-app engine, Xamarin.Forms generation (created by the Android head with new App()).
    /// It starts on InitialPage, which loads the customer's content and then calls OpenMainPage.
    /// </summary>
    public class App : Application
    {
        /// <summary>
        /// Set while a page is built only to fix the iOS bar icons; such a page builds no content.
        /// </summary>
        public static bool SpecialPageToFixBarIconsOnIos { get; set; }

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
        /// Set by pages that must not be replaced when the app comes back (the time clock).
        /// </summary>
        public bool DiscardApplicationActivatedAgain { get; set; }

        private bool startPageShown;

        public App()
        {
            MainPage = new InitialPage();
        }

        /// <summary>
        /// Back in the foreground: once the content was last checked more than
        /// DataContentHashCheckTimeIntervalInMinutes ago, the app starts again from InitialPage,
        /// which checks the content's hash with the server.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (!DiscardApplicationActivatedAgain && AppAlreadyLaunched
                && Settings.LastDataContentHashCheck.AddMinutes(LogicConstants.DataContentHashCheckTimeIntervalInMinutes) < System.DateTime.UtcNow)
            {
                ReloadMainPage();
            }
        }

        /// <summary>
        /// Called by the Android head each time its activity resumes: the same check as OnResume.
        /// </summary>
        public void ApplicationActivatedAgain()
        {
            OnResume();
        }

        /// <summary>
        /// Opens the start page (openParentPage, when the content has one) or the menu built for the
        /// content's navigation type. closeModalsAndPutParentPageInNavigation only closes the modals and
        /// returns the current navigation to its root, so a page pushed next sits above the main page.
        /// </summary>
        public async void OpenMainPage(bool openParentPage, bool closeModalsAndPutParentPageInNavigation)
        {
            if (closeModalsAndPutParentPageInNavigation && NavigationState.NavigationPage != null)
            {
                while (MainPage.Navigation.ModalStack.Count > 0)
                {
                    await MainPage.Navigation.PopModalAsync(false);
                }

                await NavigationState.NavigationPage.PopToRootAsync(false);
                return;
            }

            bool firstOpening = !AppAlreadyLaunched;
            AppAlreadyLaunched = true;
            NavigationState.MenuSelection.MenuItems = BuildMenuItems();
            startPageShown = openParentPage && MainStartDataContentPageElement != null;

            if (startPageShown)
            {
                var startPage = PageManager.CreatePageElement(null, PageType.Normal, MainStartDataContentPageElement, null, false, true);
                SetNavigationRoot(startPage);
            }
            else if (LogicState.CurrentDataContent.NavigationType == CommonConst.NavigationTypeGrid)
            {
                SetNavigationRoot(new NavigationGrid());
            }
            else
            {
                // NavigationMenu registers its own navigation page in NavigationState.
                MainPage = new NavigationMenu();
            }

            if (firstOpening)
            {
                AskForRatingAndUpdate();
                ListenToNotifications();
            }

            var notificationCategoriesPage = LogicState.CurrentDataContent.FilteredPages.FirstOrDefault(p => p.PageType == PageType.NotificationCategories);
            if (ShowNotificationParameters && notificationCategoriesPage != null)
            {
                ShowNotificationParameters = false;
                await NavigationHelper.FindAndPushMatchingPage(-notificationCategoriesPage.Id, PageAnimationType.Default);
            }
        }

        /// <summary>
        /// Once a run, when the main page first opens: the store rating prompt on the launch the content asks for
        /// (RateHandler), then, when the content asks for it, the store's version check (VersionCheckHandler).
        /// </summary>
        private async void AskForRatingAndUpdate()
        {
            if (RateHandler.ShouldAskRating() && await MainPage.DisplayAlert(GlobalResources.AppRating, GlobalResources.AskForAppRating, GlobalResources.Yes, GlobalResources.No)
                && RateHandler.GetRateLink() is string rateLink)
            {
                Device.OpenUri(new System.Uri(rateLink));
            }

            if (VersionCheckHandler.ShouldCheckVersion() && await VersionCheckHandler.IsAnUpdateAvailable()
                && await MainPage.DisplayAlert(GlobalResources.VersionUpdate, GlobalResources.AskForVersionUpdate, GlobalResources.Yes, GlobalResources.No)
                && VersionCheckHandler.GetStoreLink() is string storeLink)
            {
                Device.OpenUri(new System.Uri(storeLink));
            }
        }

        /// <summary>
        /// Once a run, when the main page first opens and the platform registered a notification hook: the token it
        /// hands registers the device with the push server for the chosen categories; a message opens the page or
        /// element its NewsId names, as a scanned code opens its linked page, else its text shows. A message held until
        /// now is handed on when AreEventsSet is set; then the notifications start with the content's Android
        /// notifications code (none: no pushes).
        /// </summary>
        private void ListenToNotifications()
        {
            var notificationHook = DependencyService.Get<INotificationHook>();
            if (notificationHook == null)
            {
                return;
            }

            notificationHook.Registered += async (sender, args) =>
            {
                Settings.NotificationPushToken = args.RegistrationId;
                using (var pushApiClient = new PushApiClient())
                {
                    await pushApiClient.Initialize();
                    await pushApiClient.Register(args.RegistrationId, args.DeviceName, Settings.NotificationCategories ?? string.Empty);
                }
            };
            notificationHook.MessageReceived += async (sender, args) =>
            {
                if (int.TryParse(args.NewsId, out int linkedPageId) && DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, linkedPageId)?.PageOrElementFound == true)
                {
                    await NavigationHelper.FindAndPushMatchingPage(linkedPageId, PageAnimationType.Default);
                }
                else
                {
                    await MainPage.DisplayAlert(GlobalResources.GeneralInformation, args.Message, GlobalResources.Ok);
                }
            };
            notificationHook.AreEventsSet = true;
            notificationHook.InitializeNotifications(LogicState.CurrentDataContent.AndroidNotificationsCode);
        }

        /// <summary>
        /// Starts again from InitialPage: the content is checked against the server (and downloaded
        /// again when Settings.DataContentVersion was cleared), then the main page opens.
        /// </summary>
        public void ReloadMainPage()
        {
            NavigationState.DetailPage?.CleanUp();
            NavigationState.DetailPage = null;
            NavigationState.NavigationPage = null;
            NavigationState.Reset();
            MainPage = new InitialPage();
        }

        /// <summary>
        /// From the start page: opens the menu, then the entry holding the element. navigation is the
        /// caller's; the menu's own navigation is used here.
        /// </summary>
        public async void ReloadAndOpenDefaultMenuEntry(INavigation navigation, int elementId)
        {
            NavigationState.Reset();
            OpenMainPage(false, false);
            await NavigationHelper.FindAndPushMatchingPage(elementId, PageAnimationType.Default, checkMenuTopEntry: true);
        }

        /// <summary>
        /// Back pressed on the root page. With throwEvent the current page first gets the press (a
        /// device back); the press is then used to return from the menu to the start page. False: the
        /// platform may close the app.
        /// </summary>
        public static bool ManageBackPressed(bool throwEvent)
        {
            if (!(Current is App app))
            {
                return false;
            }

            if (throwEvent && NavigationState.NavigationPage?.CurrentPage is ContentPageExtended page && page.BackButtonPressed(false))
            {
                return true;
            }

            if (app.MainStartDataContentPageElement != null && !app.startPageShown)
            {
                app.OpenMainPage(true, false);
                return true;
            }

            return false;
        }

        private void SetNavigationRoot(Page root)
        {
            var navigationPage = new AnimationNavigationPageExtended(root);
            NavigationState.NavigationPage = navigationPage;
            NavigationState.MainPage = navigationPage;
            MainPage = navigationPage;
        }

        /// <summary>
        /// One entry per menu page (sorted), then the parameters and, in demo mode, the demo entries.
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
                items.Add(new MenuEntry(MenuEntryKind.Parameters, items.Count));
            }

            if (LogicHelper.IsDemoApplication)
            {
                items.Add(new MenuEntry(MenuEntryKind.Demo, items.Count));
            }

            return items;
        }
    }
}
