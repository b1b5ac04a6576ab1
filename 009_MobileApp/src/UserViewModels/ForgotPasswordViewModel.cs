/*
 * Runs the forgot-password screen. It validates the email held by the base class, asks the user
 * repository to send a restore email, and reports the outcome with a toast. IsBusy and the main
 * activity indicator are raised together at the start of a request and lowered together on every
 * exit path, so repeated taps are ignored while a request is in flight.
 */
using Acr.UserDialogs;
using Application.MobileApp.Configurations;
using MobileApp.ViewModels;
using Application.Platform.Helpers;
using Application.Shared.TokenRequests;
using Application.Shared.UserRequests;
using Domain.Enums;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileApp.UserViewModels
{
    /// <summary>
    /// Defines the <see cref="ForgotPasswordViewModel" />.
    /// </summary>
    public class ForgotPasswordViewModel : BaseUserViewModel, INavigatedAware
    {
        #region Properties

        /// <summary>
        /// Gets the GoToLoginPageAsyncCommand.
        /// </summary>
        public DelegateCommand GoToLoginPageAsyncCommand { get; private set; }

        /// <summary>
        /// Gets the SendRestorePasswordAsyncCommand.
        /// </summary>
        public DelegateCommand SendRestorePasswordAsyncCommand { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ForgotPasswordViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">The navigationService<see cref="INavigationService"/>.</param>
        public ForgotPasswordViewModel(INavigationService navigationService) : base(navigationService)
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
            // Going back is blocked while a restore request is running, so the page stays until
            // the request ends.
            if (IsBusy)
                return;

            // Pops this page and returns to the page that pushed it, rather than starting a new
            // navigation to the login page.
            await NavigationService.GoBackAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// The InitializeCommands.
        /// </summary>
        private void InitializeCommands()
        {
            // Each command wraps a Task-returning method in an async lambda, because
            // DelegateCommand takes a synchronous action.
            GoToLoginPageAsyncCommand = new DelegateCommand(async () => await GoToLoginPageAsync().ConfigureAwait(false));

            SendRestorePasswordAsyncCommand = new DelegateCommand(async () => await SendRestorePasswordAsync().ConfigureAwait(false));
        }

        /// <summary>
        /// The SendRestorePasswordAsync.
        /// </summary>
        /// <returns>The <see cref="Task"/>.</returns>
        private async Task SendRestorePasswordAsync()
        {
            // A second tap while busy returns at once, so only one restore request runs at a time.
            if (IsBusy)
                return;

            IsBusy = true;

            SetPrincipalActivityIndicatorVisibility(true);

            // An invalid email lowers the busy state and returns before any request is built;
            // IsValidEmail is expected to give its own feedback, since no toast is shown here.
            if (!IsValidEmail())
            {
                IsBusy = false;

                SetPrincipalActivityIndicatorVisibility(false);

                return;
            }

            var sendRestoreUserPasswordRequest = new SendRestoreUserPasswordRequest(Email);

            var sendRestoreUserPasswordResponse = await UnitOfWork.UserRepository.SendRestoreUserPasswordAsync(sendRestoreUserPasswordRequest).ConfigureAwait(true);

            // Item1 holds the API response code; any code other than Success, not only
            // NotAvailable, gives the same servers-unavailable toast.
            if (!sendRestoreUserPasswordResponse.Item1.Equals(APIResponseCodeType.Success))
            {
                IsBusy = false;

                SetPrincipalActivityIndicatorVisibility(false);

                ToastMessage = "Por el momento no están disponibles los servidores de autenticación de la aplicación";

                ShowDangerToast();

                return;
            }

            // The success toast is shown before the busy state is lowered.
            ToastMessage = "Revisa tu correo y sigue las instrucciones para reestablecer tu contraseña";

            ShowSuccessToast();

            IsBusy = false;

            SetPrincipalActivityIndicatorVisibility(false);
        }

        /// <summary>
        /// The OnNavigatedFrom.
        /// </summary>
        /// <param name="parameters">The parameters<see cref="INavigationParameters"/>.</param>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Clears the form fields on leaving so a later visit starts empty.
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
