/*
 * Runs the email-verification screen shown after sign-up or after signing in with an unverified
 * email. VerifyAccountAsync uses the stored refresh token to get a new token and reads the
 * verified state from it; on success it stores the flag, updates the user status and opens the
 * home page. ResendEmailAsync asks the server to send the verification email again. SignOutAsync
 * deregisters the device, clears stored preferences and returns to the login page.
 */
using Application.MobileApp.Configurations;
using MobileApp.ViewModels;
using Application.Platform.Helpers;
using Application.Shared.TokenRequests;
using Domain.Enums;
using Prism.Commands;
using Prism.Navigation;
using MobileApp.NotificationServices;
using Application.MobileApp.Interfaces.Services;
using Acr.UserDialogs;
using System;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Application.Shared.UserResponses;
using Application.Shared.Helpers;
using TokenHelpers = Application.Platform.Helpers.TokenHelpers;
using Xamarin.Essentials;

namespace MobileApp.UserViewModels
{
    /// <summary>
    /// Defines the <see cref="VerificationViewModel" />.
    /// </summary>
    public class VerificationViewModel : BaseUserViewModel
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
        /// Gets the ResendEmailAsyncCommand.
        /// </summary>
        public DelegateCommand ResendEmailAsyncCommand { get; private set; }

        /// <summary>
        /// Gets the SignOutAsyncCommand.
        /// </summary>
        public DelegateCommand SignOutAsyncCommand { get; private set; }

        /// <summary>
        /// Gets the VerifyAccountAsyncCommand.
        /// </summary>
        public DelegateCommand VerifyAccountAsyncCommand { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="VerificationViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">The navigationService<see cref="INavigationService"/>.</param>
        public VerificationViewModel(INavigationService navigationService) : base(navigationService)
        {
            InitializeCommands();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The InitializeCommands.
        /// </summary>
        private void InitializeCommands()
        {
            ResendEmailAsyncCommand = new DelegateCommand(async () => await ResendEmailAsync().ConfigureAwait(true));

            SignOutAsyncCommand = new DelegateCommand(async () => await SignOutAsync().ConfigureAwait(true));

            VerifyAccountAsyncCommand = new DelegateCommand(async () => await VerifyAccountAsync().ConfigureAwait(true));
        }

        /// <summary>
        /// The ResendEmailAsync.
        /// </summary>
        /// <returns>The <see cref="Task"/>.</returns>
        private async Task ResendEmailAsync()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            // Resending uses the secondary indicator, leaving the main one for account
            // verification.
            SetSecondaryActivityIndicatorVisibility(true);

            // GetToken comes from the base class; its result is passed directly to the resend
            // call.
            var token = await GetToken().ConfigureAwait(true);

            var sendVerifyUserEmailResponse = await UnitOfWork.UserRepository.SendVerifyUserEmailAsync(token).ConfigureAwait(true);

            // Any non-success code gives the servers-unavailable toast and lowers the busy state
            // and the secondary indicator.
            if (!sendVerifyUserEmailResponse.Item1.Equals(APIResponseCodeType.Success))
            {
                IsBusy = false;

                SetSecondaryActivityIndicatorVisibility(false);

                ToastMessage = "Por el momento no están disponibles los servidores de autenticación de la aplicación";

                ShowDangerToast();

                return;
            }

            ToastMessage = "Se ha reenviado el correo de verificación a tu cuenta";

            ShowSuccessToast();

            IsBusy = false;

            SetSecondaryActivityIndicatorVisibility(false);
        }

        /// <summary>
        /// The SignOutAsync.
        /// </summary>
        /// <returns>The <see cref="Task"/>.</returns>
        private async Task SignOutAsync()
        {
            // Signing out has no IsBusy guard or confirmation; the steps run in order,
            // deregistering, then clearing preferences, then navigating to login.
            await NotificationRegistrationService.DeregisterDeviceAsync().ConfigureAwait(true);

            Preferences.Clear();

            // The leading slash resets the navigation stack, so the user cannot go back to the
            // verification page.
            await NavigationService.NavigateAsync("/NavigationPage/LoginPage").ConfigureAwait(false);
        }

        /// <summary>
        /// The VerifyAccountAsync.
        /// </summary>
        /// <returns>The <see cref="Task"/>.</returns>
        private async Task VerifyAccountAsync()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            SetPrincipalActivityIndicatorVisibility(true);

            // A new token is requested from the stored refresh token, so the verified check reads
            // the account's current state rather than the token saved at sign-in.
            var generateTokenRequest = new GenerateTokenRequest(UserConfigurations.RefreshToken);

            var generateTokenResponse = await UnitOfWork.TokenRepository.GenerateTokenAsync(generateTokenRequest).ConfigureAwait(true);

            if (!generateTokenResponse.Item1.Equals(APIResponseCodeType.Success))
            {
                IsBusy = false;

                SetPrincipalActivityIndicatorVisibility(false);

                ToastMessage = "Por el momento no están disponibles los servidores de autenticación de la aplicación";

                ShowDangerToast();

                return;
            }

            // Item2 is turned into a string and checked for the verified-email claim.
            var userToken = generateTokenResponse.Item2.ToString();

            // While the email is still unverified the user stays on this page with a toast and the
            // busy state cleared.
            if (!TokenHelpers.IsVerifiedEmail(userToken))
            {
                IsBusy = false;

                SetPrincipalActivityIndicatorVisibility(false);

                ToastMessage = "Aún no se ha completado la verificación de tu cuenta desde el enlace enviado a tu correo";

                ShowDangerToast();

                return;
            }

            // The flag is stored before the status update and navigation, so it is already set
            // when the home page loads.
            Preferences.Set("IsEmailVerified", true);

            // The user status is updated with the new token, and its result is not checked before
            // navigating.
            await UnitOfWork.UserRepository.UpdateUserStatusAsync(userToken).ConfigureAwait(true);

            await NavigationService.NavigateAsync("/MasterPage/NavigationPage/HomePage").ConfigureAwait(false);

            IsBusy = false;

            SetPrincipalActivityIndicatorVisibility(false);

            // The completion event is tracked only after a verified token and the move to the home
            // page.
            Analytics.TrackEvent("completeRegister", new System.Collections.Generic.Dictionary<string, string>
            {
                { UserConfigurations.Id, UserConfigurations.Email }
            });
        }

        #endregion
    }
}
