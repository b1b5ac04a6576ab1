/*
 * Gives every popup view model a command that closes the popup by navigating back. Each
 * constructor calls InitializeCommands, so the command is set whichever base constructor a
 * subclass uses.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using System;

namespace MobileApp.ViewModels
{
    public abstract class BasePopupViewModel : BaseViewModel
    {
        public DelegateCommand ClosePopupAsyncCommand { get; private set; }

        public BasePopupViewModel() : base()
        {
            InitializeCommands();
        }

        public BasePopupViewModel(INavigationService navigationService) : base (navigationService)
        {
            InitializeCommands();
        }

        public BasePopupViewModel(IEventAggregator eventAggregator, INavigationService navigationService) : base(eventAggregator, navigationService)
        {
            InitializeCommands();
        }

        private void InitializeCommands()
        {
            // ConfigureAwait(false) lets the continuation run off the calling context, and nothing
            // follows the await.
            ClosePopupAsyncCommand = new DelegateCommand(async () => await NavigationService.GoBackAsync().ConfigureAwait(false));
        }
    }
}
