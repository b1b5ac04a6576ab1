/*
 * Drives a mobile screen that lists projects (called subfolders here) and lets the user filter
 * them by containing portfolio, search them by name, sort them three ways and load them in pages.
 * Data moves through four levels: Projects, filled by the base LoadDataAsync; SubFolders, narrowed
 * to one portfolio and sorted; FilteredSubfolders, narrowed by the search text; and
 * ProjectsToDisplay, the first batches of 20 bound to the list and grown by LoadMore.
 * RefreshDataAsync rebuilds these levels, either from the refresh command or from OnNavigatedTo
 * when the IsReload preference is set. Events from other screens patch the lists in place instead
 * of reloading, and popups are opened through the navigation service. The shared IsBusy flag keeps
 * these actions from overlapping.
 */
using Application.MobileApp.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using Application.Platform.Colors;
using System.Resources;
using Domain.Enums;
using Application.MobileApp.Configurations;
using Application.MobileApp.DTOs;
using Application.MobileApp.Enums;
using MobileApp.ViewModels;

namespace MobileApp.SubfolderViewModels
{
    internal partial class SubfolderViewModel : BaseViewModel, INavigatedAware
    {
        /// <summary>
        /// Accent for the personal view, set once in the static constructor and applied by
        /// ChangePersonalView and InitializeProperties.
        /// </summary>
        private static Color PersonalColorAccent;
        /// <summary>
        /// Accent for the team view, used when SelectedPersonalIndex is 1.
        /// </summary>
        private static Color TeamColorAccent;
        private Color _personalAccentColor;
        private Color _sortIconColor;

        #region -- Private fields --
        /// <summary>
        /// Page size for ProjectsToDisplay, reset to 20 whenever the list is rebuilt so paging
        /// restarts from the top.
        /// </summary>
        private int batchSize;

        /// <summary>
        /// Offset of the last page appended by LoadMore, counted beyond the first batch; it is
        /// reset to 0 alongside batchSize.
        /// </summary>
        private int currentProjectIndex;

        private SingleOptionDTO _defautlOption;
        private List<ProjectDTO> _filteredSubfolders;
        private List<SingleOptionDTO> _folderForProjects;
        private bool _isLoading;
        private bool _isPendingView;
        private bool _isPersonalView;
        private bool _isContentVisible;
        private bool _isRefreshingData;
        private bool _isSubfolderListVisible;
        private bool _isSubfolderLottieVisible;
        private string _lootieDescription;
        private string _lootieName;
        private List<ProjectDTO> _originalSubfolders;
        private ObservableCollection<SfSegmentItem> _personalTeamCollection;
        private ObservableCollection<SfSegmentItem> _pendingFinishedCollection;
        private MvvmHelpers.ObservableRangeCollection<ProjectDTO> _projectsToDisplay;
        private string _searchText;
        private SingleOptionDTO _selectedOption;
        private int _selectedTaskStatusIndex;
        private int _selectedPersonalIndex;
        /// <summary>
        /// Set by OpenPortfolioOptionsPopupAsync; OpenProjectOptionsPopupAsync and OpenPopupAsync
        /// work on _selectedProject instead.
        /// </summary>
        private PortfolioDTO _selectedPortfolio;
        /// <summary>
        /// Project the options popup was opened for; OpenPopupAsync and DeleteProjects act on it
        /// and both reset it to null.
        /// </summary>
        private ProjectDTO _selectedProject;
        /// <summary>
        /// Portfolio the list is filtered to; null means every project is shown.
        /// </summary>
        private PortfolioDTO _selectedFolder;
        private List<ProjectDTO> _subfolders;
        private string _sortIcon;
        private string _sortType;

        /// <summary>
        /// Last sort key passed to SortSubFolders ("0", "1" or anything else for the default
        /// order), so the sort can be reapplied after a folder filter or refresh.
        /// </summary>
        public string currentSortType;
        #endregion

        #region -- Public properties --
        /// <summary>
        /// Catch-all "Todas" option with Id "1", used as the picker's first entry and as the
        /// selection when no folder filter is active.
        /// </summary>
        public SingleOptionDTO DefautlOption
        {
            get
            {
                return _defautlOption;
            }
            set
            {
                if (_defautlOption != value)
                {
                    _defautlOption = value;
                    RaisePropertyChanged(nameof(DefautlOption));
                }
            }
        }

        /// <summary>
        /// Search-filtered level of the list; it can be the same List instance as SubFolders after
        /// SortSubFolders, or a new list after a search.
        /// </summary>
        public List<ProjectDTO> FilteredSubfolders
        {
            get
            {
                return _filteredSubfolders;
            }
            set
            {
                if (_filteredSubfolders != value)
                {
                    _filteredSubfolders = value;
                    RaisePropertyChanged(nameof(FilteredSubfolders));
                }
            }
        }

