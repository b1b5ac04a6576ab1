/*
 * Runs a meter application form page. The constructor binds a new view model and puts the first
 * property's address into the declaration text. The confirmation switch keeps the submit button
 * disabled until every question is answered. Submitting checks connectivity, disables the button
 * and posts the request on a background task, which records the outcome in a shared flag. Back on
 * the UI thread, a success shows the second page and scrolls to the top, and a failure shows an
 * apology alert.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.Models;
using MobileApp.Shared.Validators;
using MobileApp.Shared.ViewModels;
using CYVETO.Api.ApiClient;
using CYVETO.Api.PublicInterface.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

// ReSharper disable AccessToModifiedClosure

namespace MobileApp.Shared.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyForMeter
    {
        /// <summary>
        /// SendRequestToApi writes this flag and AfterReturnFromApi reads it; the continuation
        /// chain in Submit_Clicked runs the write before the read.
        /// </summary>
        private bool APIStatus;

        public ApplyForMeter()
        {
            InitializeComponent();
            ViewModel = new ApplyForMeterViewModel();
            // With no properties, the null-conditional chain yields null, and string.Replace with
            // a null value simply removes the placeholder.
            DeclarationTextLine1.Text =
                DeclarationTextLine1.Text.Replace("[PROPERTY]",
                    UserContext.Current.CustomerDetails.ActiveSchedule.Properties.FirstOrDefault()?.Address
                        .ToDisplayAddress());
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Added here and cleared when the page disappears, so showing the page again does not
            // stack duplicate validators.
            PhoneNumber.Behaviors.Add(new RequiredValidator());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            PhoneNumber.Behaviors.Clear();
        }

        public ApplyForMeterViewModel ViewModel
        {
            get => BindingContext as ApplyForMeterViewModel;
            set => BindingContext = value;
        }

        private async void Submit_Clicked(object sender, EventArgs e)
        {
            // An invalid model ends the handler silently, because the submit button is normally
            // enabled only when the model is valid.
            if (ViewModel.IsModelValid)
            {
                if (!CommonHelper.HasConnectivity)
                {
                    Warning.Text = "Ooops, no internet connectivity";
                    Warning.IsVisible = true;
                    return;
                }

                Warning.IsVisible = false;
                ((Button) sender).IsEnabled = false;
                try
                {
                    // Task.Run unwraps the async lambda, so the continuation starts only after the
                    // post has finished and APIStatus is set.
                    await Task.Run(() => SendRequestToApi())
                        .ContinueWith((x) =>
                            AsyncHelper.RunAtUI(() => AfterReturnFromApi()));
                }
                catch
                {
                    // SendRequestToApi already catches its own exceptions, so this catch only sees
                    // failures from scheduling or the continuation.
                    APIStatus = false;
                }

                ((Button) sender).IsEnabled = true;
            }
        }

        private async Task SendRequestToApi()
        {
            try
            {
                var request = new MeterApplicationRequest
                {
                    PropertyAddress =
                        UserContext.Current.CustomerDetails.ActiveSchedule.Properties.FirstOrDefault()?.Address,
                    Company = Settings.CompanyNameForApi,
                    PropertyType = ViewModel.PropertyType,
                    SprinklerOrHosepipeRunning = ViewModel.SprinklerUsed,
                    SwimmingPoolOrPond = ViewModel.SwimmingPoolOrPond,
                    Occupants = ViewModel.Occupants.Value,
                    ContactInfo = ViewModel.PhoneNumber,
                    CustomerReference = UserContext.Current.CustomerReference
                };

                var client = CommonHelper.GetApiClient();
                await client.Post("/api/v1/Info/MeterApplication", request);
                // Reached only when Post returns without throwing; any exception while building or
                // sending the request leaves the flag false.
                APIStatus = true;
            }
            catch
            {
                APIStatus = false;
            }
        }

        private void AfterReturnFromApi()
        {
            if (APIStatus)
            {
                ViewModel.ShowPage1 = false;
                // The scroll runs 100 ms later and is marshalled back to the UI thread.
                Task.Delay(100)
                    .ContinueWith((x) =>
                        AsyncHelper.RunAtUI(() =>
                        {
                            scrollView.ScrollToAsync(0, 0, true);
                        }));
            }
            else if (!APIStatus)
            {
                DisplayAlert("Information",
                    "Apologies, unable to process the Meter Application submission. Please try again later.",
                    "OK");
            }
        }

        private void Confirmation_Toggled(object sender, ToggledEventArgs e)
        {
            if (e.Value && !ViewModel.IsModelValidExcludingConfirmation)
            {
                Warning.Text = "Please answer all the questions above";
                Warning.IsVisible = true;
                // UnsetConfirmation returns false, so the timer fires once. It switches the toggle
                // off after 3.5 seconds, which re-enters this handler with false, hiding the
                // warning and disabling submit.
                Device.StartTimer(TimeSpan.FromMilliseconds(3500), UnsetConfirmation);
            }
            else
            {
                Warning.IsVisible = false;
                Submit.IsEnabled = ViewModel.IsModelValid && e.Value;
            }
        }

        protected bool UnsetConfirmation()
        {
            Confirmation.IsToggled = false;
            return false;
        }

        private void Finish_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
    }
}
