/*
 * Starts the Prism-based Xamarin.Forms app, sets up shared services and resources, and picks the
 * first screen from stored login state. The Prism base class calls RegisterTypes first, which maps
 * every page and popup to its view model under a navigation key. It then calls OnInitialized,
 * which registers the Syncfusion license and loads the XAML resources. Next it starts App Center
 * analytics and crash reporting, adds the palette colors to Resources and sets toast defaults.
 * Only after that does it navigate to the login, verification or home page.
 */
using Acr.UserDialogs;
using Application.Platform.Colors;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MobileApp.DirectoryViews;
using MobileApp.DirectoryViewModels;
using MobileApp.FolderViews;
using MobileApp.FolderViewModels;
using MobileApp.PeopleTeamViews;
using MobileApp.PeopleTeamViewModels;
using MobileApp.ConfigurationsViews;
using MobileApp.ConfigurationsViewsViewModel;
using MobileApp.SharedPopups;
using MobileApp.SharedPopupsViewModels;
using MobileApp.SubfolderViews;
using MobileApp.SubfolderViewModels;
using MobileApp.TaskViews;
using MobileApp.TaskViewModels;
using MobileApp.UserViews;
using MobileApp.UserViewModels;
using MobileApp.NotificationsViews;
using MobileApp.NotificationsViewModels;
using Prism;
using Prism.Ioc;
using Prism.Plugin.Popups;
using Syncfusion.Licensing;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp
{
    public partial class App
    {
        /// <summary>
        /// Hands the platform initializer to the Prism base, which builds the container and runs
        /// RegisterTypes before OnInitialized.
        /// </summary>
        public App(IPlatformInitializer initializer) : base(initializer) { }

        // -- Overrides --

        protected async override void OnInitialized()
        {
            // Registered first so the license is in place before any Syncfusion control is
            // created, which can happen as soon as XAML loads.
            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
#pragma warning disable XF0002 // Make sure XAML resources are precompiled at build time
            InitializeComponent();
#pragma warning restore XF0002 // Make sure XAML resources are precompiled at build time
            // The secret string is split by platform ("android=...;ios=...;") and starts only the
            // Analytics and Crashes services; crash reporting covers what happens after this call.
            AppCenter.Start($"android=YOUR_ANDROID_APP_SECRET;" +
                            $"ios=YOUR_IOS_APP_SECRET;",
                            typeof(Analytics), typeof(Crashes));

            // ResourceDictionary.Add throws on a key that already exists, so none of these keys
            // may also be defined in App.xaml. This must also run before navigation, because the
            // pages created there look the colors up.
            SetDictionary();
            // Set before any page opens so every toast gets these defaults unless a call overrides
            // them.
            SetToastConfigurations();

            #region Navigation

            // Preferences.Get returns the given default when the key is absent, so a fresh install
            // with no stored flags goes to the login page.
            if (!Preferences.Get("IsLogged", false))
            {
                // The leading "/" makes the URI absolute, replacing the whole navigation stack so
                // Back cannot return past this page. With ConfigureAwait(false) nothing after the
                // await relies on the UI thread, and because the method is async void a navigation
                // failure is not reported to any caller.
                await NavigationService.NavigateAsync("/NavigationPage/LoginPage").ConfigureAwait(false);
            }
            else if (!Preferences.Get("IsEmailVerified", false))
            {
                // Reached when the user is logged in but the email is not yet verified.
                await NavigationService.NavigateAsync("/NavigationPage/VerificationPage").ConfigureAwait(false);
            }
            else
            {
                // Each segment is a navigation key from RegisterTypes: MasterPage hosts a
                // NavigationPage whose first page is HomePage.
                await NavigationService.NavigateAsync("/MasterPage/NavigationPage/HomePage").ConfigureAwait(false);
            }
            #endregion

        }

        /// <summary>
        /// OnResume, OnSleep and OnStart have empty bodies, so the stored flags are read only once,
        /// in OnInitialized, and not again when the app returns to the foreground.
        /// </summary>
        protected override void OnResume()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnStart()
        {
        }

        /// <summary>
        /// Each RegisterForNavigation call registers the view under its class name and ties it to
        /// the given view model. The strings used in NavigateAsync must therefore match these class
        /// names exactly.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {

            // Registered with no view model so the "NavigationPage" segment in the startup URIs
            // resolves to a plain navigation container.
            containerRegistry.RegisterForNavigation<NavigationPage>();
            // Lets the popup pages registered below be opened with the same NavigateAsync calls as
            // ordinary pages.
            containerRegistry.RegisterPopupNavigationService();
            // Supplies the "MasterPage" key used in the home URI.
            containerRegistry.RegisterForNavigation<MasterPage, MasterViewModel>();
            //Shared Popups
            containerRegistry.RegisterForNavigation<AddPickerPopUp, AddPickerViewModel>();
            containerRegistry.RegisterForNavigation<CalendarPickerPopup, CalendarPickerViewModel>();
            containerRegistry.RegisterForNavigation<CollaboratorPickerPopup, CollaboratorPickerViewModel>();
            containerRegistry.RegisterForNavigation<DateTimePickerPopup, DateTimePickerViewModel>();
            containerRegistry.RegisterForNavigation<FolderOptionsPopup, FolderOptionsViewModel>();
            containerRegistry.RegisterForNavigation<HomeHelpInfoPopup, HomeHelpInfoViewModel>();
            containerRegistry.RegisterForNavigation<MultipleOptionPickerPopup, MultipleOptionPickerViewModel>();
            containerRegistry.RegisterForNavigation<PortfolioDetailsPopup, PortfolioDetailsViewModel>();
            containerRegistry.RegisterForNavigation<PortfolioFormPopup, PortfolioFormViewModel>();
            containerRegistry.RegisterForNavigation<ProjectDetailsPopup, ProjectDetailsViewModel>();
            containerRegistry.RegisterForNavigation<ProjectFormPopup, ProjectFormViewModel>();
            containerRegistry.RegisterForNavigation<SingleOptionPickerPopup, SingleOptionPickerViewModel>();
            containerRegistry.RegisterForNavigation<TaskViewOptionsPopup, TaskViewOptionsViewModel>();
            //Home
            containerRegistry.RegisterForNavigation<HomePage, HomeViewModel>();
            //Folder
            containerRegistry.RegisterForNavigation<FolderPage, FolderViewModel>();
            //Task
            containerRegistry.RegisterForNavigation<TaskDetailPage, TaskDetailViewModel>();
            // Filter, delete and update popups sit with the task pages but are opened through the
            // popup navigation service like the shared popups.
            containerRegistry.RegisterForNavigation<TaskFiltersPopup, TaskFiltersViewModel>();
            containerRegistry.RegisterForNavigation<TaskFormPage, TaskFormViewModel>();
            containerRegistry.RegisterForNavigation<TasksForTodayPage, TasksForTodayViewModel>();
            containerRegistry.RegisterForNavigation<TasksListPage, TasksListViewModel>();
            containerRegistry.RegisterForNavigation<TaskDeleteOptionsPopup, TaskDeleteOptionsViewModel>();
            containerRegistry.RegisterForNavigation<TaskUpdateOptionsPopup, TaskUpdateOptionsViewModel>();
            //People & Team
            containerRegistry.RegisterForNavigation<PeopleTeamList, PeopleTeamListViewModel>();
            //Configurations
            containerRegistry.RegisterForNavigation<MenuConfigurations, MenuConfigurationsViewModel>();
            // A separate key from NotificationsListPage below, so both names can be navigated to
            // independently.
            containerRegistry.RegisterForNavigation<Notifications, NotificationsViewModel>();
            //User
            containerRegistry.RegisterForNavigation<ForgotPasswordPage, ForgotPasswordViewModel>();
            // LoginPage and VerificationPage are the keys OnInitialized navigates to at startup.
            containerRegistry.RegisterForNavigation<LoginPage, LoginViewModel>();
            containerRegistry.RegisterForNavigation<RegisterPage, RegisterViewModel>();
            containerRegistry.RegisterForNavigation<VerificationPage, VerificationViewModel>();
            //Subfolder
            containerRegistry.RegisterForNavigation<SubfolderPage, SubfolderViewModel>();
            //Directory
            containerRegistry.RegisterForNavigation<DirectoryListPage, DirectoryListViewModel>();
            containerRegistry.RegisterForNavigation<DirectoryInboxPage, DirectoryInboxViewModel>();
            //Notifications
            containerRegistry.RegisterForNavigation<NotificationsListPage, NotificationsListViewModel>();
        }

        // -- Private methods --
        void SetDictionary()
        {
            // Each resource key repeats its property name, so XAML refers to a color by the same
            // name as in code.
            Resources.Add("AuxiliarButtonBackgroundColor", BackgroundColors.AuxiliarButtonBackgroundColor);
            Resources.Add("CardBackgroundColor", BackgroundColors.CardBackgroundColor);
            Resources.Add("CardEdgeBackgroundColor", BackgroundColors.CardEdgeBackgroundColor);
            Resources.Add("DisabledButtonBackgroundColor", BackgroundColors.DisabledButtonBackgroundColor);
            Resources.Add("IndicatorCircleBackgroundColor", BackgroundColors.IndicatorCircleBackgroundColor);
            Resources.Add("InputBackgroundColor", BackgroundColors.InputBackgroundColor);
            Resources.Add("PopupBackgroundColor", BackgroundColors.PopupBackgroundColor);
            Resources.Add("PrimaryBackgroundColor", BackgroundColors.PrimaryBackgroundColor);
            Resources.Add("PrimaryButtonBackgroundColor", BackgroundColors.PrimaryButtonBackgroundColor);
            Resources.Add("PrimaryContainerBackgroundColor", BackgroundColors.PrimaryContainerBackgroundColor);
            Resources.Add("SecondaryBackgroundColor", BackgroundColors.SecondaryBackgroundColor);
            Resources.Add("SecondaryContainerBackgroundColor", BackgroundColors.SecondaryContainerBackgroundColor);

            // Border colors, grouped after the background colors; the order only matters in that
            // each key is added once.
            Resources.Add("BoxViewSeparatorColor", BorderColors.BoxViewSeparatorColor);
            Resources.Add("DangerBorderColor", BorderColors.DangerBorderColor);
            Resources.Add("LineSpacingBorderColor", BorderColors.LineSpacingBorderColor);
            Resources.Add("SuccessBorderColor", BorderColors.SuccessBorderColor);

            Resources.Add("DangerIconColor", IconColors.DangerIconColor);
            Resources.Add("PrimaryIconColor", IconColors.PrimaryIconColor);
            Resources.Add("SecondaryIconColor", IconColors.SecondaryIconColor);
            Resources.Add("SuccessIconColor", IconColors.SuccessIconColor);

            Resources.Add("CheckColor", MainColors.CheckColor);
            Resources.Add("PrimaryColor", MainColors.PrimaryColor);
            Resources.Add("SaturatedPrimaryColor", MainColors.SaturatedPrimaryColor);
            Resources.Add("UncheckColor", MainColors.UncheckColor);

            // Task colors give tasks their color categories as named resources.
            Resources.Add("BlueTaskColor", TaskColors.BlueTaskColor);
            Resources.Add("GrayTaskColor", TaskColors.GrayTaskColor);
            Resources.Add("GreenTaskColor", TaskColors.GreenTaskColor);
            Resources.Add("OrangeTaskColor", TaskColors.OrangeTaskColor);
            Resources.Add("RedTaskColor", TaskColors.RedTaskColor);
            Resources.Add("YellowTaskColor", TaskColors.YellowTaskColor);

            Resources.Add("DangerTextColor", TextColors.DangerTextColor);
            Resources.Add("PrimaryButtonTextColor", TextColors.PrimaryButtonTextColor);
            Resources.Add("PrimaryTextColor", TextColors.PrimaryTextColor);
            Resources.Add("SecondaryTextColor", TextColors.SecondaryTextColor);
            Resources.Add("SecondaryTitleTextColor", TextColors.SecondaryTitleTextColor);
            Resources.Add("SuccessTextColor", TextColors.SuccessTextColor);

            // Toast colors go with the toast defaults set in SetToastConfigurations.
            Resources.Add("DangerToastColor", ToastColors.DangerToastColor);
            Resources.Add("SuccessToastColor", ToastColors.SuccessToastColor);
            Resources.Add("WarningToastColor", ToastColors.WarningToastColor);
        }


        void SetToastConfigurations()
        {
            // TimeSpan(days, hours, minutes, seconds, milliseconds): 0, 0, 0, 2, 0 gives a
            // 2-second default display time.
            ToastConfig.DefaultDuration = new TimeSpan(0, 0, 0, 2, 0);
            // Toasts appear at the top of the screen unless a call sets another position.
            ToastConfig.DefaultPosition = ToastPosition.Top;
        }
    }
}
