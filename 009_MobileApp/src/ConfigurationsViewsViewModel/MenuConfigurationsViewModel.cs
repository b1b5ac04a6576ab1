/*
 * Backs a settings menu screen with two commands: one opens the notifications page for option "0",
 * and the other deletes the user's account after a confirmation dialog. Deletion runs in a fixed
 * order. It reads a token, asks for confirmation, then calls the user repository. Only on success
 * does it deregister the device from push notifications, clear preferences and reset navigation to
 * the login page. The IsBusy, principal activity indicator and delete button flags change
 * together, so the button is hidden while a deletion is in flight and shown again on failure.
 */
using Acr.UserDialogs;
using Application.MobileApp.Configurations;
using Application.MobileApp.Interfaces.Services;
using Domain.Enums;
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MobileApp.ConfigurationsViewsViewModel
{
    public class MenuConfigurationsViewModel : ViewModels.BaseViewModel
    {
        /// <summary>
        /// Resolved from NotificationServices.ServiceContainer on first use and kept afterwards;
        /// that container throws KeyNotFoundException when the interface was never registered.
        /// </summary>
        private INotificationRegistrationService _notificationRegistrationService;
        private bool _isVisibleDeleteButton;

        private INotificationRegistrationService NotificationRegistrationService =>
            _notificationRegistrationService ?? (_notificationRegistrationService = NotificationServices.ServiceContainer.Resolve<INotificationRegistrationService>());

        public MenuConfigurationsViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            InitializeCommands();
        }

        private void InitializeCommands()
        {
            // ConfigureAwait(true) resumes on the captured context, so the property changes raised
            // inside DeleteAccountAsync are raised there too.
            DeleteAccountAsyncCommand = new(async () => await DeleteAccountAsync().ConfigureAwait(true));
            MenuNavigateAsyncCommand = new DelegateCommand<string>(MenuNavigateAsync);
            IsSecondaryActivityIndicatorVisible = false;
            IsVisibleDeleteButton = true;
        }

        /// <summary>
        /// PropertyChanged is raised only when the value actually changes, so repeated assignments
        /// of the same value stay silent.
        /// </summary>
        public bool IsVisibleDeleteButton
        {
            get => _isVisibleDeleteButton;
            set
            {
                if (_isVisibleDeleteButton != value)
                {
                    _isVisibleDeleteButton = value;
                    RaisePropertyChanged();
                }
            }
        }

        private async Task DeleteAccountAsync()
        {
            IsBusy = true;
            // The token is fetched before the dialog is shown, so it is obtained even when the
            // user then cancels.
            string token = await GetToken().ConfigureAwait(true);

            const string message = "¿Estás seguro de querer eliminar su cuenta?, una vez eliminada se perderán todos sus datos.";
            bool isConfirm =
                await UserDialogs.Instance.ConfirmAsync(message, "Eliminar cuenta", "Eliminar", "Cancelar").ConfigureAwait(true);

            // On cancel the button is left alone, because it has not been hidden yet at this
            // point.
            if (!isConfirm)
            {
                IsBusy = false;
                IsPrincipalActivityIndicatorVisible = false;
                return;
            }

            IsPrincipalActivityIndicatorVisible = true;
            // The button always shows the inverse of the indicator: indicator true gives button
            // hidden.
            IsVisibleDeleteButton = !IsPrincipalActivityIndicatorVisible;

            var (deleteUserResult, deleteUserResultObject) = await UnitOfWork.UserRepository.DeleteUserAsync(token).ConfigureAwait(true);

            // Only Successful counts as deleted; every other response code goes down the failure
            // branch, and the returned object is not used.
            bool isDeletedAccount = deleteUserResult is APIResponseCodeType.Successful;

            if (!isDeletedAccount)
            {
                IsBusy = false;
                IsPrincipalActivityIndicatorVisible = false;
                IsVisibleDeleteButton = !IsPrincipalActivityIndicatorVisible;
                SetSecondaryActivityIndicatorVisibility(false);
                ToastMessage = "Por el momento no es posible eliminar esta cuenta";
                ShowDangerToast();
                return;
            }

            // The flag travels to the page navigated to; this is the only path where it is
            // created, and it is always true here.
            NavigationParameters parameters = new()
            {
                { "IsDeletedAccount", isDeletedAccount }
            };

            // If deregistration throws, the navigation to login below never happens, even though
            // the account is already deleted. It still reads the session's token.
            await NotificationRegistrationService.DeregisterDeviceAsync().ConfigureAwait(true);

            // Local preferences are cleared only after the server has confirmed the deletion.
            Preferences.Clear();

            // A path starting with "/" makes Prism replace the whole navigation stack, so the user
            // cannot go back to this menu.
            await NavigationService.NavigateAsync("/NavigationPage/LoginPage", parameters).ConfigureAwait(false);

            // These resets run only after navigation completes; the cancel and failure branches
            // have already done their own resets and returned.
            IsBusy = false;
            IsPrincipalActivityIndicatorVisible = false;
            IsVisibleDeleteButton = !IsPrincipalActivityIndicatorVisible;
        }

        /// <summary>
        /// Only the string "0" triggers navigation; any other command parameter, including null,
        /// does nothing.
        /// </summary>
        private async void MenuNavigateAsync(string option)
        {
            if (option is "0")
                await NavigationService.NavigateAsync("Notifications").ConfigureAwait(false);
        }

        /// <summary>
        /// Both commands are assigned once, in InitializeCommands, which the constructor calls.
        /// </summary>
        public DelegateCommand DeleteAccountAsyncCommand { get; private set; }
        public DelegateCommand<string> MenuNavigateAsyncCommand { get; private set; }
    }
}
