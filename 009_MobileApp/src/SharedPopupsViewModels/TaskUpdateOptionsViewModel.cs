/*
 * Lets the user choose how a task update is applied and returns the choice to the previous page.
 * The calling page passes IsThisSingleOptionVisible and IsThisSerieOptionVisible as navigation
 * parameters, which set the two flag properties the view can bind to. UpdateSingleTaskAsyncCommand
 * sends UpdateType.Single and UpdateAllTaskAsyncCommand sends UpdateType.AllRecurence, each under
 * SelectedUpdateOption while navigating back.
 */
using Domain.Enums;
using MobileApp.ViewModels;
using Prism.Commands;
using Prism.Navigation;
using System.Threading.Tasks;

namespace MobileApp.SharedPopupsViewModels
{
    public class TaskUpdateOptionsViewModel : BaseViewModel, INavigatedAware
    {
        #region Attributes

        /// <summary>
        /// Both flags start false and stay false unless the caller passes true for them.
        /// </summary>
        private bool _isThisSingleOptionVisible;
        private bool _isThisSerieOptionVisible;

        #endregion Attributes

        #region Public properties

        public bool IsThisSingleOptionVisible
        {
            get { return _isThisSingleOptionVisible; }
            set
            {
                // Notifies only on an actual change, so assigning the current value raises
                // nothing.
                if (_isThisSingleOptionVisible != value)
                {
                    _isThisSingleOptionVisible = value;
                    RaisePropertyChanged("IsThisSingleOptionVisible");
                }
            }
        }

        public bool IsThisSerieOptionVisible
        {
            get { return _isThisSerieOptionVisible; }
            set
            {
                if (_isThisSerieOptionVisible != value)
                {
                    _isThisSerieOptionVisible = value;
                    RaisePropertyChanged("IsThisSerieOptionVisible");
                }
            }
        }

        public DelegateCommand UpdateSingleTaskAsyncCommand { get; private set; }
        public DelegateCommand UpdateAllTaskAsyncCommand { get; private set; }
        public DelegateCommand UpdateThisAndNextsTaskAsyncCommand { get; private set; }

        #endregion Public properties

        #region Constructor

        public TaskUpdateOptionsViewModel(INavigationService navigationService) : base(navigationService)
        {
            InitializeCommands();
        }

        #endregion Constructor

        #region Private method

        private async Task UpdateAllRecurenceTaskAsync()
        {
            var selectedOptionType = UpdateType.AllRecurence;
            // The enum value travels back in the navigation parameters, and the caller reads it
            // under SelectedUpdateOption; nothing is published on an event.
            var navigationParams = new NavigationParameters { { "SelectedUpdateOption", selectedOptionType } };
            await NavigationService.GoBackAsync(navigationParams).ConfigureAwait(false);
        }

        private async Task UpdateSingleTaskAsync()
        {
            var selectedOptionType = UpdateType.Single;
            var navigationParams = new NavigationParameters { { "SelectedUpdateOption", selectedOptionType } };
            await NavigationService.GoBackAsync(navigationParams).ConfigureAwait(false);
        }

        #endregion Private method

        #region Commands

        public void InitializeCommands()
        {
            UpdateSingleTaskAsyncCommand = new DelegateCommand(async () => await UpdateSingleTaskAsync().ConfigureAwait(true));

            UpdateAllTaskAsyncCommand = new DelegateCommand(async () => await UpdateAllRecurenceTaskAsync().ConfigureAwait(true));
        }

        #endregion Commands

        #region INavigatedAware

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // A missing parameter leaves the matching property unchanged.
            if (parameters.TryGetValue("IsThisSingleOptionVisible", out bool isThisSingleOptionVisible))
            {
                IsThisSingleOptionVisible = isThisSingleOptionVisible;
            }

            if (parameters.TryGetValue("IsThisSerieOptionVisible", out bool isThisSerieOptionVisible))
            {
                IsThisSerieOptionVisible = isThisSerieOptionVisible;
            }
        }

        #endregion INavigatedAware
    }
}
