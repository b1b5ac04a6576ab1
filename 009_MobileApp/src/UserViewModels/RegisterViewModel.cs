/*
 * Runs the sign-up screen. SignUpAsync validates first name, last name, email, password and the
 * privacy-policy checkbox, sends a sign-up request, stores the session from the response and the
 * typed names, registers the device for notifications tagged with the email, and moves to the
 * verification page. IsBusy and the main indicator are raised for the request and lowered on each
 * exit path. A separate command opens the policy page in the system browser.
 */
using Application.MobileApp.Configurations;
using MobileApp.ViewModels;
using Application.Shared.Helpers;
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
using Microsoft.AppCenter.Analytics;
using Xamarin.Essentials;

namespace MobileApp.UserViewModels
{
    /// <summary>
    /// Defines the <see cref="RegisterViewModel" />.
    /// </summary>
    public class RegisterViewModel : BaseUserViewModel, INavigatedAware
    {
        #region Fields

        /// <summary>
        /// Defines the _notificationRegistrationService.
        /// </summary>
        private INotificationRegistrationService _notificationRegistrationService;

        /// <summary>
        /// Defines the _isPolicitiesChecked.
        /// </summary>
        private bool _isPolicitiesChecked;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether IsPolicitiesChecked.
        /// </summary>
        public bool IsPolicitiesChecked
        {
            get => _isPolicitiesChecked;
            set
            {
                // Change notification is raised only when the value actually changes, so setting
                // the same value twice notifies once.
                if (_isPolicitiesChecked != value)
                {
                    _isPolicitiesChecked = value;

                    RaisePropertyChanged(nameof(IsPolicitiesChecked));
                }
            }
        }

        /// <summary>
        /// Gets the NotificationRegistrationService.
        /// </summary>
        private INotificationRegistrationService NotificationRegistrationService
            => _notificationRegistrationService ??= ServiceContainer.Resolve<INotificationRegistrationService>();

        /// <summary>
        /// Gets the GoToLoginPageAsyncCommand.
        /// </summary>
        public DelegateCommand GoToLoginPageAsyncCommand { get; private set; }

        /// <summary>
        /// Gets the SignUpAsyncCommand.
        /// </summary>
        public DelegateCommand SignUpAsyncCommand { get; private set; }

        /// <summary>
        /// Gets the RedirectToPoliciesCommand.
        /// </summary>
        public DelegateCommand RedirectToPoliciesCommand { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RegisterViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">The navigationService<see cref="INavigationService"/>.</param>
        public RegisterViewModel(INavigationService navigationService) : base(navigationService)
        {
            InitializeCommands();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The GoToLoginPageAsync.
        /// </summary>
        /// <returns>The <see cref="Task"/>.</returns>
        private async Task GoToLoginPageAsync()
        {
            if (IsBusy)
                return;

            await NavigationService.GoBackAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// The InitializeCommands.
        /// </summary>
        private void InitializeCommands()
        {
            GoToLoginPageAsyncCommand = new DelegateCommand(async () => await GoToLoginPageAsync().ConfigureAwait(false));

            SignUpAsyncCommand = new DelegateCommand(async () => await SignUpAsync().ConfigureAwait(true));

            // The policy command does not check IsBusy, so it stays usable while a sign-up is
            // running.
            RedirectToPoliciesCommand = new DelegateCommand(async () => await RedirectToPolicies().ConfigureAwait(true));
        }

        /// <summary>
        /// The IsValidRegister.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        private bool IsValidRegister()
        {
            // Fields are checked in on-screen order and validation stops at the first failure.
            if (!IsValidFirstName())
                return false;

            if (!IsValidLastName())
                return false;

            if (!IsValidEmail())
                return false;

            if (!IsValidPassword())
                return false;

            // The policy check comes last, so its warning toast only appears once every field is
            // valid.
            if (!IsPolicitiesChecked)
            {
                ToastMessage = "Es necesario que acepte las políticas de privacidad";

                ShowWarningToast();

                return false;
            }

            return true;
        }

        /// <summary>
        /// The RedirectToPolicies.
        /// </summary>
        /// <returns>The <see cref="Task"/>.</returns>
        private async Task RedirectToPolicies()
        {
            Uri uri = new Uri("https://www.policies-site.example/landing/privacy-policies");

            // The system-preferred mode lets the platform pick an in-app or external browser.
            await Browser.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }

        /// <summary>
        /// The SignUpAsync.
        /// </summary>
        /// <returns>The <see cref="Task"/>.</returns>
        private async Task SignUpAsync()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            SetPrincipalActivityIndicatorVisibility(true);

            if (!IsValidRegister())
            {
                IsBusy = false;

                SetPrincipalActivityIndicatorVisibility(false);

                return;
             }

            // Email and names are trimmed before sending; the password is sent exactly as typed.
            var signUpUserRequest = new SignUpUserRequest(Email.Trim(), FirstName.Trim(), LastName.Trim(), Password);

            var signUpUserResponse = await UnitOfWork.UserRepository.SignUpUserAsync(signUpUserRequest).ConfigureAwait(true);

            if (!signUpUserResponse.Item1.Equals(APIResponseCodeType.Success))
            {
                IsBusy = false;

                SetPrincipalActivityIndicatorVisibility(false);

                ToastMessage = "Por el momento no están disponibles los servidores de autenticación de la aplicación";

                ShowDangerToast();

                return;
            }

            // Only Id, RefreshToken and Token are read from the response; the names stored next
            // come from the form.
            var signUpUserResponseDeserialized = signUpUserResponse.Item2.DeserializeData<SignUpUserResponse>();

            // The email stored here is the untrimmed form value, while the request above sent the
            // trimmed one.
            SetInitialPreferences(Email, FirstName, signUpUserResponseDeserialized.Id, LastName, signUpUserResponseDeserialized.RefreshToken, signUpUserResponseDeserialized.Token);

            string[] tags = { Email };

            await NotificationRegistrationService.RegisterDeviceAsync(tags).ConfigureAwait(true);

            // Unlike sign-in, no token check is made here; sign-up always leads to the
            // verification page, with the stack reset by the leading slash.
            await NavigationService.NavigateAsync("/NavigationPage/VerificationPage").ConfigureAwait(false);

            IsBusy = false;

            SetPrincipalActivityIndicatorVisibility(false);

            // The analytics event is sent only after navigation and the busy reset, and only on
            // the success path.
            Analytics.TrackEvent("startRegister", new System.Collections.Generic.Dictionary<string, string>
            {
                { UserConfigurations.Id, UserConfigurations.Email }
            });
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

        }

        #endregion
    }
}