        /// <summary>
        /// Picker options built from Portfolios; LoadFolderOptions appends DefautlOption last while
        /// OpenFolderPickerAsync sorts the portfolios and puts it first.
        /// </summary>
        public List<SingleOptionDTO> FolderForProjects
        {
            get
            {
                return _folderForProjects;
            }
            set
            {
                if (_folderForProjects != value)
                {
                    _folderForProjects = value;
                    RaisePropertyChanged(nameof(FolderForProjects));
                }
            }
        }

        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                if (_isLoading != value)
                {
                    _isLoading = value;
                    RaisePropertyChanged(nameof(IsLoading));
                }
            }
        }

        public bool IsContentVisible
        {
            get
            {
                return _isContentVisible;
            }
            set
            {
                if (_isContentVisible != value)
                {
                    _isContentVisible = value;
                    RaisePropertyChanged(nameof(IsContentVisible));
                }
            }
        }

        public bool IsPendingView
        {
            get
            {
                return _isPendingView;
            }
            set
            {
                if (_isPendingView != value)
                {
                    _isPendingView = value;
                    RaisePropertyChanged(nameof(IsPendingView));
                }
            }
        }

        public bool IsPersonalView
        {
            get
            {
                return _isPersonalView;
            }
            set
            {
                if (_isPersonalView != value)
                {
                    _isPersonalView = value;
                    RaisePropertyChanged(nameof(IsPersonalView));
                }
            }
        }

        /// <summary>
        /// Set to true when the personal/team or pending/finished segment changes and when
        /// navigation passes IsLoadData; RefreshDataAsync sets it back to false when it finishes.
        /// </summary>
        public bool IsRefreshingData
        {
            get
            {
                return _isRefreshingData;
            }
            set
            {
                if (_isRefreshingData != value)
                {
                    _isRefreshingData = value;
                    RaisePropertyChanged(nameof(IsRefreshingData));
                }
            }
        }

        public bool IsSubfolderListVisible
        {
            get
            {
                return _isSubfolderListVisible;
            }
            set
            {
                if (_isSubfolderListVisible != value)
                {
                    _isSubfolderListVisible = value;
                    RaisePropertyChanged(nameof(IsSubfolderListVisible));
                }
            }
        }

        public bool IsSubfolderLottieVisible
        {
            get
            {
                return _isSubfolderLottieVisible;
            }
            set
            {
                if (_isSubfolderLottieVisible != value)
                {
                    _isSubfolderLottieVisible = value;
                    RaisePropertyChanged(nameof(IsSubfolderLottieVisible));
                }
            }
        }

        public string LootieDescription
        {
            get
            {
                return _lootieDescription;
            }
            set
            {
                if (_lootieDescription != value)
                {
                    _lootieDescription = value;
                    RaisePropertyChanged(nameof(LootieDescription));
                }
            }
        }

        public string LootieName
        {
            get
            {
                return _lootieName;
            }
            set
            {
                if (_lootieName != value)
                {
                    _lootieName = value;
                    RaisePropertyChanged(nameof(LootieName));
                }
            }
        }

        public Color PersonalAccentColor
        {
            get
            {
                return _personalAccentColor;
            }
            set
            {
                if (_personalAccentColor != value)
                {
                    _personalAccentColor = value;
                    RaisePropertyChanged(nameof(PersonalAccentColor));
                }
            }
        }

        public ObservableCollection<SfSegmentItem> PersonalTeamCollection
        {
            get
            {
                return _personalTeamCollection;
            }
            set
            {
                if (_personalTeamCollection != value)
                {
                    _personalTeamCollection = value;
                    RaisePropertyChanged(nameof(PersonalTeamCollection));
                }
            }
        }

        public ObservableCollection<SfSegmentItem> PendingFinishedCollection
        {
            get
            {
                return _pendingFinishedCollection;
            }
            set
            {
                if (_pendingFinishedCollection != value)
                {
                    _pendingFinishedCollection = value;
                    RaisePropertyChanged(nameof(PendingFinishedCollection));
                }
            }
        }

        /// <summary>
        /// Only the loaded pages of FilteredSubfolders, so LoadMore can append the next batch
        /// without rebuilding the whole list.
        /// </summary>
        public MvvmHelpers.ObservableRangeCollection<ProjectDTO> ProjectsToDisplay
        {
            get
            {
                return _projectsToDisplay;
            }
            set
            {
                if (_projectsToDisplay != value)
                {
                    _projectsToDisplay = value;
                    RaisePropertyChanged(nameof(ProjectsToDisplay));
                }
            }
        }

        /// <summary>
        /// Id of a project to highlight after the next refresh; RefreshDataAsync clears it whether
        /// or not the project is found.
        /// </summary>
        public string ResourceId { get; set; }

        /// <summary>
        /// Any change of the text reruns the search at once, which also resets paging and drops a
        /// name sort back to the default order.
        /// </summary>
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    RaisePropertyChanged(nameof(SearchText));
                    // Runs after the notification, so the filter reads the new value from
                    // _searchText.
                    ApplySubfolderSearchFilter();
                }
            }
        }

        /// <summary>
        /// Segment index: 0 selects pending tasks and 1 selects finished ones, following the order
        /// of PendingFinishedCollection.
        /// </summary>
        public int SelectedTaskStatusIndex
        {
            get
            {
                return _selectedTaskStatusIndex;
            }
            set
            {
                if (_selectedTaskStatusIndex != value)
                {
                    _selectedTaskStatusIndex = value;
                    RaisePropertyChanged(nameof(SelectedTaskStatusIndex));
                }
            }
        }

        public SingleOptionDTO SelectedOption
        {
            get
            {
                return _selectedOption;
            }
            set
            {
                if (_selectedOption != value)
                {
                    _selectedOption = value;
                    RaisePropertyChanged(nameof(SelectedOption));
                }
            }
        }

        /// <summary>
        /// Segment index: 0 selects the personal view and 1 the team view, following the order of
        /// PersonalTeamCollection.
        /// </summary>
        public int SelectedPersonalIndex
        {
            get
            {
                return _selectedPersonalIndex;
            }
            set
            {
                if (_selectedPersonalIndex != value)
                {
                    _selectedPersonalIndex = value;
                    RaisePropertyChanged(nameof(SelectedPersonalIndex));
                }
            }
        }

        /// <summary>
        /// Folder-filtered and sorted level of the list; SortSubFolders replaces it with a new
        /// sorted List on each call.
        /// </summary>
        public List<ProjectDTO> SubFolders
        {
            get
            {
                return _subfolders;
            }
            set
            {
                if (_subfolders != value)
                {
                    _subfolders = value;
                    RaisePropertyChanged(nameof(SubFolders));
                }
            }
        }

        public string SortIcon
        {
            get
            {
                return _sortIcon;
            }
            set
            {
                if (_sortIcon != value)
                {
                    _sortIcon = value;
                    RaisePropertyChanged(nameof(SortIcon));
                }
            }
        }

        public Color SortIconColor
        {
            get
            {
                return _sortIconColor;
            }
            set
            {
                if (_sortIconColor != value)
                {
                    _sortIconColor = value;
                    RaisePropertyChanged(nameof(SortIconColor));
                }
            }
        }

        /// <summary>
        /// Sort key to use next: SortSubFolders sets it to "1" after sorting by "0", to null after
        /// "1", and to "0" after the default, so passing it back cycles ascending name, descending
        /// name, default order.
        /// </summary>
        public string SortType
        {
            get
            {
                return _sortType;
            }
            set
            {
                if (_sortType != value)
                {
                    _sortType = value;
                    RaisePropertyChanged(nameof(SortType));
                }
            }
        }
        #endregion

        #region -- Public commands --
        public DelegateCommand ChangePersonalViewCommand { get; private set; }

        public DelegateCommand ChangePenddingCommand { get; private set; }

        public DelegateCommand ChangePersonalTeamCommand { get; private set; }

        public DelegateCommand ChangeTaskStatusOptionsCommand { get; private set; }

        public Command LoadMoreProjectsCommand { get; set; }

        public DelegateCommand OpenAddPickerAsyncCommand { get; private set; }

        public DelegateCommand OpenFolderPickerAsyncCommand { get; private set; }

        public DelegateCommand<object> OpenSubfolderOptionsPopupAsyncCommand { get; private set; }

        public DelegateCommand RefreshDataAsyncCommand { get; private set; }

        public DelegateCommand<ProjectDTO> SelectedSubFolderAsyncCommand { get; private set; }

        public DelegateCommand<string> SortSubFoldersCommand { get; private set; }
        #endregion

        #region -- Constructors --
        /// <summary>
        /// Both accents are fixed RGB colours shared by every instance of the view model.
        /// </summary>
        static SubfolderViewModel()
        {
            PersonalColorAccent = Color.FromRgb(21, 162, 193);
            TeamColorAccent = Color.FromRgb(2, 150, 102);
        }

        /// <summary>
        /// Commands and event subscriptions are set up before the properties receive their starting
        /// values.
        /// </summary>
        public SubfolderViewModel(IEventAggregator eventAggregator, INavigationService navigationService) : base(eventAggregator, navigationService)
        {
            InitializeCommands();
            InitializeEvents();
            InitializeProperties();
        }
        #endregion

        #region -- Private helpers --
        /// <summary>
        /// Puts the new portfolio first in the shared list and refreshes its count; the folder
        /// picker options are rebuilt from Portfolios the next time they are loaded.
        /// </summary>
        private void AddPortfolio(PortfolioDTO eventParameters)
        {
            Portfolios.Insert(0, eventParameters);

            eventParameters.RefreshCount();
        }

        /// <summary>
        /// A newly created project is put at the top of every list level so it shows at once
        /// without a reload. Because these names can refer to the same list after a refresh or
        /// folder filter, a shared list receives the item only once.
        /// </summary>
        private void AddProject(ProjectDTO eventParameters)
        {
            Projects.Insert(0, eventParameters);
            if (!ReferenceEquals(SubFolders, Projects))
            {
                SubFolders.Insert(0, eventParameters);
            }
            if (!ReferenceEquals(FilteredSubfolders, SubFolders) && !ReferenceEquals(FilteredSubfolders, Projects))
            {
                FilteredSubfolders.Insert(0, eventParameters);
            }
            // ProjectsToDisplay is a separate collection, so it always gets the new item at the
            // top no matter which of the other lists were shared.
            ProjectsToDisplay.Insert(0, eventParameters);
            IsSubfolderLottieVisible = FilteredSubfolders.Count == 0;
            IsSubfolderListVisible = !IsSubfolderLottieVisible;
            // Also updates the portfolio that holds the project, through the base class, so folder
            // counts match the new list.
            UpdateProjectsInPortfolios(eventParameters, UpdateType.Add);
        }

        /// <summary>
        /// Lets the base class attach the task to its project, then marks that project with the
        /// notification dot and recounts it.
        /// </summary>
        private void AddTask(TaskDTO eventParameters)
        {
            ProjectDTO newProject = UpdateTasksInProjects(eventParameters, UpdateType.Add);
            newProject.IsNotificationIndicatorVisible = true;
            newProject.RefreshCount();
        }

        /// <summary>
        /// The base class adds the collaborator; the returned project then shows the notification
        /// dot until it is opened.
        /// </summary>
        private void AddCollaborator(CollaboratorUploadDTO eventParameters)
        {
            ProjectDTO newProject = UpdateCollaboratorsInProject(eventParameters);
            newProject.IsNotificationIndicatorVisible = true;
        }

        /// <summary>
        /// A null folder restores the full Projects list; otherwise the portfolio's own Projects
        /// list is used.
        /// </summary>
        private void ApplyFilterByFolder(PortfolioDTO selectedFolder)
        {
            if (selectedFolder != null)
            {
                // This assignment shares the portfolio's list, but SortSubFolders below replaces
                // SubFolders with a sorted copy, so the portfolio's list keeps its order.
                SubFolders = selectedFolder.Projects;
            }
            else
            {
                SubFolders = Projects;
            }
            FilteredSubfolders = SubFolders;
            // The empty-state animation is shown only when the chosen folder has no projects.
            IsSubfolderLottieVisible = FilteredSubfolders.Count == 0;
            IsSubfolderListVisible = !IsSubfolderLottieVisible;
            LootieName = "emptyLottie.json";
            LootieDescription = "Carpeta vaccía";
            // Reapplies the sort that was active before the folder changed and rebuilds
            // ProjectsToDisplay from the first batch.
            SortSubFolders(currentSortType);
        }

        /// <summary>
        /// Rebuilds FilteredSubfolders and ProjectsToDisplay from SubFolders for the current search
        /// text, starting again at the first page.
        /// </summary>
        private void ApplySubfolderSearchFilter()
        {
            batchSize = 20;
            currentProjectIndex = 0;
            ProjectsToDisplay = null;
            // A name sort is reset to the default order before filtering, and SortSubFolders(null)
            // also sets currentSortType to null.
            if (currentSortType != null)
            {
                SortSubFolders(null);
            }

            // Blank or whitespace-only text shows every project in SubFolders, copied into a new
            // list so that later removals from FilteredSubfolders leave SubFolders untouched.
            if (string.IsNullOrWhiteSpace(_searchText))
            {
                FilteredSubfolders = new List<ProjectDTO>();
                ProjectsToDisplay = new MvvmHelpers.ObservableRangeCollection<ProjectDTO>();

                foreach (ProjectDTO e in SubFolders)
                {
                    FilteredSubfolders.Add(e);
                }

                ProjectsToDisplay = new MvvmHelpers.ObservableRangeCollection<ProjectDTO>(FilteredSubfolders.Take(batchSize).ToList());
                IsSubfolderLottieVisible = ProjectsToDisplay.Count == 0;
                IsSubfolderListVisible = !IsSubfolderLottieVisible;
                LootieName = "emptyLottie.json";
                LootieDescription = "Carpeta vacía";
            }
            else
            {
                // The match is a case-insensitive substring test on Name; for example "ven"
                // matches "Eventos" and "VENTAS".
                ProjectDTO[] filteredProjects = SubFolders.Where(e => e.Name.Contains(_searchText, StringComparison.InvariantCultureIgnoreCase)).ToArray();
                if (filteredProjects.Any())
                {
                    FilteredSubfolders = new List<ProjectDTO>();
                    ProjectsToDisplay = new MvvmHelpers.ObservableRangeCollection<ProjectDTO>();

                    foreach (ProjectDTO e in filteredProjects)
                    {
                        FilteredSubfolders.Add(e);
                    }

                    ProjectsToDisplay = new MvvmHelpers.ObservableRangeCollection<ProjectDTO>(FilteredSubfolders.Take(batchSize).ToList());
                    IsSubfolderListVisible = true;
                    IsSubfolderLottieVisible = !IsSubfolderListVisible;
                }
                else
                {
                    IsSubfolderLottieVisible = true;
                    IsSubfolderListVisible = !IsSubfolderLottieVisible;
                    LootieName = "noSearchResults.json";
                    LootieDescription = "No hay resultados";
                    FilteredSubfolders = new List<ProjectDTO>();
                    ProjectsToDisplay = new MvvmHelpers.ObservableRangeCollection<ProjectDTO>();
                }
            }
        }

        /// <summary>
        /// The segment index decides the view: 1 means team with the team accent, anything else
        /// means personal; the pending flag is synced from its own segment so both flags match the
        /// controls.
        /// </summary>
        private void ChangePersonalView()
        {
            IsPendingView = SelectedTaskStatusIndex == 0;
            if (SelectedPersonalIndex == 1)
            {
                PersonalAccentColor = TeamColorAccent;
                IsPersonalView = false;
                IsRefreshingData = true;
            }
            else
            {
                PersonalAccentColor = PersonalColorAccent;
                IsPersonalView = true;
                IsRefreshingData = true;
            }
        }

        /// <summary>
        /// Mirrors ChangePersonalView for the pending/finished segment: index 1 shows finished
        /// tasks, anything else pending.
        /// </summary>
        private void ChangePenddingView()
        {
            IsPersonalView = SelectedPersonalIndex != 1;
            if (SelectedTaskStatusIndex == 1)
            {
                IsPendingView = false;
                IsRefreshingData = true;
            }
            else
            {
                IsPendingView = true;
                IsRefreshingData = true;
            }
        }

        /// <summary>
        /// Clearing the text triggers the search filter through the SearchText setter only if the
        /// text changes; sorting with null then puts the list in the default order.
        /// </summary>
        private void ClearFilters()
        {
            SearchText = string.Empty;
            SortSubFolders(null);
        }

        /// <summary>
        /// Resets the folder picker to the catch-all option and turns off the folder filter.
        /// </summary>
        private void ClearFoldersFilters()
        {
            SelectedOption = DefautlOption;
            _selectedFolder = null;
        }

        /// <summary>
        /// Removes the project chosen in the options popup from every list level; when two levels
        /// share one List, the second Remove finds nothing and changes nothing.
        /// </summary>
        private void DeleteProjects()
        {
            Projects.Remove(_selectedProject);
            SubFolders.Remove(_selectedProject);
            FilteredSubfolders.Remove(_selectedProject);
            ProjectsToDisplay.Remove(_selectedProject);
            IsSubfolderLottieVisible = FilteredSubfolders.Count == 0;
            IsSubfolderListVisible = !IsSubfolderLottieVisible;
            // The portfolio count is updated before _selectedProject is cleared, because the call
            // needs the removed project.
            UpdateProjectsInPortfolios(_selectedProject, UpdateType.Subtract);
            _selectedProject = null;
        }

        /// <summary>
        /// Copies Portfolios into a new list so the add picker gets its own list rather than the
        /// shared one.
        /// </summary>
        private List<PortfolioDTO> GetFoldersForProjects()
        {
            List<PortfolioDTO> foldersForTasks = new List<PortfolioDTO>();

            foreach (PortfolioDTO folder in Portfolios)
            {
                foldersForTasks.Add(folder);
            }

            return foldersForTasks;
        }

        /// <summary>
        /// Builds, for each project the user can add tasks to, the list of people a task can be
        /// assigned to, sorted by full name.
        /// </summary>
        private List<FolderForTaskDTO> GetFoldersForTasks()
        {
            List<FolderForTaskDTO> foldersForTasks = new List<FolderForTaskDTO>();

            foreach (PortfolioDTO folder in Portfolios)
            {
                foreach (ProjectDTO subfolder in folder.Projects)
                {
                    // Projects still waiting for accept or reject are left out of the task picker.
                    if (!subfolder.IsAcceptOrRejectVisible)
                    {
                        List<CollaboratorDTO> projectCollaborators = new List<CollaboratorDTO>();

                        // When the current user created the project, the assignees are its
                        // collaborators plus the user as owner.
                        if (subfolder.CreatorId.Equals(UserConfigurations.Id))
                        {
                            foreach (ProjectCollaboratorDTO projectCollaborator in subfolder.ProjectCollaborators)
                            {
                                CollaboratorDTO collaboratorDTO = new CollaboratorDTO(projectCollaborator.FullName, projectCollaborator.UserId);
                                projectCollaborators.Add(collaboratorDTO);
                            }

                            CollaboratorDTO owner = new CollaboratorDTO(UserConfigurations.FullName, UserConfigurations.Id);
                            projectCollaborators.Add(owner);
                        }
                        else if (subfolder.ProjectCollaborators.First(e => e.UserId.Equals(UserConfigurations.Id)).Role.Id.Equals(DefaultRole))
                        {
                            foreach (ProjectCollaboratorDTO projectCollaborator in subfolder.ProjectCollaborators)
                            {
                                CollaboratorDTO collaboratorDTO = new CollaboratorDTO(projectCollaborator.FullName, projectCollaborator.UserId);
                                projectCollaborators.Add(collaboratorDTO);
                            }

                            CollaboratorDTO owner = new CollaboratorDTO(subfolder.Creator.FullName, subfolder.Creator.Id);
                            projectCollaborators.Add(owner);
                        }

                        // Any other role leaves the list empty, so the project is still offered
                        // but with no assignees.
                        CollaboratorDTO[] collaborators = projectCollaborators.OrderBy(e => e.FullName).ToArray();
                        FolderForTaskDTO currentTask = new FolderForTaskDTO(subfolder.Id, collaborators, subfolder.Name, subfolder.PortfolioId, subfolder.PortfolioName);
                        foldersForTasks.Add(currentTask);
                    }
                }
            }

            return foldersForTasks;
        }

        private void InitializeCommands()
        {
            ChangePenddingCommand = new DelegateCommand(ChangePenddingView);
            ChangePersonalViewCommand = new DelegateCommand(ChangePersonalView);
            // LoadMoreProjectsCommand uses the Xamarin.Forms Command, so the view can invoke it as
            // the list reaches its end.
            LoadMoreProjectsCommand = new Command(LoadMore);
            OpenAddPickerAsyncCommand = new DelegateCommand(async () => await OpenAddPickerAsync().ConfigureAwait(true));
            OpenFolderPickerAsyncCommand = new DelegateCommand(async () => await OpenFolderPickerAsync().ConfigureAwait(true));
            OpenSubfolderOptionsPopupAsyncCommand = new DelegateCommand<object>(async (object obj) => await OpenSubfolderOptionsPopupAsync(obj).ConfigureAwait(true));
            SelectedSubFolderAsyncCommand = new DelegateCommand<ProjectDTO>(async (ProjectDTO portfolio) => await SelectedSubFolderAsync(portfolio).ConfigureAwait(true));
            RefreshDataAsyncCommand = new DelegateCommand(async () => await RefreshDataAsync(false).ConfigureAwait(true));
            SortSubFoldersCommand = new DelegateCommand<string>((string sortType) => SortSubFolders(sortType));
        }

        private void InitializeEvents()
        {
            // Popups opened elsewhere report back through OpenPopupEvent, and this screen acts
            // only if a project was picked in its options popup.
            EventAggregator.GetEvent<OpenPopupEvent>().Subscribe(async (PopupName eventParameters) => await OpenPopupAsync(eventParameters).ConfigureAwait(true));
            EventAggregator.GetEvent<ProjectAdditionEvent>().Subscribe(AddProject);
            EventAggregator.GetEvent<ProjectMoveEvent>().Subscribe(MoveProject);
            EventAggregator.GetEvent<TaskAdditionEvent>().Subscribe(AddTask);
            EventAggregator.GetEvent<CollaboratorAdditionEvent>().Subscribe(AddCollaborator);
            // FolderEliminationEvent carries no payload; DeleteProjects removes whichever project
            // _selectedProject holds.
            EventAggregator.GetEvent<FolderEliminationEvent>().Subscribe(DeleteProjects);
            EventAggregator.GetEvent<PortfolioAdditionEvent>().Subscribe(AddPortfolio);
        }

        private void InitializeProperties()
        {
            batchSize = 20;
            currentProjectIndex = 0;
            DefautlOption = new SingleOptionDTO("1", "Todas");
            IsContentVisible = false;
            IsPendingView = true;
            // The backing field is set directly, so no change notification is raised during
            // construction.
            _isSubfolderListVisible = true;
            LootieName = "emptyLottie.json";
            LootieDescription = "Carpeta vacía";
            PersonalAccentColor = PersonalColorAccent;
            Projects = new List<ProjectDTO>();
            // Index 0 on both segments starts the screen in the personal, pending view, matching
            // IsPendingView and PersonalAccentColor set above.
            SelectedPersonalIndex = 0;
            SelectedTaskStatusIndex = 0;
            SelectedOption = DefautlOption;
            SubFolders = new List<ProjectDTO>();
            SortIcon = "\ue809";
            SortIconColor = (Color)TextColors.PrimaryTextColor;
            SortType = null;
            // Two segments per control, in the order the index properties expect: personal then
            // team, and pending then finished.
            PersonalTeamCollection = new ObservableCollection<SfSegmentItem>
            {
                new SfSegmentItem()
                {
                    IconFont = "\ue828"
                },
                new SfSegmentItem()
                {
                    IconFont = "\ue81e"
                }
            };
            PendingFinishedCollection = new ObservableCollection<SfSegmentItem>
            {
                new SfSegmentItem()
                {
                    IconFont = "\ue839"
                },
                new SfSegmentItem()
                {
                    IconFont = "\ue838"
                }
            };
        }

        /// <summary>
        /// Appends the next batch from FilteredSubfolders; for example, the first call skips 20 and
        /// adds items 20 to 39, and the next skips 40.
        /// </summary>
        private void LoadMore()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            // AddRange with the Add action lets the list handle the whole batch as one addition
            // instead of one change per item.
            ProjectsToDisplay.AddRange(FilteredSubfolders.Skip(batchSize + currentProjectIndex).Take(batchSize).ToList(), NotifyCollectionChangedAction.Add);
            currentProjectIndex += batchSize;
            IsBusy = false;
        }

        /// <summary>
        /// Builds the folder options in Portfolios order with the catch-all option last;
        /// RefreshDataAsync then uses them in ValidateSelectedFolder.
        /// </summary>
        private void LoadFolderOptions()
        {
            FolderForProjects = new List<SingleOptionDTO>();

            foreach (PortfolioDTO portfolio in Portfolios)
            {
                var folderSingleOption = new SingleOptionDTO(portfolio.Id, portfolio.Name);
                FolderForProjects.Add(folderSingleOption);
            }

            FolderForProjects.Add(DefautlOption);
        }

        /// <summary>
        /// Moves a project between portfolios: the Subtract call runs while the project still has
        /// its old PortfolioId, and the Add call runs after the new id is set.
        /// </summary>
        private void MoveProject(ProjectMoveDTO eventParameters)
        {
            ProjectDTO movedProject = Projects.First(e => e.Id.Equals(eventParameters.Project.Id));
            UpdateProjectsInPortfolios(eventParameters.Project, UpdateType.Subtract);
            eventParameters.Project.PortfolioId = eventParameters.PortfolioId;
            UpdateProjectsInPortfolios(eventParameters.Project, UpdateType.Add);

            // When a folder filter is active, the moved project is taken out of the displayed
            // lists.
            if (_selectedFolder != null)
            {
                SubFolders.Remove(eventParameters.Project);
                FilteredSubfolders.Remove(eventParameters.Project);
                ProjectsToDisplay.Remove(eventParameters.Project);
            }
        }

        /// <summary>
        /// Opens the add picker with the folders and task targets built above; the guard ignores
        /// taps while another action is running.
        /// </summary>
        private async Task OpenAddPickerAsync()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            List<FolderForTaskDTO> foldersForTasks = GetFoldersForTasks();
            List<PortfolioDTO> foldersForProjects = GetFoldersForProjects();
            PortfolioDTO selectedFolder = new PortfolioDTO();

            if (_selectedFolder != null)
            {
                // A preselected folder is passed only when the current user created it; otherwise
                // the popup gets null.
                selectedFolder = _selectedFolder.CreatorId.Equals(UserConfigurations.Id) ? _selectedFolder : null;
            }
            else
            {
                selectedFolder = null;
            }

            var navigationParameters = new NavigationParameters
            {
                { "SelectedFolder", selectedFolder },
                { "FoldersForProjects", foldersForProjects },
                { "FoldersForTasks", foldersForTasks },
                { "IsPersonalTasksVisible", IsPersonalView }
            };

            // IsBusy is released only after navigation completes.
            await NavigationService.NavigateAsync("AddPickerPopUp", navigationParameters).ConfigureAwait(false);
            IsBusy = false;
        }

        /// <summary>
        /// Rebuilds the options each time, sorted by Value, with the catch-all option first.
        /// </summary>
        private async Task OpenFolderPickerAsync()
        {
            FolderForProjects = new List<SingleOptionDTO>();

            foreach (PortfolioDTO portfolio in Portfolios)
            {
                var folderSingleOption = new SingleOptionDTO(portfolio.Id, portfolio.Name);
                FolderForProjects.Add(folderSingleOption);
            }

            FolderForProjects = FolderForProjects.OrderBy(e => e.Value).ToList();
            FolderForProjects.Insert(0, DefautlOption);
            List<SingleOptionDTO> optionsListForPicker = FolderForProjects;
            var navigationParameters = new NavigationParameters
            {
                { "OptionPickerPopupTitle", "Carpeta contenedora" },
                { "OptionSelectionType", SingleOptionSelectionType.ProjectsFolders },
                { "OptionsForPicker", optionsListForPicker }
            };
            var selectedOption = DefautlOption;
            // The picker opens on the current folder, or on the catch-all option when no filter is
            // active.
            if (_selectedFolder != null)
            {
                selectedOption = new SingleOptionDTO(_selectedFolder.Id, _selectedFolder.Name);
            }
            navigationParameters.Add("SelectedOption", selectedOption);

            // The handler is subscribed before the popup opens so the choice arrives through
            // FolderForProjectSelectionEvent; OnNavigatedTo unsubscribes it.
            EventAggregator.GetEvent<FolderForProjectSelectionEvent>().Subscribe(SetSelectedFolderForProjectOption);
            await NavigationService.NavigateAsync("SingleOptionPickerPopup", navigationParameters).ConfigureAwait(false);
        }

        /// <summary>
        /// Acts only when an options popup set _selectedProject, and clears it afterwards so a
        /// later event does not reuse the same project.
        /// </summary>
        private async Task OpenPopupAsync(PopupName eventParameters)
        {
            if (_selectedProject != null)
            {
                await OpenProjectPopupAsync(eventParameters).ConfigureAwait(true);
            }
            _selectedProject = null;
        }

        private async Task OpenPortfolioDetailsPopupAsync(PortfolioDTO portfolio)
        {
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "SelectedPortfolio", portfolio }
            };

            await NavigationService.NavigateAsync("PortfolioDetailsPopup", navigationParameters).ConfigureAwait(true);
        }

        /// <summary>
        /// Hides the notification dot and records the portfolio, opening the options popup in
        /// portfolio mode; edit rights depend on the user being the creator.
        /// </summary>
        private async Task OpenPortfolioOptionsPopupAsync(PortfolioDTO portfolio)
        {
            portfolio.IsNotificationIndicatorVisible = false;
            _selectedProject = null;
            _selectedPortfolio = portfolio;
            bool isFolderForEdit = portfolio.CreatorId.Equals(UserConfigurations.Id);
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "SelectedFolderId", portfolio.Id },
                { "IsFolderForEdit", isFolderForEdit },
                { "IsPortfolioSelected", true }
            };

            await NavigationService.NavigateAsync("FolderOptionsPopup", navigationParameters).ConfigureAwait(true);
        }

        private async Task OpenProjectDetailsPopupAsync(ProjectDTO project)
        {
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "SelectedProject", project }
            };

            await NavigationService.NavigateAsync("ProjectDetailsPopup", navigationParameters).ConfigureAwait(true);
        }

        /// <summary>
        /// Records the project for the follow-up popup or delete event, and opens the options popup
        /// in project mode.
        /// </summary>
        private async Task OpenProjectOptionsPopupAsync(ProjectDTO project)
        {
            project.IsNotificationIndicatorVisible = false;
            _selectedProject = project;
            bool isFolderForEdit = project.CreatorId.Equals(UserConfigurations.Id);
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "SelectedFolderId", project.Id },
                { "IsFolderForEdit", isFolderForEdit },
                { "IsPortfolioSelected", false }
            };

            await NavigationService.NavigateAsync("FolderOptionsPopup", navigationParameters).ConfigureAwait(true);
        }

        /// <summary>
        /// Only the SubfolderForm and SubfolderDetails popup names do anything here; other names
        /// are ignored.
        /// </summary>
        private async Task OpenProjectPopupAsync(PopupName popupName)
        {
            if (popupName.Equals(PopupName.SubfolderForm))
            {
                await OpenSubfolderFormPopupAsync(_selectedProject).ConfigureAwait(true);
            }
            else if (popupName.Equals(PopupName.SubfolderDetails))
            {
                await OpenProjectDetailsPopupAsync(_selectedProject).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Only ProjectDTO arguments open the options popup; anything else just releases IsBusy.
        /// </summary>
        private async Task OpenSubfolderOptionsPopupAsync(object obj)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            if (obj is ProjectDTO)
            {
                await OpenProjectOptionsPopupAsync(obj as ProjectDTO).ConfigureAwait(true);
                IsBusy = false;
            }
            else
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Passes the shared Portfolios list and the project to edit to the form popup.
        /// </summary>
        private async Task OpenSubfolderFormPopupAsync(object obj)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            List<PortfolioDTO> foldersForProjects = Portfolios;
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "FoldersForProjects", foldersForProjects },
                { "SelectedProject", obj }
            };

            await NavigationService.NavigateAsync("ProjectFormPopup", navigationParameters).ConfigureAwait(true);
            IsBusy = false;
        }

        /// <summary>
        /// Reloads projects for the chosen status and view, then rebuilds every list level, keeping
        /// the folder filter if the folder still exists.
        /// </summary>
        private async Task RefreshDataAsync(bool isFilterActive)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            await LoadDataAsync(IsPendingView ? Domain.Enums.TaskStatus.Pending : Domain.Enums.TaskStatus.Finished, IsPersonalView).ConfigureAwait(true);
            LoadFolderOptions();
            SubFolders = Projects;
            FilteredSubfolders = SubFolders;

            // A project id from navigation is marked with the notification dot, or a warning toast
            // is shown if it is no longer in the list.
            if (ResourceId != null)
            {
                ProjectDTO project = FilteredSubfolders.FirstOrDefault(e => e.Id.Equals(ResourceId));

                if (project != null)
                {
                    project.IsNotificationIndicatorVisible = true;
                    ResourceId = null;
                }
                else
                {
                    ResourceId = null;
                    ToastMessage = "El recurso solicitado ya no existe";
                    ShowWarningToast();
                }
            }

            // The option is reset first; ValidateSelectedFolder then restores the folder selection
            // if that portfolio still exists.
            SelectedOption = DefautlOption;
            ValidateSelectedFolder();
            _originalSubfolders = SubFolders;
            batchSize = 20;
            currentProjectIndex = 0;
            // "2" falls into the default case, sorting by Count descending, then by name.
            SortSubFolders("2");

            // True from OnNavigatedTo keeps the search text and sorts again by currentSortType,
            // which the call above has just set; false, from the refresh command, clears the
            // search and the sort.
            if (isFilterActive)
            {
                SortSubFolders(currentSortType);
            }
            else
            {
                ClearFilters();
            }

            IsSubfolderLottieVisible = ProjectsToDisplay.Count == 0;
            IsSubfolderListVisible = !IsSubfolderLottieVisible;
            // When the empty state is shown here, it uses the empty-folder animation.
            LootieName = IsSubfolderLottieVisible ? "emptyLottie.json" : "noSearchResults.json";
            LootieDescription = "Carpeta vacía";
            IsRefreshingData = false;
            IsContentVisible = true;
            IsBusy = false;
        }

        /// <summary>
        /// Handles the picker result: First requires the id to be in FolderForProjects, and an id
        /// with no matching portfolio, such as the catch-all "1", leaves _selectedFolder null and
        /// shows all projects.
        /// </summary>
        private void SetSelectedFolderForProjectOption(string eventParameters)
        {
            SelectedOption = _folderForProjects.First(e => e.Id.Equals(eventParameters));
            _selectedFolder = Portfolios.FirstOrDefault(e => e.Id.Equals(eventParameters));
            ApplyFilterByFolder(_selectedFolder);
        }

        /// <summary>
        /// Opens the task list for the tapped project, passing the current folder and both view
        /// flags so that page loads matching tasks.
        /// </summary>
        private async Task SelectedSubFolderAsync(ProjectDTO project)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            project.IsNotificationIndicatorVisible = false;
            var navigationParameters = new NavigationParameters
            {
                { "SelectedFolder", _selectedFolder },
                { "SelectedSubFolder", project },
                { "IsPersonalView", IsPersonalView },
                { "IsPendingView", IsPendingView },
                { "IsLoadData", true }
            };

            await NavigationService.NavigateAsync("TasksListPage", navigationParameters).ConfigureAwait(true);
            IsBusy = false;
        }

        /// <summary>
        /// Applies a sort to SubFolders, makes FilteredSubfolders the same list and shows its first
        /// batch; any search filter is not reapplied here.
        /// </summary>
        private void SortSubFolders(string sortType)
        {
            batchSize = 20;
            currentProjectIndex = 0;
            currentSortType = sortType;

            switch (sortType)
            {
                case "0":
                    // Case "0" leaves SortIcon as it was and changes only its colour.
                    SubFolders = SubFolders.OrderBy(e => e.Name).ToList();
                    SortIconColor = (Color)MainColors.PrimaryColor;
                    SortType = "1";
                    break;

                case "1":
                    SubFolders = SubFolders.OrderByDescending(e => e.Name).ToList();
                    SortType = null;
                    SortIcon = "\ue80a";
                    SortIconColor = (Color)MainColors.PrimaryColor;
                    break;

                default:
                    // Any other key, null included, sorts by Count descending, then by name.
                    SubFolders = SubFolders.OrderByDescending(e => e.Count).ThenBy(e => e.Name).ToList();
                    // A project with this fixed id, if present, is moved to the front of the
                    // default order.
                    var globalFolder = SubFolders.Find(e => e.Id.Equals("{0c367a78-692d-4a19-a1ec-dc3a375b51a9}"));
                    if (globalFolder != null)
                    {
                        SubFolders.Remove(globalFolder);
                        SubFolders.Insert(0, globalFolder);
                    }
                    SortType = "0";
                    SortIcon = "\ue809";
                    SortIconColor = (Color)TextColors.PrimaryTextColor;
                    break;
            }

            FilteredSubfolders = SubFolders;
            ProjectsToDisplay = new MvvmHelpers.ObservableRangeCollection<ProjectDTO>(FilteredSubfolders.Take(batchSize).ToList());
        }

        /// <summary>
        /// Keeps an active folder filter after a reload by using the freshly loaded portfolio with
        /// the same id, copying its Projects so later changes to SubFolders do not touch it.
        /// </summary>
        private void ValidateSelectedFolder()
        {
            if (_selectedFolder != null)
            {
                PortfolioDTO folder = Portfolios.FirstOrDefault(e => e.Id.Equals(_selectedFolder.Id));

                if (folder != null)
                {
                    SubFolders = new List<ProjectDTO>(folder.Projects);
                    SelectedOption = FolderForProjects.FirstOrDefault(e => e.Id.Equals(_selectedFolder.Id));
                }
                else
                {
                    // If the folder no longer exists, the filter is dropped and the list shows all
                    // projects.
                    ClearFoldersFilters();
                }
            }
        }
        #endregion

        #region -- INavigatedAware implementation --
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Runs when this page is shown again: it removes the folder-picker subscription, restores
        /// view state from the parameters and reloads if asked.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            EventAggregator.GetEvent<FolderForProjectSelectionEvent>().Unsubscribe(SetSelectedFolderForProjectOption);
            EventAggregator.GetEvent<OpenPopupEvent>().Unsubscribe(async (PopupName eventParameters) => await OpenPopupAsync(eventParameters).ConfigureAwait(true));

            if (parameters.TryGetValue("SelectedFolder", out PortfolioDTO selectedFolder))
            {
                _selectedFolder = selectedFolder;
            }

            if (parameters.TryGetValue("IsPersonalView", out bool isPersonalView))
            {
                IsPersonalView = isPersonalView;
                // The segment index is kept in line with the view flag passed back from the
                // previous page.
                SelectedPersonalIndex = IsPersonalView ? 0 : 1;
            }

            bool isReload = Preferences.Get("IsReload", false);
            bool isComeFromPopup = Preferences.Get("IsComeFromPopup", false);

            // A reload runs only when IsReload is set and the return is not from a popup; the
            // popup flag is then reset for the next navigation.
            if (isReload && !isComeFromPopup)
            {
                RefreshDataAsync(true).ConfigureAwait(true);
            }

            Preferences.Set("IsComeFromPopup", false);
            if (parameters.TryGetValue("IsLoadData", out bool isLoadData))
            {
                IsRefreshingData = isLoadData;
            }
            // The id is stored for RefreshDataAsync, which marks the matching project with the
            // notification dot.
            if (parameters.TryGetValue("ResourceId", out string resourceId))
            {
                ResourceId = resourceId;
            }
        }
        #endregion
    }
}
