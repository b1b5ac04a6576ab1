/*
 * Sets up the app shell. The constructor shows a loading screen, then on a background task wires
 * up the container and navigation and asks the authentication service whether a session exists. It
 * then switches on the main thread to either the login page or the menu-and-landing root. GoToRoot
 * and GoToLogin are the only places here that replace MainPage after startup. GoToRoot stores the
 * root in _rootPage, which MenuIsPresented reads. GoToLogin resets the created view models listed
 * by ViewModelLocator before logging out.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using MobileApp.Contracts.Models;
using MobileApp.Contracts.Services;
using MobileApp.Helpers;
using static MobileApp.Helpers.AppMessages;
using MobileApp.ViewModels.Base;
using MobileApp.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Xamarin.Forms.Application
    {
        /// <summary>
        /// Assigned only by GoToRoot, so it stays null until the user first reaches the root page.
        /// </summary>
        private static RootPage _rootPage;

        
        /// <summary>
        /// Opens or closes the side menu; reading or setting it before GoToRoot has run
        /// dereferences a null root page.
        /// </summary>
        public static bool MenuIsPresented
        {
            get
            {
                return _rootPage.IsPresented;
            }
            set
            {
                _rootPage.IsPresented = value;
            }
        }
        public static double? DeviceWidth { get; set; } = null;
        public static double? DeviceHeight { get; set; } = null;
        /// <summary>
        /// Compares the font scale with 1: 0.85 gives true and 1.0 gives false. DeviceFontScale
        /// starts at 0, so this reads true until something sets the scale.
        /// </summary>
        public static bool IsLowDpiDevice { get => DeviceFontScale < 1; }
        public static double DeviceFontScale { get; set; }

        public static IUser User { get; set; }

        public static bool CrashedInLastSession { get; set; } = false;

        public App()
        {
            InitializeComponent();

            // A placeholder page is shown at once so the app has a main page while the slower
            // setup below runs off the UI thread.
            App.Current.MainPage = new LoadingScreen();
            
            Task.Run(async () =>
            {
                bool isLoggedIn = false;
                try
                {
                    ViewModelLocator.Init();
                    NavigationHelper.SetupNavigation();
                    var loginService = SimpleIoc.Default.GetInstance<IAuthenticationService>();
                    isLoggedIn = await loginService.IsLoggedIn(true);
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }

                // Registered after the setup attempt whether or not it succeeded, so a later
                // unauthorized-user message always routes back to the login page.
                AppMessages.UserUnauthorizedMessage.Register(this, HandleUserUnauthorizedError);
                // Page changes are posted to the main thread because this code runs inside
                // Task.Run.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (!isLoggedIn)
                    {
                        GoToLogin(false);
                        return;
                    }

                    GoToRoot();
                    

                });
            });
        }



        /// <summary>
        /// Builds a fresh menu and navigation stack on every call, makes it the main page, and only
        /// then hands the same root to NavigationHelper.
        /// </summary>
        public static void GoToRoot(bool suppressSignout = false)
        {
            var menuPage = new MenuPage();
            var navigationPage = new NavigationPage(new LandingPage(suppressSignout));

            _rootPage = new RootPage
            {
                Master = menuPage,
                Detail = navigationPage
            };

        
            App.Current.MainPage = _rootPage;

            NavigationHelper.SetRootPage(_rootPage);
        }

        void HandleUserUnauthorizedError(UserUnauthorizedMessage obj)
        {
            ExceptionHelper.Handle("User sent back to login screen");
            // Passing true asks the login page to show its login prompt, unlike the startup path,
            // which passes false.
            GoToLogin(true);
        }

        public static void GoToLogin()
        {
            GoToLogin(false);
        }


        /// <summary>
        /// Walks every view model type recorded by ViewModelLocator and calls ResetAllData on each
        /// instance the container has already created. Instances that are not AppViewModelBase
        /// become null in the as-cast and are skipped. Only after that is the user logged out and
        /// the login page shown.
        /// </summary>
        static void GoToLogin(bool showLoginPrompt)
        {
            foreach (var viewModelType in ViewModelLocator.RegisteredViewModelTypes)
            {
                var allInstances = SimpleIoc.Default.GetAllCreatedInstances(viewModelType);

                if (allInstances != null && allInstances.Any())
                {
                    foreach (var instance in allInstances)
                    {
                        var viewModel = instance as AppViewModelBase;
                        viewModel?.ResetAllData();
                    }
                }
            }


            var loginService = SimpleIoc.Default.GetInstance<IAuthenticationService>();
            loginService.LogoutUser();
            App.Current.MainPage = new LoginPage(showLoginPrompt);
        }

        protected override void OnStart()
        {
            try
            {
                // Starts crash reporting with one key per platform; any exception from starting is
                // caught and ignored, so the app carries on without it.
                AppCenter.Start("ios=<APP_CENTER_IOS_SECRET>;" +
                                "android=<APP_CENTER_ANDROID_SECRET>;",
                    typeof(Crashes));
            }
            catch (Exception)
            {

            }
        }

   
        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
