/*
 * Home page: the view model is built once, on the first appearance, and its tile commands are
 * wired then. Each later appearance refreshes the balance, may start a background incident count,
 * and starts the banner loop. MessagingCenter subscriptions are added in OnAppearing and removed
 * in OnDisappearing, so messages reach the page only while it is shown. The My Meter tile fetches
 * property and meter details when they are missing before choosing whether to open the meter view
 * or show an alert.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using MobileApp.Shared.Common.Helpers;
using MobileApp.Shared.Constants;
using MobileApp.Shared.Controllers;
using MobileApp.Shared.Models;

using CYVETO.Api.PublicInterface.Models;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace MobileApp.Shared.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Home : ContentPage
    {
        /// <summary>
        /// Stays null until the first OnAppearing, and OnAppearing uses that null check to tell a
        /// first appearance from a return to the page.
        /// </summary>
        ViewModels.HomeViewModel viewModel;

        public Home()
        {
            InitializeComponent();

            // Phone code has a margin on all platforms. The tablet version has side padding on iOS. So set the same padding on Android.
            if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
            {
                // 70 applies to left and right, 30 to top and bottom.
                Container.Margin = new Thickness(70, 30);
            }
        }

        protected override void OnAppearing()
        {
            LogHelper.Logger?.Info("Home.OnAppearing");

            // Watch for messages
            MessagingCenter.Subscribe<UserContext>(this, MessagingCenterConstants.CustomerDetailsFetched, OnCustomerDetailsFetched);
            // Both subscriptions are removed in OnDisappearing, so each appearance starts with
            // exactly this pair.
            MessagingCenter.Subscribe<LaunchFeatureRequest>(this, MessagingCenterConstants.LaunchFeatureRequest, OnLaunchFeatureRequest);

            if (viewModel == null)
            {
                // First time
                SetupViewModel();
            }
            else
            {
                // Pages are unloaded when they are no longer displayed, so bindings within viewModel show again here
                viewModel.UpdateBalance();
            }

            // Refreshes only when the last fetch is older than the configured period. For example,
            // with a 15 minute period at 10:00, a fetch at 9:40 triggers a reload and one at 9:50
            // does not. The task is not awaited.
            if (Controllers.IncidentController.lastIncidentsFetch < DateTime.Now.AddMinutes(Settings.Api.FetchPeriodMins_Incidents * -1))
            {
                // Load the number of incidents for the current postcode in the background
                Task.Run(() => viewModel.SetIncidentCount());
            }

            // Start loop to keep Notification Banner up to date across the app
            viewModel.SetOutagesContext();
            // Paired with BannerMessageWireDown in OnDisappearing.
            bannerMessage.BannerMessageWireUp();

            base.OnAppearing();
        }


        protected override void OnDisappearing()
        {
            bannerMessage.BannerMessageWireDown();

            MessagingCenter.Unsubscribe<LaunchFeatureRequest>(this, MessagingCenterConstants.LaunchFeatureRequest);
            MessagingCenter.Unsubscribe<UserContext>(this, MessagingCenterConstants.CustomerDetailsFetched);
        }


        /// <summary>
        /// Runs once, from the first OnAppearing, so the commands below are created a single time
        /// for the page's lifetime.
        /// </summary>
        void SetupViewModel()
        {
            viewModel = new ViewModels.HomeViewModel();
            BindingContext = viewModel;

            // Hook up common tiles
            viewModel.WireUpCommonTileCommands(this);

            // Hook up custom tiles
            ApplyForMeter.Command = new Command(() => viewModel.ApplyForMeter(this));

            // The API calls inside are waited on synchronously with GetAwaiter().GetResult() on
            // the thread running the command.
            MyMeter.Command = new Command(() =>
            {
                // Sometimes this call fails to fetch the data, so check and go again
                try
                {
                    // Properties are fetched only when the list is empty, so a filled list skips
                    // both API calls.
                    if (!UserContext.Current.CustomerDetails.ActiveSchedule.Properties.Any())
                    {
                        var props = UserController.GetProperty(UserContext.Current.CustomerDetails.AccountId, UserContext.Current.CustomerDetails.ActiveSchedule.ContractId).GetAwaiter().GetResult();
                        if (props.Any())
                        {
                            UserContext.Current.CustomerDetails.ActiveSchedule.Properties = props;
                            // Meters are requested and attached only when at least one property
                            // came back, and only to the first property.
                            var meters = UserController.GetMeters(UserContext.Current.CustomerDetails.AccountId, UserContext.Current.CustomerDetails.ActiveSchedule.ContractId).GetAwaiter().GetResult();
                            UserContext.Current.CustomerDetails.ActiveSchedule.Properties.First().Meters = meters;
                        }
                    }

                    // Fails when the retry found no property, or the first property has no meters.
                    if (!UserContext.Current.CustomerDetails.ActiveSchedule.Properties.Any() || UserContext.Current.CustomerDetails.ActiveSchedule.Properties.First().Meters.Count == 0)
                    {
                        DisplayAlert("Ooops", "Unable to fetch Property and Meter details, please try again later.", "OK");
                    }
                    else
                    {                        
                        // A metered schedule opens the meter view. Otherwise the alert text
                        // depends on whether the customer has propertyless schedules.
                        if (UserContext.Current.CustomerDetails.ActiveSchedule.IsMetered)
                        {
                            viewModel.MyMeter(this);
                        }
                        else
                        {
                            if (UserContext.Current.CustomerDetails.HasPropertylessSchedules)
                            {
                                DisplayAlert("My Meter", "As you no longer live at this property we're unable to load the meter readings. If you do have a query please contact us.", "OK");
                            }
                            else
                            {
                                DisplayAlert("My Meter", "You need to switch account to view this information. If you've moved home please contact us to submit your final meter reading.", "OK");
                            }
                        }
                    }
                }
                catch (HttpRequestException x)
                {
                    LogHelper.Logger.Warn("Failed to fetch Property and Meter details - see API log", x.Message);
                    DisplayAlert("Ooops", "Unable to fetch Property and Meter details, please try again later.", "OK");
                }
            });

            BillsAndPayments.Command = new Command(() => viewModel.BillsPayments(this));
        }

        #region messaging center
        /// <summary>
        /// Setting BindingContext to null and back forces every binding on the page to re-read the
        /// view model after customer details change.
        /// </summary>
        private void OnCustomerDetailsFetched(UserContext instance)
        {
            // Clear the cache. Xamarin rebuilds it from scratch and then reloads any defaults
            BindingContext = null;
            BindingContext = viewModel;
        }


        private void OnLaunchFeatureRequest(LaunchFeatureRequest request)
        {
            // Maps a feature name to a tile command. A "DirectDebit" request runs the bills and
            // payments command.
            switch (request.Feature)
            {
                case "ReportALeak":
                    ReportALeak.Command.Execute(null);
                    break;
                case "ContactUs":
                    ContactUs.Command.Execute(null);
                    break;
                case "DirectDebit":
                    BillsAndPayments.Command.Execute(null);
                    break;
                default:
                    // Unknown names are only logged, and no command runs.
                    LogHelper.Logger?.Warn($"LaunchFeatureRequest feature '{request.Feature}' not supported");
                    break;
            }
        }
        #endregion
    }
}
