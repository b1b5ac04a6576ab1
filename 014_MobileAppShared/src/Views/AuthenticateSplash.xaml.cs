/*
 * Splash page for a returning user. When it appears, it checks for internet access and then
 * fetches the customer's details from the API off the UI thread. On success it picks a schedule
 * id, stores it with the details in UserContext, and leaves the splash. On failure,
 * DetailsNotFetched shows the reason and offers either a log-in-again button or a try-again
 * button. Try-again re-runs the appearing sequence, while log-in-again clears the session token
 * and user state before validating again.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using MobileApp.Shared.Controllers;
using MobileApp.Shared.Common.Helpers;
using MobileApp.Shared.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using CYVETO.Api.PublicInterface.Exceptions;
using CYVETO.Api.PublicInterface.Models;

namespace MobileApp.Shared.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuthenticateSplash : ContentPage
    {
        private long recordedScheduleId;
        private CustomerDetails customerDetails;

        public AuthenticateSplash()
        {
            InitializeComponent();
            BackgroundColor = Color.FromHex(Settings.Colours.NavigationTitleBackground);

            // The CAM build uses a different splash image and tighter margins, while other builds
            // keep the XAML layout.
            if (Settings.IsCAM)
            {
                logoImage.Margin = new Thickness(100, 100, 100, 40);
                Message.Margin = new Thickness(Message.Margin.Left, 10, Message.Margin.Right, Message.Margin.Bottom);
                logoImage.Source = "logo_splash_screen";
                logoImage.HeightRequest= 90;

            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Without internet the fetch is never attempted: the spinner stops and only the
            // try-again button is offered.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await DisplayAlert("Ooops", "You currently have no internet connection, please try again once you have a connection", "OK");
                tryAgain.IsVisible = true;
                activityInd.IsRunning = false;
                return;
            }
            
            try
            {
                // GetCustomerDetails reports its outcomes itself, through DetailsFetched or
                // DetailsNotFetched invoked on the main thread.
                await Task.Run(() => GetCustomerDetails());
            }
            catch (ApiHttpErrorException httpEx)
            {
                await DisplayAlert("Error", "Token invalid: " + httpEx.GetBaseException().Message,  "OK");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "Cannot access the API: " + ex.GetBaseException().Message, "OK");
            }
            
        }

        protected void LoginAgain_OnClicked(object sender, EventArgs args)
        {
            //invalidate user for return login as the token is invalid
            SessionContext.Current.ClearApiAccessToken();
            // Clearing the details and resetting the schedule id to 0, along with the token and
            // the authenticated flag, means no earlier customer state carries into the fresh
            // validation.
            UserContext.Current.SetCustomerDetails(null, 0);
            UserContext.Current.IsAuthenticated = false;
            AuthenticationController.Validate(true);
        }

        protected void TryAgain_OnClicked(object sender, EventArgs args)
        {
            // Back to the welcome state, then the same checks and fetch as when the page appeared.
            tryAgain.IsVisible = false;
            loginAgain.IsVisible = false;
            ErrorDetail.IsVisible = false;
            Message.Text = "Welcome back...";
            activityInd.IsRunning = true;
            OnAppearing();
        }

        private void DetailsFetched(CustomerDetails details)
        {
            //first try and see if user has had a previous schedule selection
            LogHelper.Logger?.Info("Logged in", "returning login");
            // A default of 0 means no earlier schedule choice was found. For example, a default of
            // 0 with an active schedule whose id is 42 stores 42.
            long scheduleId = ScheduleController.GetDefaultSchedule(details).Value;

            //if we dont have a default schedule id, lets grab the first one from the list of active schedules within the users account
            if (scheduleId == 0)
            {
                //If not found, then get result from active schedule which is the primary first
                scheduleId = details.ActiveSchedule.Id;
            }

            //store the customer details
            UserContext.Current.SetCustomerDetails(details, scheduleId);

            //redirect away
            PopView(true);

        }

        private async void DetailsNotFetched(bool isTokenInvalid, string reason, bool isItATokenIssue = true)
        {
            LogHelper.Logger?.Warn("Returning login failed", reason);
            // A failure counts as a token issue only when both flags are true, so callers can veto
            // it with the optional flag, as the receive-failure path does.
            isItATokenIssue = isItATokenIssue && isTokenInvalid;

            // When the API was never reached, a connectivity message replaces whatever reason was
            // passed in.
            if (!CoreController.wasApiReached)
            {
                reason = "We couldn't connect you, please try another time";
            }
            else
                reason = isItATokenIssue ? "Token invalid/expired: "+reason : reason;

            Message.Text = "Ooops, something went wrong";
            ErrorDetail.Text = reason;
            ErrorDetail.IsVisible = true;
            activityInd.IsRunning = false;
            // Traced: a token issue with the API reached shows only log-in-again. Any non-token
            // failure shows try-again instead. A token issue with the API unreached shows neither
            // button.
            loginAgain.IsVisible = CoreController.wasApiReached;

            if (!isItATokenIssue)
            {
                loginAgain.IsVisible = false;
                tryAgain.IsVisible = true;
            }

            if (!CoreController.wasApiReached)
            {
                LogHelper.Logger?.Warn("** COULD NOT REACH API **", "Please investigate if multiple message like this exist");
            }
        }

        private async void PopView(bool detailsFetched = true)
        {
            //if stack is not home, then push home, else push to login with what happened
            if (Navigation.NavigationStack.Count > 0)
            {
                // With pages already on the stack, the splash is dismissed by popping the modal;
                // otherwise the app's main page is replaced.
                await Navigation.PopModalAsync();
            }
            else
            {
                // The flag picks the detail page: Home after a successful fetch, Login otherwise.
                if (detailsFetched)
                {
                    CustomMasterDetailPage mdp = new CustomMasterDetailPage
                    {
                        Master = new MasterMenu() { Title = "Menu" },
                        Detail = new NavigationPage(new Home())
                    };
                    Application.Current.MainPage = mdp;
                }
                else
                {
                    CustomMasterDetailPage mdp = new CustomMasterDetailPage
                    {
                        Master = new MasterMenu() { Title = "Menu" },
                        Detail = new NavigationPage(new Login())
                    };
                    Application.Current.MainPage = mdp;
                }

            }

         
        }

        private void UpdateUIMessage()
        {
         
            // The timer fires only once because the callback returns false. After 1.5 seconds the
            // welcome text becomes the logging-in text, whether or not the fetch has finished.
            Device.StartTimer(TimeSpan.FromSeconds(1.5), CallbackFunction);
            
        }

        private bool CallbackFunction()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Message.Text = "Logging in...";
            });
            return false;
        }

        

        /// <summary>
        /// Get customer details
        /// </summary>
        private async void GetCustomerDetails()
        {

            CustomerDetails details = null;

            try
            {

                //start the login status change
                _ = Task.Run(() => UpdateUIMessage());

                //go get the user
                details = await UserController.GetCustomerDetails();

                if (details == null)
                {
                    Device.BeginInvokeOnMainThread(
                        () =>
                        {
                            DetailsNotFetched(false, "No customer details returned");
                        });
                }
            }
            catch (ApiHttpErrorException apiEx)
            {
                Device.BeginInvokeOnMainThread(
                    () =>
                    {
                        // A token problem is recognised only when the API error detail contains
                        // that exact text. The reason shown is the API error message, or the
                        // exception's own message when no API error is attached.
                        DetailsNotFetched(apiEx.ApiHttpError?.ErrorDetail?.Contains("Token is invalid") ?? false, apiEx.ApiHttpError != null ? apiEx.ApiHttpError.ErrorMessage : apiEx.Message);
                    });
            }
            catch (Exception ex)
            {
                WebException webEx = ex.GetBaseException() as WebException;
                if (webEx != null)
                {
                    // A receive failure passes false for the token flag so that try-again is
                    // shown. The return keeps the generic handler below from reporting the same
                    // failure a second time.
                    if (webEx.Status == WebExceptionStatus.ReceiveFailure)
                    {
                        Device.BeginInvokeOnMainThread(
                            () =>
                            {
                                DetailsNotFetched(false, "Could not reach the API", false);
                            });
                        return;
                    }
                }
                Device.BeginInvokeOnMainThread(
                    () =>
                    {
                        DetailsNotFetched(false, ex.Message);
                    });
            }
           
            // The details stay null on every failure path, so success is reported only when the
            // fetch returned a value.
            if (details != null)
            {
                
                Device.BeginInvokeOnMainThread(
                    () =>
                    {
                        DetailsFetched(details);
                    });
            }

        }
    }
}
