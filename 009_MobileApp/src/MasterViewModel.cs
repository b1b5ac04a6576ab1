using Acr.UserDialogs;
using MobileApp.ViewModels;
using Application.MobileApp.Interfaces.Services;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MobileApp
{
    /// <summary>
    /// Defines the <see cref="MasterViewModel" />.
    /// </summary>
    public class MasterViewModel : BaseViewModel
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
           => _notificationRegistrationService ??= NotificationServices.ServiceContainer.Resolve<INotificationRegistrationService>();

        /// <summary>
        /// Gets the MasterNavigateAsyncCommand.
        /// </summary>
        public DelegateCommand<string> MasterNavigateAsyncCommand { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MasterViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">The navigationService<see cref="INavigationService"/>.</param>
        public MasterViewModel(INavigationService navigationService) : base(navigationService)
        {
            // Commands are built here so the view can bind to them as soon as the view model
            // exists.
            InitializeCommands();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The InitializeCommands.
        /// </summary>
        private void InitializeCommands()
        {
            MasterNavigateAsyncCommand = new DelegateCommand<string>(MasterNavigateAsync);
        }

        /// <summary>
        /// The MasterNavigateAsync.
        /// </summary>
        /// <param name="option">The option<see cref="string"/>.</param>
        private async void MasterNavigateAsync(string option)
        {
            // The option comes from the menu's command parameter; any value other than "0", "1" or
            // "2" is ignored and does nothing.
            switch (option)
            {
                case "0":
                    // ConfigureAwait(true) keeps the confirmation dialog and the navigation after
                    // it on the UI context.
                    await SignOutAsync().ConfigureAwait(true);
                    break;
                case "1":
                    await NavigationService.NavigateAsync("NavigationPage/HomePage").ConfigureAwait(false);
                    break;
                case "2":
                    await NavigationService.NavigateAsync("NavigationPage/MenuConfigurations").ConfigureAwait(false);
                    break;
            }
        }

        /// <summary>
        /// The SignOutAsync.
        /// </summary>
        /// <returns>The <see cref="Task"/>.</returns>
        private async Task SignOutAsync()
        {
            var title = "¿Estás seguro de querer cerrar tu sesión?";

            // If the user cancels, nothing is cleared and the session stays as it was.
            var isConfirmed = await UserDialogs.Instance.ConfirmAsync(title, "Cerrar sesión", "Cerrar sesión", "Cancelar").ConfigureAwait(true);

            if (!isConfirmed)
                return;

            // The device is deregistered with the session's token; the stored session is cleared
            // even if deregistration throws.
            try
            {
                await NotificationRegistrationService.DeregisterDeviceAsync().ConfigureAwait(true);
            }
            finally
            {
                Preferences.Clear();
            }

            // The absolute URI resets the navigation stack, so Back cannot return to pages that
            // need a signed-in user.
            await NavigationService.NavigateAsync("/NavigationPage/LoginPage").ConfigureAwait(false);
        }

        #endregion
    }
}
