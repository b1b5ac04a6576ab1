/*
 * Lets the user choose how a task should be deleted and hands that choice back to the previous
 * page. Each of the three commands stores a fixed code in _deleteType and navigates back with it
 * under the SelectedDeleteOption parameter, where the calling page reads it.
 */
using MobileApp.ViewModels;
using Prism.Commands;
using Prism.Navigation;
using System.Threading.Tasks;

namespace MobileApp.SharedPopupsViewModels
{
    public class TaskDeleteOptionsViewModel : BaseViewModel, INavigatedAware
    {
        /// <summary>
        /// Holds the last code sent back: 1 from DeleteSingleTaskAsync, 2 from
        /// DeleteAllSingleTaskAsync and 3 from DeleteThisAndNextsTaskAsync.
        /// </summary>
        private int _deleteType;

        public DelegateCommand DeleteSingleTaskAsyncCommand { get; private set; }
        public DelegateCommand DeleteAllTaskAsyncCommand { get; private set; }
        public DelegateCommand DeleteThisAndNextsTaskAsyncCommand { get; private set; }

        //Constructor
        #region Constructor

        public TaskDeleteOptionsViewModel(INavigationService navigationService) : base(navigationService)
        {
            InitializeCommands();
        }

        #endregion Constructor

        #region Methods

        private async Task DeleteAllSingleTaskAsync()
        {
            _deleteType = 2;
            // The code reaches the caller only through the back-navigation parameters; no event is
            // published.
            var navigationParams = new NavigationParameters { { "SelectedDeleteOption", _deleteType } };
            await NavigationService.GoBackAsync(navigationParams).ConfigureAwait(false);
        }

        private async Task DeleteSingleTaskAsync()
        {
            _deleteType = 1;
            var navigationParams = new NavigationParameters { { "SelectedDeleteOption", _deleteType } };
            await NavigationService.GoBackAsync(navigationParams).ConfigureAwait(false);
        }

        private async Task DeleteThisAndNextsTaskAsync()
        {
            _deleteType = 3;
            var navigationParams = new NavigationParameters { { "SelectedDeleteOption", _deleteType } };
            await NavigationService.GoBackAsync(navigationParams).ConfigureAwait(false);
        }

        public void InitializeCommands()
        {
            // No command has a CanExecute check, so all three are enabled from construction on.
            DeleteSingleTaskAsyncCommand = new DelegateCommand(async () => await DeleteSingleTaskAsync().ConfigureAwait(true));

            DeleteAllTaskAsyncCommand = new DelegateCommand(async () => await DeleteAllSingleTaskAsync().ConfigureAwait(true));

            DeleteThisAndNextsTaskAsyncCommand = new DelegateCommand(async () => await DeleteThisAndNextsTaskAsync().ConfigureAwait(true));
        }

        #endregion Methods

        #region INavigatedAware

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// No incoming parameters are read.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        #endregion INavigatedAware
    }
}
