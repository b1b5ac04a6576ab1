/*
 * Backs a popup that lets the user choose between opening a portfolio form, a task form or a
 * project form. OnNavigatedTo stores the selected folder, the selected subfolder, both folder
 * lists and a personal-tasks flag sent by the caller, and it also sets the "IsComeFromPopup"
 * preference. The three commands then forward parts of that stored state as navigation parameters
 * to the chosen form. The portfolio and project forms close this popup with GoBackAsync before
 * their own popup opens, while the task form is pushed on top of it. IsBusy makes each command
 * ignore taps that arrive while a navigation is still running.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.MobileApp.DTOs;
using MobileApp.ViewModels;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;

namespace MobileApp.SharedPopupsViewModels
{
    public class AddPickerViewModel : BasePopupViewModel, INavigatedAware
    {
        #region Fields

        private List<PortfolioDTO> _folderForProjects;
        private List<FolderForTaskDTO> _folderForTasks;
        /// <summary>
        /// Only received in OnNavigatedTo and passed on to the task form; nothing in this class
        /// reads it otherwise.
        /// </summary>
        private bool _isPersonalTasksVisible;
        private ProjectDTO _selectedSubFolder;
        private PortfolioDTO _selectedFolder;

        #endregion


        #region Constructors

        public AddPickerViewModel(INavigationService navigationService) : base(navigationService)
        {
            InitializeCommands();
        }

        #endregion

        #region Properties

        public List<PortfolioDTO> FolderForProjects
        {
            get => _folderForProjects;
            set
            {
                if (_folderForProjects != value)
                {
                    _folderForProjects = value;
                    RaisePropertyChanged();
                }
            }
        }
        public List<FolderForTaskDTO> FolderForTasks
        {
            get => _folderForTasks;
            set
            {
                if (_folderForTasks != value)
                {
                    _folderForTasks = value;
                    RaisePropertyChanged();
                }
            }
        }

        public DelegateCommand OpenFolderFormAsyncCommand { get; private set; }
        public DelegateCommand OpenTaskFormAsyncCommand { get; private set; }
        public DelegateCommand OpenSubFolderFormAsyncCommand { get; private set; }

        #endregion

        #region Methods

        private void InitializeCommands()
        {
            // Each command wraps its async method in an async lambda, so the command returns
            // straight away while navigation continues in the background.
            OpenFolderFormAsyncCommand = new DelegateCommand(async () => await OpenFolderFormAsync().ConfigureAwait(true));
            OpenTaskFormAsyncCommand = new DelegateCommand(async () => await OpenTaskFormAsync().ConfigureAwait(true));
            OpenSubFolderFormAsyncCommand = new DelegateCommand(async () => await OpenSubFolderFormAsync().ConfigureAwait(true));
        }

        async Task OpenFolderFormAsync()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            // The popup is dismissed first, so the portfolio form opens from the page underneath
            // rather than on top of this popup.
            await NavigationService.GoBackAsync().ConfigureAwait(false);
            await NavigationService.NavigateAsync("PortfolioFormPopup").ConfigureAwait(false);

            IsBusy = false;
        }
        async Task OpenTaskFormAsync()
        {
            if (IsBusy)
                return;

            // The keys match the ones read in OnNavigatedTo, so values received from the caller
            // pass through unchanged; any value never received is forwarded as null or false.
            var parameters = new NavigationParameters
            {
                { "SelectedSubFolder", _selectedSubFolder },
                { "FoldersForTasks", FolderForTasks },
                { "FoldersForProjects", FolderForProjects },
                { "IsPersonalTasksVisible", _isPersonalTasksVisible }
            };

            IsBusy = true;

            // There is no GoBackAsync here, so this popup stays in the navigation stack beneath
            // the task page.
            await NavigationService.NavigateAsync("TaskFormPage", parameters).ConfigureAwait(false);

            IsBusy = false;
        }

        async Task OpenSubFolderFormAsync()
        {
            if (IsBusy)
                return;

            // The project form receives only the selected portfolio and the portfolio list, not
            // the task-related values.
            var parameters = new NavigationParameters
            {
                { "SelectedFolder", _selectedFolder },
                { "FoldersForProjects", FolderForProjects }
            };

            IsBusy = true;

            await NavigationService.GoBackAsync().ConfigureAwait(false);
            await NavigationService.NavigateAsync("ProjectFormPopup", parameters).ConfigureAwait(false);

            IsBusy = false;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // The preference is written on every arrival, before any parameter is checked.
            Preferences.Set("IsComeFromPopup", true);

            // Each TryGetValue overwrites a value only when the key is present with a matching
            // type, so a missing key leaves the earlier value, which is null or false on the first
            // visit.
            if (parameters.TryGetValue("SelectedFolder", out PortfolioDTO selectedFolder))
                _selectedFolder = selectedFolder;

            if (parameters.TryGetValue("SelectedSubFolder", out ProjectDTO selectedSubFolder))
                _selectedSubFolder = selectedSubFolder;

            // The lists go through their properties so bindings get change notifications; the
            // other values are stored in plain fields.
            if (parameters.TryGetValue("FoldersForProjects", out List<PortfolioDTO> foldersForProjects))
                FolderForProjects = foldersForProjects;

            if (parameters.TryGetValue("FoldersForTasks", out List<FolderForTaskDTO> foldersForTasks))
                FolderForTasks = foldersForTasks;

            if (parameters.TryGetValue("IsPersonalTasksVisible", out bool isPersonalTasksVisible))
                _isPersonalTasksVisible = isPersonalTasksVisible;

        }

        #endregion
    }

}
