/*
 * Drives the sign-in page, where the user gives an email address or a customer reference plus a
 * password. Login_Clicked turns an email into a reference, checks connectivity and authenticates
 * on a thread-pool thread. PostAuthenticate then loads the customer details and, after a
 * registration, saves the paper-free billing choice. It hands off to AfterAuthenticate on the main
 * thread, which closes the modal, installs the master-detail shell with Home, or shows the error.
 * MessagingCenter subscriptions let a finished registration trigger an automatic login and let
 * launch requests open a feature, while text-change handlers keep the login button enabled only
 * while the inputs meet length rules.
 */
using System;
using MobileApp.Shared.CustomControls.CommonTiles;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApp.Shared.ViewModels;
using MobileApp.Shared.Constants;
using MobileApp.Shared.Helpers;
using System.Collections.Generic;
using CYVETO.Api.PublicInterface.Models;
using MobileApp.Shared.Controllers;
using MobileApp.Shared.Models;
using MobileApp.Shared.Common.Helpers;
using MobileApp.Shared.Validators;
using CYVETO.Api.ApiClient;

namespace MobileApp.Shared.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        /// <summary>
        /// Created in the constructor and used as the binding context; Login_Clicked,
        /// PostAuthenticate and AfterAuthenticate all read and write its Username, Password and
        /// IsValid.
        /// </summary>
        private LoginViewModel viewModel;
        /// <summary>
        /// Set only by OnAccountRegistered; together with registerWithEBilling it makes
        /// PostAuthenticate save the e-billing preference after the automatic login.
        /// </summary>
        private bool accountBeingRegistered = false;
        private bool registerWithEBilling = false;

        public Login()
        {
            InitializeComponent();
            viewModel = new LoginViewModel();
            BindingContext = viewModel;
            if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
            {
                Container.Margin = new Thickness(70, 30);
            }
            viewModel.WireUpCommonTileCommands(this);
            accountNumber.Behaviors.Add(new CustomerReferenceValidator());
            // This page is the subscriber, so a registration finished elsewhere fills this page's
            // fields and an outside launch request can run one of its feature commands.
            MessagingCenter.Subscribe<RegisterViewModel>(this, MessagingCenterConstants.AccountRegistered, OnAccountRegistered);
            MessagingCenter.Subscribe<Models.LaunchFeatureRequest>(this, MessagingCenterConstants.LaunchFeatureRequest, OnLaunchFeatureRequest);
        }

        protected void OnAccountRegistered(RegisterViewModel vm)
        {
            // The new credentials are copied into the entry controls because Login_Clicked later
            // reads the password from the entry, not from the view model.
            accountNumber.Text = vm.CustomerReference;
            password.Text = vm.Password;
            accountBeingRegistered = true;
            registerWithEBilling = vm.NoMorePaperBills;
            // The login runs after a half-second delay; AutoLogin returns false, so the timer
            // fires exactly once.
            Device.StartTimer(TimeSpan.FromMilliseconds(500), AutoLogin);
        }

        private bool AutoLogin()
        {
            // loginButton is passed as sender because Login_Clicked casts the sender to Button and
            // disables it.
            Login_Clicked(loginButton, new EventArgs());
            return false;
        }

        protected override async void OnAppearing()
        {
            LogHelper.Logger?.Info("Login.OnAppearing");
            base.OnAppearing();
            // Incident counts are refreshed only when the last fetch is older than the configured
            // period; for example, with a 15-minute period, a fetch made 10 minutes ago is reused.
            if (IncidentController.lastIncidentsFetch < DateTime.Now.AddMinutes(Settings.Api.FetchPeriodMins_Incidents * -1))
            {
                await Task.Run(() => viewModel.SetIncidentCount());
            }
            await viewModel.SetOutagesContext();
            bannerMessage.BannerMessageWireUp();
        }

        protected override void OnDisappearing()
        {
            // Pairs with the BannerMessageWireUp call in OnAppearing, so the banner is wired only
            // while the page is shown.
            bannerMessage.BannerMessageWireDown();
        }

        protected async void Login_Clicked(object sender, EventArgs args)
        {
            // Email login: when an email is entered but no customer reference is known, the client
            // is authenticated first and the email is then looked up to find the reference.
            if (viewModel.EmailId != null && viewModel.Username == null)
            {
                //We don't have the CRN at login (we have the email address), we need to use the providde email address to retrieve the CRN
                await Task.Run(() => AuthenticationController.AuthenticateClient());
                List<CRNLists> crn = await Task.Run(() => UserController.GetCustomerReferenceFromEmail(viewModel.EmailId));

                // Only a single match is accepted. Zero or several matches switch the page to
                // reference entry and clear the password, so Username stays null, the block below
                // is skipped, and the user must type their reference.
                if (crn.Count == 1)
                {
                    //We have a match
                    viewModel.Username = crn[0].custRef;
                }
                else
                {
                    EmaiIdStack.IsVisible = false;
                    CRNStack.IsVisible = true;
                    viewModel.Password = "";
                }                
            }

            if (viewModel.Username != null && viewModel.Password != null)
            {
                //Cehck connectivity
                if (!CommonHelper.HasConnectivity)
                {
                    await DisplayAlert("No internet connection", "Ooops, sorry we couldn't connect, please retry once you have network connectivity", "OK");
                    return;
                }

                //Process the login
                Button b = (Button)sender;
                // The button and spinner are set before any await, so the button cannot start a
                // second login while this one runs; Password_Completed also checks IsEnabled.
                b.IsEnabled = false;
                activityInd.IsVisible = true;
                viewModel.ShowLoginError = false;
                if(viewModel.Username == null)
                {
                    //We are doing email login, the previous step captured the username (CRN)
                    viewModel.Username = accountNumber.Text?.Trim();
                }                
                // Trimmed entry text replaces the model's password before it is sent.
                viewModel.Password = password.Text?.Trim();
                try
                {
                    // PostAuthenticate runs on a thread-pool thread and is awaited here, so its
                    // exceptions reach the handlers below; UI work must go through
                    // AfterAuthenticate on the main thread.
                    await Task.Run(() => AuthenticationController.Authenticate(viewModel));
                    await Task.Run(() => PostAuthenticate());
                }
                catch (NoConnectivityException)
                {
                    await DisplayAlert("No internet connection", "Ooops, sorry we couldn't connect, please retry once you have network connectivity", "OK");
                }
                catch (Exception ex)
                {
                    // Restores the button and spinner that were set before the try, so the user
                    // can try again.
                    b.IsEnabled = true;
                    activityInd.IsVisible = false;
                    // A failed fetch of the customer details marks the model invalid before it
                    // rethrows; the user is told as AfterAuthenticate would.
                    if (!viewModel.IsValid)
                        await DisplayAlert("Login", "Ooops, we're really sorry, an error occurred " + viewModel.LoginError, "OK");
                    ExceptionHelper.HandleCommonExceptions(this, ex);
                }
            }
        }

        private async Task PostAuthenticate()
        {
            // Defaults to true, so a session that already has customer details skips the fetch and
            // counts as success.
            bool worked = true;

            if (!UserContext.Current.IsAuthenticated || UserContext.Current.CustomerDetails == null)
            {
                worked = await AuthenticationController.GetCustomerDetails();
            }

            if (worked)
            {
                // The e-billing save is tried only after an automatic login that followed a
                // registration with paper-free billing. Any failure there is swallowed so the
                // login still completes, and the local EBilling flag is set only when the save
                // call returns.
                if (accountBeingRegistered && registerWithEBilling)
                {
                    try
                    {
                        var done = await Task.Run(() => UserController.SaveBillingPreferenceChange(true));
                        UserContext.Current.CustomerDetails.EBilling = true;
                    }
                    catch { }
                }
            }
            else
            {
                viewModel.IsValid = false; // (If GetCustomerDetails fails | Failed to log in)
            }

            // we need to get back on the UI thread
            Device.BeginInvokeOnMainThread(async () => await AfterAuthenticate());
        }

        /// <summary>
        /// Queued to the main thread by PostAuthenticate through an async lambda, so an exception
        /// raised here is not caught by the handlers in Login_Clicked.
        /// </summary>
        private async Task AfterAuthenticate()
        {
            activityInd.IsVisible = false;
            if (viewModel.Username == null)
            {
                viewModel.IsValid = true; // Working as per workarount and modal login successful 
            }

            if (viewModel.IsValid)
            {
                LogHelper.Logger?.Info("Logged in", "using credentials");
                // A stack deeper than one page takes the modal-dismiss path. Otherwise the app's
                // root page is replaced by a master-detail page whose detail is Home wrapped in
                // navigation, which discards this page.
                if (Navigation.NavigationStack.Count > 1)
                {
                    await Navigation.PopModalAsync();
                }
                else
                {
                    if (viewModel.Username != null)
                    {
                        CustomMasterDetailPage mdp = new CustomMasterDetailPage()
                        {
                            Master = new MasterMenu() { Title = "Menu" },
                            Detail = new NavigationPage(new Home())
                        };
                        Application.Current.MainPage = mdp;
                    }
                }
            }
            else
            {
                await DisplayAlert("Login", "Ooops, we're really sorry, an error occurred " + viewModel.LoginError, "OK");
                // Only the failure path re-enables the button; on success the page is dismissed or
                // replaced.
                loginButton.IsEnabled = true;
            }
        }

        protected void showHidePassword_OnTapped(object sender, EventArgs args)
        {
            // Toggling the masking also flips the tapped label between Show and Hide, so it names
            // the next action.
            password.IsPassword = !password.IsPassword;
            ((Label)sender).Text = password.IsPassword ? "Show" : "Hide";
        }

        protected void Register_Clicked(object sender, EventArgs args)
        {
            Navigation.PushAsync(new Register());
        }


        protected void AuthenticationCredentialsChanged(object sender, TextChangedEventArgs args)
        {
            // The visible input stack picks the rule. The trimmed password must be at least 7
            // characters, and in reference mode the trimmed reference needs at least 8; for
            // example, '12345678' with 'abcdefg' enables the button but 'abcdef' does not. A null
            // password compares as false and keeps the button disabled.
            if(EmaiIdStack.IsVisible)
            {
                loginButton.IsEnabled = (!string.IsNullOrEmpty(emailId.Text) && password.Text?.Trim().Length > 6);
            }
            else if(CRNStack.IsVisible)
            {
                loginButton.IsEnabled = (!string.IsNullOrEmpty(accountNumber.Text?.Trim())
                             && !string.IsNullOrEmpty(password.Text?.Trim())
                             && accountNumber.Text?.Trim().Length >= 8
                             && password.Text?.Trim().Length > 6);
            }
        }


        protected void CustomerReferenceHelp_OnTapped(object sender, EventArgs args)
        {
            DisplayAlert("Customer Reference", "Your customer reference number is 8 digits long and follows UC or MC. It can be found on any bill or letter we have sent you", "OK");
        }

        protected void MainLogo_OnTapped(object sender, EventArgs args)
        {
          
        }

        protected async void ForgottenPassword_OnTapped(object sender, EventArgs args)
        {
            ViewHelper.DisableViewElement(sender);
            await Navigation.PushAsync(new ForgottenPassword(), true);
        }

        protected void accountNumber_OnTapped(object sender, EventArgs args)
        {
            accountNumber.Focus();
        }

        private void AccountNumber_Completed(object sender, EventArgs e)
        {
            // Focus moves on only when the untrimmed text is exactly 8 characters; for example,
            // '12345678' jumps to the password but '1234567' or ' 12345678' stays.
            if (!string.IsNullOrWhiteSpace(this.accountNumber.Text) && this.accountNumber.Text.Length == 8)
            {
                this.password.Focus();
            }
        }

        private void Password_Completed(object sender, EventArgs e)
        {
            // Pressing return in the password field logs in only when the enablement rules allow
            // it. loginButton is passed as sender because Login_Clicked casts the sender to
            // Button.
            if (this.loginButton.IsEnabled)
            {
                AsyncHelper.RunAtUI(() => Login_Clicked(this.loginButton, new EventArgs()));
            }
        }

        private void OnLaunchFeatureRequest(LaunchFeatureRequest request)
        {
            // Feature names are matched exactly; only these two are recognised, and any other is
            // logged as a warning and ignored.
            switch (request.Feature)
            {
                case "ReportALeak":
                    ReportALeak.Command.Execute(null);
                    break;
                case "ContactUs":
                    ContactUs.Command.Execute(null);
                    break;
                default:
                    LogHelper.Logger?.Warn($"LaunchFeatureRequest feature '{request.Feature}' not supported");
                    break;
            }
        }

        private void emailId_Completed(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(this.emailId.Text))
            {
                this.password.Focus();
            }
        }

        private void emailId_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The same rule as the email branch of AuthenticationCredentialsChanged, except that
            // the email is trimmed here, so whitespace-only input keeps the button disabled.
            loginButton.IsEnabled = (!string.IsNullOrEmpty(emailId.Text?.Trim())
                         && !string.IsNullOrEmpty(password.Text?.Trim())
                         && password.Text?.Trim().Length > 6);
        }
    }
}
