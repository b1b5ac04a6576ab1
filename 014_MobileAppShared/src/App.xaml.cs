/*
 * Acts as the Xamarin.Forms application object, wiring startup and lifecycle events to shared
 * services. The constructor registers the services with DependencyService. OnStart then starts App
 * Center analytics and crash reporting, resolves the logger and outage service into fields,
 * applies styles, checks outages and validates authentication. OnResume uses the outage service
 * field without a null check, so it relies on OnStart having run first. On resume an outage forces
 * logout; otherwise, when online, stale customer details are refreshed in the background.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MobileApp.Shared.Common.Logger;
using MobileApp.Shared.Controllers;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.Models;
using MobileApp.Shared.Services;
using CYVETO.Api.ApiClient;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp.Shared
{
    public partial class App : Application
    {
        private ILogger Logger;
        private IServiceOutageService _ServiceOutageService;

        public App()
        {
            InitializeComponent();

            // Registration must precede OnStart, whose DependencyService.Get calls resolve these
            // types.
            RegisterServices();
        }

        public Assembly ExecutingAssembly { get; set; } = typeof(App).Assembly;

        /// <summary>
        /// Register dependent services
        /// </summary>
        private void RegisterServices()
        {
            DependencyService.Register<ConnectivityCheckService>();
            DependencyService.Register<ServiceOutageService>();
            DependencyService.Register<ApiClient>();
            // Maps the interface to the concrete logger so Get<ILogger> in OnStart can resolve it.
            DependencyService.Register<ILogger, Common.Logger.Logger>();
        }

        protected override async void OnStart()
        {
            #region appcenter
            // The company flag picks which pair of App Center keys is used; each string carries
            // one key per platform.
            if (Settings.IsCYVETO)
            {
                AppCenter.Start("android=ANDROID_APP_SECRET_1;ios=IOS_APP_SECRET_1",
                    typeof(Analytics), typeof(Crashes));
            }
            else
            {
                AppCenter.Start("android=ANDROID_APP_SECRET_2;ios=IOS_APP_SECRET_2",
                    typeof(Analytics), typeof(Crashes));
            }
            #endregion

            Logger = DependencyService.Get<ILogger>();
            Logger?.Info("OnStart", GetDeviceInfo());

            StyleHelper.ApplyDynamicStyles(Application.Current);

            _ServiceOutageService = DependencyService.Get<IServiceOutageService>();
            // Outages are checked before authentication is validated.
            _ServiceOutageService.CheckServiceOutages();

            await AuthenticationController.Validate(true);
        }

        private IDictionary<string, string> GetDeviceInfo()
        {
            return new Dictionary<string, string>
            {
                { "Platform", DeviceInfo.Platform.ToString() },
                { "Manufacturer", DeviceInfo.Manufacturer },
                { "Model", DeviceInfo.Model },
                { "DeviceType", DeviceInfo.DeviceType.ToString() },
                { "Version", DeviceInfo.VersionString }
            };
        }

        protected override void OnSleep()
        {
            Logger?.Info("OnSleep");
        }

        protected override void OnResume()
        {
            Logger?.Info("OnResume");
            _ServiceOutageService.CheckServiceOutages();
            SessionContext.Current.IsResuming = true;

            // Don't let them in if there is an outage
            var autoManual = _ServiceOutageService.GetAutoManualOutageDescription();
            // Only an empty description lets the resume continue; any other value, null included,
            // logs the user out.
            if (autoManual != "")
            {
                // log out
                AuthenticationController.LogOutDueToOutage();
                return;
            }
            else if (CommonHelper.HasConnectivity)
            {
                // With a fetch period of 5 minutes and the time now 10:00, the cutoff is 9:55, so
                // a last fetch at 9:50 triggers a refresh.
                if (UserController.LastCustomerDetailsFetch < DateTime.Now.AddMinutes(-1 * Settings.Api.FetchPeriodMins_CustomerDetails))
                {
                    // try refresh
                    Task.Run(() => RefreshStaleCustomerDetails());
                }
            }
        }

        private async Task RefreshStaleCustomerDetails()
        {
            // Any failure is reported to Crashes rather than rethrown, since nothing awaits this
            // task.
            try
            {
                var details = await UserController.GetCustomerDetails();
                var activeSchedule = ScheduleController.GetDefaultSchedule(details).Value;
                UserContext.Current.SetCustomerDetails(details, activeSchedule);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
