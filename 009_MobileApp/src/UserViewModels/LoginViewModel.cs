/*
 * Runs the login screen and the first steps after a successful sign-in. SignInAsync validates
 * email and password, calls the user repository, decodes the returned token into a sign-in
 * response, stores the session through SetInitialPreferences, registers the device for
 * notifications tagged with the email, and then routes by whether the token says the email is
 * verified. IsBusy blocks the navigation commands and a second sign-in while a request runs.
 * OnNavigatedTo shows a confirmation toast when the caller passes IsDeletedAccount set to true.
 */
using MobileApp.ViewModels;
using Application.MobileApp.Configurations;
using Application.Platform.Helpers;
using Application.Shared.Helpers;
using TokenHelpers = Application.Platform.Helpers.TokenHelpers;
using Application.Shared.UserRequests;
using Application.Shared.UserResponses;
using Domain.Enums;
using Prism.Commands;
using Prism.Navigation;
using MobileApp.NotificationServices;
using Application.MobileApp.Interfaces.Services;
using Acr.UserDialogs;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MobileApp.UserViewModels
{
    /// <summary>
    /// Defines the <see cref="LoginViewModel" />.
    /// </summary>
    public class LoginViewModel : BaseUserViewModel, INavigatedAware
    {
        #region Fields

        /// <summary>
        /// Defines the _notificationRegistrationService.
        /// </summary>
        private INotificationRegistrationService _notificationRegistrationService;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the NotificationRegistrationService.
        /// </summary>
        private INotificationRegistrationService NotificationRegistrationService
            => _notificationRegistrationService ??= ServiceContainer.Resolve<INotificationRegistrationService>();

        /// <summary>
        /// Gets the GoToForgotPasswordPageAsyncCommand.
        /// </summary>
        public DelegateCommand GoToForgotPasswordPageAsyncCommand { get; private set; }

        /// <summary>
        /// Gets the GoToRegisterPageAsyncCommand.
        /// </summary>
        public DelegateCommand GoToRegisterPageAsyncCommand { get; private set; }

        /// <summary>
        /// Gets the SignInAsyncCommand.
        /// </summary>
        public DelegateCommand SignInAsyncCommand { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">The navigationService<see cref="INavigationService"/>.</param>
        public LoginViewModel(INavigationService navigationService) : base(navigationService)
        {
            InitializeCommands();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The GoToForgotPasswordPageAsync.
        /// </summary>
        /// <returns>The <see cref="Task"/>.</returns>
        private async Task GoToForgotPasswordPageAsync()
        {
            if (IsBusy)
                return;

            // A relative page name pushes the page onto the current navigation stack, so going
            // back from it returns here.
            await NavigationService.NavigateAsync("ForgotPasswordPage").ConfigureAwait(false);
        }

        /// <summary>
        /// The GoToRegisterPageAsync.
        /// </summary>
        /// <returns>The <see cref="Task"/>.</returns>
        private async Task GoToRegisterPageAsync()
        {
            if (IsBusy)
                return;

            await NavigationService.NavigateAsync("RegisterPage").ConfigureAwait(false);
        }

        /// <summary>
        /// The InitializeCommands.
        /// </summary>
        private void InitializeCommands()
        {
            GoToForgotPasswordPageAsyncCommand = new DelegateCommand(async () => await GoToForgotPasswordPageAsync().ConfigureAwait(true));

            GoToRegisterPageAsyncCommand = new DelegateCommand(async () => await GoToRegisterPageAsync().ConfigureAwait(false));

            // The sign-in command continues on the captured context so the view-model state set
            // afterwards stays on the UI thread.
            SignInAsyncCommand = new DelegateCommand(async () => await SignInAsync().ConfigureAwait(true));
        }

        /// <summary>
        /// The IsValidLogin.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        private bool IsValidLogin()
        {
            // Checks run in order and stop at the first failure, so the password is only validated
            // once the email passes.
            if (!IsValidEmail())
                return false;

            if (!IsValidPassword())
                return false;

            return true;
        }

        /// <summary>
        /// The SignInAsync.
        /// </summary>
        /// <returns>The <see cref="Task"/>.</returns>
        private async Task SignInAsync()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            SetPrincipalActivityIndicatorVisibility(true);

            // A failed validation lowers the busy state and the indicator before returning, so the
            // form can be resubmitted.
            if (!IsValidLogin())
            {
                IsBusy = false;

                SetPrincipalActivityIndicatorVisibility(false);

                return;
            }

            var signInUserWithPasswordRequest = new SignInUserWithPasswordRequest(Email, Password);

            var signInUserResponse = await UnitOfWork.UserRepository.SignInUserWithPasswordAsync(signInUserWithPasswordRequest).ConfigureAwait(true);

            // NotAvailable gives the servers-unavailable toast; any other non-success code is
            // reported as a wrong email or password.
            if (!signInUserResponse.Item1.Equals(APIResponseCodeType.Success))
            {
                IsBusy = false;

                SetPrincipalActivityIndicatorVisibility(false);

                ToastMessage = signInUserResponse.Item1.Equals(APIResponseCodeType.NotAvailable) ? "Por el momento no están disponibles los servidores de autenticación de la aplicación" : "El correo o la contraseña es incorrecta";

                ShowDangerToast();

                return;
            }

            // Item2 is the token returned by the service; it is decoded into a SignInUserResponse
            // for the user fields and tokens.
            var token = signInUserResponse.Item2;

            var signInUserResponseDeserialized = token.DeserializeData<SignInUserResponse>();

            // The session is stored before device registration and before the verification check,
            // which follow in that order.
            SetInitialPreferences(Email, signInUserResponseDeserialized.FirstName, signInUserResponseDeserialized.Id, signInUserResponseDeserialized.LastName, signInUserResponseDeserialized.RefreshToken, signInUserResponseDeserialized.Token);

            // The device is registered with a single tag, the signed-in email.
            string[] tags = { Email };

            await NotificationRegistrationService.RegisterDeviceAsync(tags).ConfigureAwait(true);

            var userToken = signInUserResponseDeserialized.Token;

            await VerifyAccountActivation(userToken).ConfigureAwait(true);

            IsBusy = false;

            SetPrincipalActivityIndicatorVisibility(false);
        }

        /// <summary>
        /// The VerifyAccountActivation.
        /// </summary>
        /// <param name="token">The token<see cref="string"/>.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        private async Task VerifyAccountActivation(string token)
        {
            // An unverified email leads to the verification page, a verified one to the home page;
            // a leading slash makes Prism reset the navigation stack, so the user cannot go back
            // to login.
            if (!TokenHelpers.IsVerifiedEmail(token))
            {
                await NavigationService.NavigateAsync("/NavigationPage/VerificationPage").ConfigureAwait(false);
            }
            else
            {
                // The verified flag is stored only on this branch; the unverified branch does not
                // write it.
                Preferences.Set("IsEmailVerified", true);

                await NavigationService.NavigateAsync("/MasterPage/NavigationPage/HomePage").ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The OnNavigatedFrom.
        /// </summary>
        /// <param name="parameters">The parameters<see cref="INavigationParameters"/>.</param>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            ClearProperties();
        }

        /// <summary>
        /// The OnNavigatedTo.
        /// </summary>
        /// <param name="parameters">The parameters<see cref="INavigationParameters"/>.</param>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // The toast appears only when the parameter exists and is true; a missing or false
            // value shows nothing.
            if (parameters.TryGetValue("IsDeletedAccount", out bool isDeletedAccount))
            {
                if (isDeletedAccount)
                {
                    ToastMessage = "La cuenta ha sido eliminada correctamente.";

                    ShowSuccessToast();
                }
            }            
        }

        #endregion

    }
}
