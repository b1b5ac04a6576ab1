/*
 * A contact form that picks one of two view models depending on whether the current user is signed
 * in, loads its data in the background, and sends the enquiry through the authentication
 * controller. Both view-model properties read and write the same BindingContext. While the page is
 * visible, a two-second timer re-reads the model's validity. A flag cleared on disappearing stops
 * that timer and blocks the close that follows a send. After a successful send a success message
 * shows, and the page pops three seconds later.
 */
using MobileApp.Shared.Controllers;
using MobileApp.Shared.CustomControls;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.Models;
using MobileApp.Shared.Validators;
using MobileApp.Shared.ViewModels;
using CYVETO.Api.ApiClient;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Enquiry : ContentPage
    {
        /// <summary>
        /// The `as` cast makes this null whenever the guest view model is bound, so callers must
        /// check the sign-in state first.
        /// </summary>
        public ContactUsLoggedInViewModel ViewModelLoggedIn
        {
            get => BindingContext as ContactUsLoggedInViewModel;
            set => BindingContext = value;
        }

        public ContactUsViewModel ViewModel
        {
            get => BindingContext as ContactUsViewModel;
            set => BindingContext = value;
        }
        /// <summary>
        /// This flag is shared by CheckModelIsValid and CloseView. It is set true on appearing and
        /// false on disappearing.
        /// </summary>
        bool keepTimerRunning = true;

        public Enquiry()
        {
            InitializeComponent();

            if (UserContext.Current.IsAuthenticated)
            {
                ViewModelLoggedIn = new ContactUsLoggedInViewModel(UserContext.Current.CustomerDetails);

                AsyncHelper.RunInBackground(() => ViewModelLoggedIn.FetchData(this));
            }
            else
            {
                ViewModel = new ContactUsViewModel();

                AsyncHelper.RunInBackground(() => ViewModel.FetchData(this));

                // Validators and keyboard settings are attached only for guests; the signed-in
                // form gets none here.
                CustRef.Behaviors.Add(new CustomerReferenceValidator());
                Name.Behaviors.Add(new MinLengthValidator(3));
                Postcode.Behaviors.Add(new PostcodeValidator());
                Telno.Behaviors.Add(new RequiredValidator());
                Email.Behaviors.Add(new EmailValidator());

                Name.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeSentence);
                Postcode.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeCharacter);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (CommonHelper.HasConnectivity == false)
            {
                Submit.IsEnabled = false;

                DisplayAlert("Internet connectivity", "Ooops, you have no internet connectivity, please try again once you have a connection", "OK");
            }

            keepTimerRunning = true;
            // The timer keeps firing while CheckModelIsValid returns true, and each appearance
            // starts a new timer.
            Device.StartTimer(TimeSpan.FromSeconds(2), CheckModelIsValid);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            this.keepTimerRunning = false;
        }

        bool CheckModelIsValid()
        {
            // The getter's result is discarded; it is read only for whatever the getter does.
            if (UserContext.Current.IsAuthenticated)
                _ = ViewModelLoggedIn.IsModelValid;
            else
                _ = ViewModel.IsModelValid;

            // Returning false here ends the timer on its next tick after the page disappears.
            return keepTimerRunning;
        }

        private async void Submit_Clicked(object sender, EventArgs e)
        {
            ((Button)sender).IsEnabled = false;

            // The sender is disabled first so repeated taps cannot send twice while the request is
            // in flight.
            this.activityInd.IsVisible = true;

            try
            {
                if (UserContext.Current.IsAuthenticated)
                {
                // PostContactUs runs only after the send completes; a failed send reaches the catches.
                await Task.Run(() => AuthenticationController.ContactUsLoggedIn(ViewModelLoggedIn));
                await PostContactUs();
            }
                else
                {
                    await Task.Run(() => AuthenticationController.ContactUs(ViewModel));
                    await PostContactUs();
                }
            }
            catch (NoConnectivityException)
            {
                await DisplayAlert("No internet connection", "Ooops, sorry we couldn't connect, please retry once you have network connectivity", "OK");
            }
            catch (Exception ex)
            {
                ((Button)sender).IsEnabled = true;

                this.activityInd.IsVisible = false;

                await DisplayAlert("Apologies", "Unable to send you enquiry, please try again later.", "OK");

                // The alert is awaited before the exception is passed to ExceptionHelper.
                ExceptionHelper.HandleCommonExceptions(this, ex);
            }
        }

        async Task PostContactUs()
        {
            // Screen updates are marshalled to the main thread.
            Device.BeginInvokeOnMainThread(async () => await AfterEnquirySent());
        }

        async Task AfterEnquirySent()
        {
            this.activityInd.IsVisible = false;

            Submit.IsEnabled = true;

            this.successNotificationMessage.IsVisible = true;

            // CloseView returns false, so this timer fires once, three seconds after the message
            // appears.
            Device.StartTimer(TimeSpan.FromSeconds(3), CloseView);
        }

        bool CloseView()
        {
            // If the user has already left the page, the flag is false and no pop is attempted.
            if (keepTimerRunning)
                Navigation.PopAsync();

            return false;
        }

        // Lets Add some Click Listeners for Next
        void Name_Completed(Object sender, EventArgs e) { Postcode.Focus(); }
        /// <summary>
        /// The Completed handlers chain focus in this order: Name, Postcode, Email, Telno, CustRef,
        /// StreetAndNumber.
        /// </summary>
        void Postcode_Completed(Object sender, EventArgs e) { Email.Focus(); }
        void Email_Completed(Object sender, EventArgs e) { Telno.Focus(); }
        void Telno_Completed(Object sender, EventArgs e) { CustRef.Focus(); }
        void CustRef_Completed(Object sender, EventArgs e) { StreetAndNumber.Focus(); }
        void StreetAndNumber_Completed(Object sender, EventArgs e) { EnquiryReason.Focus(); }
        /// <summary>
        /// Choosing an enquiry reason moves focus on to the free-text field.
        /// </summary>
        void EnquiryReason_SelectedIndexChanged(Object sender, EventArgs e) { EnquiryText.Focus(); }
    }
}
