/*
 * Code-behind for a page that shows a meter's details and submits a new reading for it.
 * OnAppearing loads data through the view model and offers a retry when that fails. Submit_Clicked
 * turns the entered text into a whole number and posts it on a background thread. HandleResponse
 * then runs on the UI thread, turns the outcome into alerts and may post the same request again
 * with warnings overridden. The previous rejection code is kept on the page instance so that a
 * second low-reading rejection in a row gets a stronger message.
 */
using MobileApp.Shared.Common.Helpers;
using MobileApp.Shared.Controllers;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.Models;
using MobileApp.Shared.ViewModels;
using CYVETO.Api.ApiClient;
using CYVETO.Api.PublicInterface.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.Views {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyMeter : ContentPage {

        /// <summary>
        /// Created in the constructor and set as the binding context, so XAML bindings and the code
        /// here share this one instance.
        /// </summary>
        public MobileApp.Shared.ViewModels.MyMeterViewModel ViewModel { get; set; }

        /// <summary>
        /// Tracks whether the torch is on; it only flips after the platform call completes without
        /// throwing.
        /// </summary>
        bool flashlightState;

        /// <summary>
        /// Remembers the last low-reading rejection for this page instance, so repeated rejections
        /// can be told apart.
        /// </summary>
        MeterReadResponseCode? previousReadResponseCode;

        public MyMeter() {

            InitializeComponent();

            ViewModel = new MyMeterViewModel();

            BindingContext = ViewModel;

        }

        protected override void OnAppearing() {

            base.OnAppearing();

            LogHelper.Logger?.Info($"{ nameof(MyMeter) }.{ nameof(OnAppearing) }");

            // When the app is resuming, the data already loaded is kept and nothing is fetched
            // again.
            if (!SessionContext.Current.IsResuming) {

                ViewModel.FetchData();

                if (ViewModel.ReadingStatus == false) {
                    FetchReadingFailed();
                }

            }

            // Subscribed here and removed in OnDisappearing, so the handler only runs while the
            // page is on screen.
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;

        }

        async void FetchReadingFailed() {

            bool response = false;
            response = await DisplayAlert("Information", "Apologies, unable to fetch the Meter Reading Details right now. Please try again later.", "     Retry     ", "     Cancel     ");

            // Retry pushes a fresh page in place of this one, whose OnAppearing fetches again.
            // Cancel returns to the root page.
            if (response == true) {
                Thread.Sleep(2000);
                await Navigation.PushAsync(new MyMeter());
                Navigation.RemovePage(this);
            } else {
                await Navigation.PopToRootAsync();
            }

        }

        protected override void OnDisappearing() {

            base.OnDisappearing();

            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;

        }

        void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e) {
            // Clearing and then restoring the binding context makes every binding read the view
            // model again, refreshing the page after connectivity changes.
            BindingContext = null;
            BindingContext = ViewModel;
        }

        async void FlashlightToggle_Clicked(object sender, EventArgs e) {

            try {

                // A failed on or off call throws before the flag is assigned, so the state stays
                // as it was and the error message is shown.
                if (flashlightState == false) {

                    await Flashlight.TurnOnAsync();

                    flashlightState = true;

                } else {

                    await Flashlight.TurnOffAsync();

                    flashlightState = false;

                }

            }
            catch (FeatureNotSupportedException fnsEx) {

                await ShowAlert(fnsEx.Message);

            }
            catch (PermissionException pEx) {

                await ShowAlert(pEx.Message);

            }
            catch(Exception ex) {

                await ShowAlert(ex.Message);

            }

        }

        public async Task ShowAlert(string message) {

            await DisplayAlert("Failed", message, "Ok");

        }

        async private Task<MeterReadResponse> SubmitMeterReading(MeterReadRequest request) {

            try {
                // Callers reach this method through Task.Run, which this check relies on.
                AsyncHelper.AssertIsOnBackgroundThread(nameof(SubmitMeterReading));
                var client = CommonHelper.GetApiClient();
                var response = await client.Post<MeterReadResponse, MeterReadRequest>("api/v1/MyAccount/MeterRead", request);
                return response;

            }
            catch {

                // Any failure, including a network error, comes back as null. HandleResponse
                // treats null as an unknown outcome rather than a rejection.
                return null;

            }

        }

        async void HandleResponse(MeterReadRequest request, MeterReadResponse response) {

            // Called after an await that resumes on the page's context, which keeps this code on
            // the UI thread that the controls require.
            AsyncHelper.AssertIsOnUIThread("MeterRead: HandleResponse");

            activityInd.IsRunning = false;

            activityInd.IsVisible = false;

            // Only an explicit IsSuccess of false counts as a rejection. A null response goes to
            // the recovery branch, and any other response is treated as accepted.
            if (response != null && response.IsSuccess == false) {
                // The first low reading gets a soft notice. A second one in a row (for example,
                // two low submissions on the same page) gets the contact-us message instead.
                if (response.Code == MeterReadResponseCode.RejectedLower && previousReadResponseCode != MeterReadResponseCode.RejectedLower) {

                    await DisplayAlert("Information", "Your meter reading was lower than expected", "OK");

                    previousReadResponseCode = MeterReadResponseCode.RejectedLower;
                }
                else if (response.Code == MeterReadResponseCode.RejectedLower && previousReadResponseCode == MeterReadResponseCode.RejectedLower) {

                    await DisplayAlert("Error", "We're still unable to update your meter reading. Please contact us and we'll take a look.", "OK");

                    previousReadResponseCode = MeterReadResponseCode.RejectedLower;
                }
                else if (response.Code == MeterReadResponseCode.RejectedWrongDigits) {

                    await DisplayAlert("Error", "Your meter reading contains more digits than we expected", "OK");

                }
                else if (response.ValidationErrors != null && response.ValidationErrors.Count > 0 && response.ValidationErrors.FirstOrDefault() == MeterReadResponseCode.RejectedDuplicateRead.ToString()) {

                    await DisplayAlert("Information", "We already have a reading from you for this period, thank you.", "OK");

                }
                else if (response.Code == MeterReadResponseCode.RejectedAboveThreshold) {

                    bool warningResponse = false;

                    warningResponse = await DisplayAlert("Warning", "This reading is unusually high, please check that you've entered the reading correctly", "Submit anyway", "Change it");

                    // "Submit anyway" only sets a flag here; the resubmission happens after the
                    // whole chain, at the end of the method.
                    if (warningResponse == true) {
                        ViewModel.ResubmitMeterReadingOverrideWarnings = true;
                    } else {
                        MeterReading.Focus();
                    }

                }
                else if (response.Code == MeterReadResponseCode.Accepted || response.ValidationErrors?.FirstOrDefault() == MeterReadResponseCode.Accepted.ToString()) {

                    LogHelper.Logger?.Info($"Meter read submitted");

                    ViewModel.AddNewReading();

                    // Raises a change notification on the page itself for "ListViewIS".
                    OnPropertyChanged("ListViewIS");
                    await DisplayAlert("Success", "Thanks for giving us your reading. We will use this to update your consumption information but we won’t send you an updated bill. Your next scheduled bill will take this reading into account. Thanks", "OK");

                }
                else if (response.Code == MeterReadResponseCode.Error) {

                    await DisplayAlert("Error", "There was a problem submitting your meter reading. Please try again later.", "OK");

                }
                else {

                    await DisplayAlert("Error", "There was a problem submitting your meter reading. Please try again later.", "OK");

                }

            } else if (response == null) {

                try {
                    // The outcome is unknown, so the server's list of readings is fetched. More
                    // entries than the view model's readingcount means the post did go through.
                    List<MeterReading> meterReadings = await Task.Run(() => UserController.GetMeterReadings(UserContext.Current.CustomerDetails.AccountId, UserContext.Current.CustomerDetails.ActiveSchedule.ContractId));

                    // For example, with readingcount at 5, a returned list of 6 counts as
                    // submitted and a list of 5 counts as failed.
                    if (meterReadings.Count > ViewModel.readingcount) {

                        LogHelper.Logger?.Info($"Meter read submitted");

                        ViewModel.AddNewReading();

                        OnPropertyChanged("ListViewIS");
                        await DisplayAlert("Success", "Your water meter reading has been submitted.", "OK");

                    } else {

                        await DisplayAlert("Information", "Apologies, There was a problem submitting your meter reading. Please try again later.", "OK");

                    }

                }
                catch {

                    await DisplayAlert("Information", "Apologies, There was a problem submitting your meter reading. Please try again later.", "OK");

                }

            } else {

                LogHelper.Logger?.Info($"Meter read submitted");

                ViewModel.AddNewReading();

                OnPropertyChanged("ListViewIS");
                await DisplayAlert("Success", "Your water meter reading has been submitted.", "OK");

            }

            // Set only by the above-threshold "Submit anyway" choice, and cleared before posting
            // so the resubmission cannot loop.
            if (ViewModel.ResubmitMeterReadingOverrideWarnings == true) {

                request.OverrideWarnings = true;

                ViewModel.ResubmitMeterReadingOverrideWarnings = false;

                // Only a successful result is handed back to HandleResponse, where it takes the
                // accepted branch. A failure or null shows a single apology.
                var returnVal = await Task.Run(async () => await SubmitMeterReading(request));

                if (returnVal != null && returnVal.IsSuccess == true) {

                    HandleResponse(request, returnVal);

                } else {

                    await DisplayAlert("Sorry", "Unfortunately we weren't able to accept that, please contact us", "OK");

                }

            }

        }

        async void Submit_Clicked(object sender, EventArgs e) {

            int meterReading = 0;

            // Nothing happens for blank input, and the submit button is not disabled in that case.
            if (string.IsNullOrWhiteSpace(ViewModel.MeterReading) == false) {

                if (CommonHelper.HasConnectivity == false) {

                    DisplayAlert("No connectivity", "Please try again when you have connectivity", "OK");

                    return;

                }

                // Decimal input is rounded to a whole number. Math.Round on a decimal rounds
                // halves to even, so "123.6" gives 124, "123.5" gives 124 and "124.5" also gives
                // 124.
                if (ViewModel.MeterReading.Contains(".")) {

                    decimal.TryParse(ViewModel.MeterReading, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal parsedValue);
                    decimal midValue = Math.Round(parsedValue, 0);

                    // If either parse fails, meterReading is left at 0, and 0 is what gets sent.
                    int.TryParse(midValue.ToString(CultureInfo.InvariantCulture), out meterReading);

                } else {
                    int.TryParse(ViewModel.MeterReading, out meterReading);
                }

                // Disabled while the request is in flight to block repeat taps. The finally block
                // decides whether it comes back on.
                Submit.IsEnabled = false;

                activityInd.IsVisible = true;

                activityInd.IsRunning = true;

                var request = new MeterReadRequest() {
                    SerialNumber = ViewModel.MeterSerialNumber,
                    ScheduleId = UserContext.Current.ActiveScheduleId,
                    MeterRead = meterReading,
                    OverrideWarnings = false,
                    ValidationMode = CYVETO.Api.PublicInterface.Interfaces.ValidationMode.Live
                };

                try {

                    // The post runs on a thread-pool thread. Awaiting it returns to the UI context
                    // before HandleResponse is called.
                    var response = await Task.Run(async () => await SubmitMeterReading(request));

                    // HandleResponse is async void and is not awaited, so the finally block runs
                    // as soon as it reaches its first await.
                    HandleResponse(request, response);

                }
                catch (NoConnectivityException ncEx) {

                    await DisplayAlert("No connectivity", "Please try again when you have connectivity", "OK");
                }
                catch (Exception ex) {

                    LogHelper.Logger?.Warn(ex.Message, "error submitting meter read");

                } finally {

                    // Stays disabled only if the view model reports the reading as accepted.
                    Submit.IsEnabled = !ViewModel.MeterReadAccepted;

                }

            }

        }

        void MeterReading_TextChanged(object sender, TextChangedEventArgs e) {

            // Keeps Submit usable only while the entry holds non-blank text.
            Submit.IsEnabled = string.IsNullOrWhiteSpace(e.NewTextValue) == false;

        }

    }

}
