/*
 * Backs a folder screen that lists portfolios, lets the user search, sort and page through them,
 * and opens popups and pages through Prism navigation. RefreshDataAsync loads data through the
 * inherited LoadDataAsync and keeps the unfiltered result in _originalfolders. ClearFilters or
 * SortFolders then rebuilds Folders, the full filtered and sorted list, and PortfoliosToDisplay,
 * its first batch of 20, which LoadMore extends. Event aggregator subscriptions add portfolios and
 * projects, remove the selected portfolio and open popups for it, so the remembered selection is
 * state shared between the options popup and those later events. IsBusy checks keep command
 * handlers from overlapping, and Preferences flags decide whether returning to the screen reloads
 * data.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using MobileApp.ViewModels;
using Syncfusion.XForms.Buttons;
using System.Collections.ObjectModel;
using MvvmHelpers;
using BaseViewModel = MobileApp.ViewModels.BaseViewModel;
using Xamarin.Forms;
using Domain.Enums;
using Xamarin.Essentials;
using System.Diagnostics;
using Application.Platform.Colors;
using Application.MobileApp.Events;
using Application.MobileApp.DTOs;
using Application.MobileApp.Configurations;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Threading.Tasks;

namespace MobileApp.FolderViewModels
{
    internal partial class FolderViewModel : BaseViewModel, INavigatedAware
    {
        /// <summary>
        /// Accent colors shared by every instance and set once in the static constructor;
        /// ChangePersonalView swaps PersonalAccentColor between them.
        /// </summary>
        private static Color PersonalColorAccent;
        private static Color TeamColorAccent;
        private Color _personalAccentColor;
        private Color _sortIconColor;

        static FolderViewModel()
        {
            PersonalColorAccent = Color.FromRgb(21, 162, 193);
            TeamColorAccent = Color.FromRgb(2, 150, 102);
        }
        /// <summary>
        /// Page size for PortfoliosToDisplay; each search and each sort resets it to 20.
        /// </summary>
        private int batchSize;
        /// <summary>
        /// Count of items LoadMore has appended after the first batch; it is reset to 0 whenever
        /// the list is rebuilt, so paging restarts at the top.
        /// </summary>
        private int currentPortfolioIndex;
        /// <summary>
        /// Last sort type given to SortFolders, where null means the default project-count order;
        /// RefreshDataAsync(true) reapplies it, and ApplyTaskSearchFilter resets it when it is not
        /// null.
        /// </summary>
        public string currentSortType;

        private bool _isFolderListVisible;
        private bool _isFolderLottieVisible;
        private bool _isPersonalView;
        private bool _isPendingView;
        private bool _isContentVisible;
        private bool _isRefreshingData;
        private bool _isLoading;

        private string _sortIcon;
        private string _sortType;

        /// <summary>
        /// Full result of the current search and sort, of which PortfoliosToDisplay shows only a
        /// prefix.
        /// </summary>
        private List<PortfolioDTO> _folders;
        private ObservableCollection<SfSegmentItem> _personalTeamCollection;
        private ObservableCollection<SfSegmentItem> _pendingFinishedCollection;
        /// <summary>
        /// The paged list: the first batchSize items of Folders plus whatever LoadMore has appended
        /// since the last rebuild.
        /// </summary>
        private ObservableRangeCollection<PortfolioDTO> _portfoliosToDisplay;

        private string _searchText;
        private int _selectedPersonalIndex;
        private PortfolioDTO _selectedPortfolio;
        /// <summary>
        /// Set together with _selectedPortfolio so that at most one of the two holds a selection.
        /// </summary>
        private ProjectDTO _selectedProject;

        /// <summary>
        /// Unfiltered list from the last refresh; ApplyTaskSearchFilter searches this and not
        /// Folders, so widening a search after narrowing it brings the dropped items back.
        /// </summary>
        private List<PortfolioDTO> _originalfolders { get; set; }

        /// <summary>
        /// Each setter compares first, so assigning the current value raises no PropertyChanged.
        /// </summary>
        public bool IsFolderListVisible
        {
            get { return _isFolderListVisible; }
            set
            {
                if (_isFolderListVisible != value)
                {
                    _isFolderListVisible = value;
                    RaisePropertyChanged(nameof(IsFolderListVisible));
                }
            }
        }

        /// <summary>
        /// ApplyTaskSearchFilter keeps this the opposite of IsFolderListVisible, so the list and
        /// the empty-state animation never show together there.
        /// </summary>
        public bool IsFolderLottieVisible
        {
            get { return _isFolderLottieVisible; }
            set
            {
                if (_isFolderLottieVisible != value)
                {
                    _isFolderLottieVisible = value;
                    RaisePropertyChanged(nameof(IsFolderLottieVisible));
                }
            }
        }

        /// <summary>
        /// Re-entry flag for LoadMore, separate from IsBusy, so paging does not depend on whether a
        /// command is running.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                if (_isLoading != value)
                {
                    _isLoading = value;
                    RaisePropertyChanged(nameof(IsLoading));
                }
            }
        }

        public bool IsPendingView
        {
            get { return _isPendingView; }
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
            get { return _isPersonalView; }
            set
            {
                if (_isPersonalView != value)
                {
                    _isPersonalView = value;
                    RaisePropertyChanged(nameof(IsPersonalView));
                }
            }
        }

        public bool IsContentVisible
        {
            get { return _isContentVisible; }
            set
            {
                if (_isContentVisible != value)
                {
                    _isContentVisible = value;
                    RaisePropertyChanged(nameof(IsContentVisible));
                }
            }
        }

        /// <summary>
        /// ChangePersonalView and OnNavigatedTo set this; RefreshDataAsync is where it goes back to
        /// false.
        /// </summary>
        public bool IsRefreshingData
        {
            get { return _isRefreshingData; }
            set
            {
                if (_isRefreshingData != value)
                {
                    _isRefreshingData = value;
                    RaisePropertyChanged(nameof(IsRefreshingData));
                }
            }
        }

        public List<PortfolioDTO> Folders
        {
            get { return _folders; }
            set
            {
                if (_folders != value)
                {
                    _folders = value;
                    RaisePropertyChanged(nameof(Folders));
                }
            }
        }

        public ObservableCollection<SfSegmentItem> PersonalTeamCollection
        {
            get { return _personalTeamCollection; }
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
            get { return _pendingFinishedCollection; }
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
        /// Starts as the personal color in InitializeProperties.
        /// </summary>
        public Color PersonalAccentColor
        {
            get { return _personalAccentColor; }
            set
            {
                if (_personalAccentColor != value)
                {
                    _personalAccentColor = value;
                    RaisePropertyChanged(nameof(PersonalAccentColor));
                }
            }
        }

        public ObservableRangeCollection<PortfolioDTO> PortfoliosToDisplay
        {
            get { return _portfoliosToDisplay; }
            set
            {
                if (_portfoliosToDisplay != value)
                {
                    _portfoliosToDisplay = value;
                    RaisePropertyChanged(nameof(PortfoliosToDisplay));
                }
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    RaisePropertyChanged(nameof(SearchText));
                    // Every change of the text rebuilds Folders and PortfoliosToDisplay at once
                    // and restarts paging; ClearFilters relies on this by assigning an empty
                    // string.
                    ApplyTaskSearchFilter();
                }
            }
        }

        /// <summary>
        /// 0 stands for the personal segment and 1 for the team segment, the order of
        /// PersonalTeamCollection; ChangePersonalView and OnNavigatedTo both read and write it in
        /// that sense.
        /// </summary>
        public int SelectedPersonalIndex
        {
            get { return _selectedPersonalIndex; }
            set
            {
                if (_selectedPersonalIndex != value)
                {
                    _selectedPersonalIndex = value;
                    RaisePropertyChanged(nameof(SelectedPersonalIndex));
                }
            }
        }

        public string SortIcon
        {
            get { return _sortIcon; }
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
            get { return _sortIconColor; }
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
        /// Holds the argument the next sort step expects; SortFolders cycles it through "0", "1"
        /// and null.
        /// </summary>
        public string SortType
        {
            get { return _sortType; }
            set
            {
                if (_sortType != value)
                {
                    _sortType = value;
                    RaisePropertyChanged(nameof(SortType));
                }
            }
        }

        public DelegateCommand ChangePersonalViewCommand { get; private set; }
        public DelegateCommand OpenAddPickerAsyncCommand { get; private set; }
        public DelegateCommand<object> OpenFolderOptionsPopupAsyncCommand { get; private set; }
        public DelegateCommand<PortfolioDTO> SelectedFolderAsyncCommand { get; private set; }
        /// <summary>
        /// A Xamarin.Forms Command with a public setter, unlike the Prism commands; it runs
        /// LoadMore.
        /// </summary>
        public Command LoadMorePortfoliosCommand { get; set; }
        public DelegateCommand RefreshDataAsyncCommand { get; private set; }
        public DelegateCommand SortCommand { get; private set; }
        /// <summary>
        /// Its string argument goes straight to SortFolders, so it selects which step of the sort
        /// cycle runs.
        /// </summary>
        public DelegateCommand<string> SortFoldersCommand { get; private set; }

        public FolderViewModel(IEventAggregator eventAggregator, INavigationService navigationService) : base(eventAggregator, navigationService)
        { 
            // Commands and subscriptions exist before InitializeProperties creates Portfolios and
            // sets defaults; the two segment collections are filled last.
            InitializeCommands();
            InitializeEvents();
            InitializeProperties();
            // Two segments, in the same order as SelectedPersonalIndex values 0 and 1.
            PersonalTeamCollection = new ObservableCollection<SfSegmentItem>() 
            { 
                new SfSegmentItem() 
                { 
                    IconFont = "\xE828", 
                }, 
                new SfSegmentItem() 
                { 
                    IconFont = "\xE81E", 
                }
            };

            // Two segments, paired with the pending and finished states of IsPendingView.
            PendingFinishedCollection = new ObservableCollection<SfSegmentItem>() 
            { 
                new SfSegmentItem() 
                { 
                    IconFont = "\xE835", 
                }, 
                new SfSegmentItem() 
                { 
                    IconFont = "\xE823", 
                }
            };
        }

        private void AddPortfolio(PortfolioDTO eventParameters)
        {
            // The new portfolio goes to position 0 of all three lists so it appears at the top
            // without a reload.
            Portfolios.Insert(0, eventParameters);
            Folders.Insert(0, eventParameters);
            PortfoliosToDisplay.Insert(0, eventParameters);
            eventParameters.RefreshCount();
        }

        /// <summary>
        /// UpdateProjectsInPortfolios returns the portfolio holding the project, or null when no
        /// loaded folder has it; then nothing changes here.
        /// </summary>
        private void AddProject(ProjectDTO eventParameters)
        {
            var portfolio = UpdateProjectsInPortfolios(eventParameters, UpdateType.Add); 
            if (portfolio == null) return;
            // Raises the portfolio's notification indicator; OpenPortfolioOptionsPopupAsync and
            // OpenFolderFormPopupAsync set it back to false.
            portfolio.IsNotificationIndicatorVisible = true;
            portfolio.RefreshCount();
        }

        private void ApplyTaskSearchFilter()
        {
            batchSize = 20;
            currentPortfolioIndex = 0;
            // Cleared first so the bound list is replaced rather than appended to when a new
            // collection is assigned below.
            PortfoliosToDisplay = null;

            // An active sort is reset: SortFolders(null) sets SortType back to "0", restores the
            // default icon and sets currentSortType to null, and the rebuild below then copies
            // _originalfolders in its stored order.
            if (currentSortType != null)
            {
                SortFolders(null);
            }

            // Empty or whitespace text shows everything. Example: 45 stored folders give Folders
            // 45 items and PortfoliosToDisplay the first 20.
            if (string.IsNullOrWhiteSpace(_searchText))
            {
                Folders = new List<PortfolioDTO>();
                PortfoliosToDisplay = new ObservableRangeCollection<PortfolioDTO>();

                foreach (var element in _originalfolders)
                {
                    Folders.Add(element);
                }

                PortfoliosToDisplay = new ObservableRangeCollection<PortfolioDTO>(Folders.Take(batchSize).ToList());

                // The empty-state view shows only when no folders were loaded at all.
                IsFolderLottieVisible = !(PortfoliosToDisplay.Count != 0);
                IsFolderListVisible = !IsFolderLottieVisible;

                return;
            }

            // Case-insensitive substring match on Name using the invariant culture, so "pro"
            // matches both "Project A" and "PROD".
            var filteredTasks = _originalfolders.Where((e) => e.Name.Contains(_searchText, StringComparison.InvariantCultureIgnoreCase)).ToArray();
            if (filteredTasks.Any())
            {
                Folders = new List<PortfolioDTO>();
                PortfoliosToDisplay = new ObservableRangeCollection<PortfolioDTO>();

                foreach (var element in filteredTasks)
                {
                    Folders.Add(element);
                }

                // Same paging as the empty-search branch, applied to the matches only.
                PortfoliosToDisplay = new ObservableRangeCollection<PortfolioDTO>(Folders.Take(batchSize).ToList());

                IsFolderListVisible = true;
                IsFolderLottieVisible = !IsFolderListVisible;
            }
            else
            {
                // No match: the empty-state view shows and both lists are emptied, so LoadMore has
                // nothing to add.
                IsFolderLottieVisible = true;
                IsFolderListVisible = !IsFolderLottieVisible;
                Folders = new List<PortfolioDTO>();
                PortfoliosToDisplay = new ObservableRangeCollection<PortfolioDTO>();
            }
        }

        private void ChangePersonalView()
        {
            // Index 1 is the team segment: team accent and IsPersonalView false; both branches set
            // IsRefreshingData to true, which RefreshDataAsync later clears.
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

        private void ClearFilters()
        {
            // The setter runs ApplyTaskSearchFilter only when the text actually changes;
            // SortFolders(null) then applies the default order in either case.
            SearchText = string.Empty;
            SortFolders(null);
        }

        private void DeletePortfolio()
        {
            // Acts on the portfolio remembered by OpenPortfolioOptionsPopupAsync; the IsReload
            // preference makes OnNavigatedTo reload when the user comes back to this screen.
            Portfolios.Remove(_selectedPortfolio);
            Folders.Remove(_selectedPortfolio);
            PortfoliosToDisplay.Remove(_selectedPortfolio);
            _selectedPortfolio = null;
            Preferences.Set("IsReload", true);
        }

        /// <summary>
        /// Candidates for a new project: portfolios the current user created that have a non-empty
        /// name, in Portfolios order.
        /// </summary>
        private List<PortfolioDTO> GetFoldersForProjects()
        {
            var portfolios = new List<PortfolioDTO>();

            foreach (var portfolio in Portfolios)
            { 
                // Portfolios
                if (portfolio.CreatorId.Equals(UserConfigurations.Id) && !string.IsNullOrEmpty(portfolio.Name))
                {
                    portfolios.Add(portfolio);
                }
            }

            return portfolios;
        }

        /// <summary>
        /// One entry per project that is not awaiting accept or reject, carrying the people its
        /// tasks can be assigned to, sorted by full name.
        /// </summary>
        private List<FolderForTaskDTO> GetFoldersForTasks()
        {
            List<FolderForTaskDTO> folders = new List<FolderForTaskDTO>();

            foreach (var portfolio in Portfolios)
            { 
                // Portfolios
                foreach (var project in portfolio.Projects)
                {
                    // Projects
                    if (!project.IsAcceptOrRejectVisible)
                    {
                        var collaborators = new List<CollaboratorDTO>(); 

                        // When the current user created the project, the list is every
                        // collaborator plus the current user.
                        if (project.CreatorId.Equals(UserConfigurations.Id))
                        {
                            foreach (var collaborator in project.ProjectCollaborators)
                            {
                                var item = new CollaboratorDTO(collaborator.FullName, collaborator.UserId);
                                collaborators.Add(item);
                            }

                            var me = new CollaboratorDTO(UserConfigurations.FullName, UserConfigurations.Id);
                            collaborators.Add(me);
                        }
                        else if (project.ProjectCollaborators.First(e => e.UserId.Equals(UserConfigurations.Id)).Role.Id.Equals(DefaultRole))
                        {
                            foreach (var collaborator in project.ProjectCollaborators)
                            {
                                CollaboratorDTO item = new CollaboratorDTO(collaborator.FullName, collaborator.UserId);
                                collaborators.Add(item);
                            }

                            {
                                var creator = new CollaboratorDTO(project.Creator.FullName, project.Creator.Id);
                                collaborators.Add(creator);
                            }
                        }

                        // Any other role leaves collaborators empty; the project is still added,
                        // with no assignees.
                        var result = collaborators.OrderBy(e => e.FullName).ToArray();
                        FolderForTaskDTO folder = new FolderForTaskDTO(project.Id, result, project.Name, project.PortfolioId, project.PortfolioName);
                        folders.Add(folder);
                    }
                }
            }

            return folders;
        }

        private void InitializeCommands()
        {
            ChangePersonalViewCommand = new DelegateCommand(ChangePersonalView);

            // ConfigureAwait(true) keeps each continuation on the captured context, where these
            // handlers set bound properties.
            OpenAddPickerAsyncCommand = new DelegateCommand(async () => await OpenAddPickerAsync().ConfigureAwait(true));

            OpenFolderOptionsPopupAsyncCommand = new DelegateCommand<object>(async (obj) => await OpenFolderOptionsPopupAsync(obj).ConfigureAwait(true));

            SelectedFolderAsyncCommand = new DelegateCommand<PortfolioDTO>(async (portfolio) => await SelectedFolderAsync(portfolio).ConfigureAwait(true));

            LoadMorePortfoliosCommand = new Command(LoadMore);

            RefreshDataAsyncCommand = new DelegateCommand(async () => await RefreshDataAsync(false).ConfigureAwait(true));

            SortFoldersCommand = new DelegateCommand<string>(SortFolders);
        }

        private void InitializeEvents()
        {
            // These handlers work on the selection that the options popup methods store in
            // _selectedPortfolio.
            EventAggregator.GetEvent<OpenPopupEvent>().Subscribe(async (eventParameters) => await OpenPopupAsync(eventParameters).ConfigureAwait(true));
            EventAggregator.GetEvent<PortfolioAdditionEvent>().Subscribe(AddPortfolio);
            EventAggregator.GetEvent<FolderEliminationEvent>().Subscribe(DeletePortfolio);
            EventAggregator.GetEvent<ProjectAdditionEvent>().Subscribe(AddProject);
        }

        private void InitializeProperties()
        {
            Debug.Write("============== InitializeProperties ==============");
            Portfolios = new List<PortfolioDTO>();
            IsPendingView = true;
            IsPersonalView = true;
            IsContentVisible = false;
            IsFolderListVisible = true;
            batchSize = 20; // Cantidad de elementos a cargar por lote
            currentPortfolioIndex = 0; // Índice de inicio para cargar el siguiente lote de portfolios
            IsLoading = false;
            
            PersonalAccentColor = PersonalColorAccent;
            SelectedPersonalIndex = 0;
            // Default sort state, the same values SortFolders sets in its default branch: this
            // icon, the primary text color and next sort type "0".
            SortIcon = "\xE809";
            SortIconColor = TextColors.PrimaryTextColor;
            SortType = "0";    
        }

        private void LoadMore()
        {
            // A call that arrives while a batch is being appended is ignored.
            if (IsLoading)
                return;

            IsLoading = true; // Indicar que se está cargando
            // Skips the first batch plus everything already appended. Example with 50 folders: the
            // first call skips 20 and adds items 20 to 39, and the index becomes 20; the second
            // skips 40 and adds the last 10; later calls add nothing.
            PortfoliosToDisplay.AddRange(Folders.Skip(batchSize + currentPortfolioIndex).Take(batchSize), System.Collections.Specialized.NotifyCollectionChangedAction.Add);
            currentPortfolioIndex += batchSize;
            IsLoading = false; // Indicar que la carga ha finalizado
        }

        private async Task OpenAddPickerAsync()
        {
            // IsBusy check shared with the other commands, so only one of these navigations runs
            // at a time.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            // Both lists come from Portfolios, the full loaded set, not from the filtered Folders.
            List<FolderForTaskDTO> foldersForTasks = GetFoldersForTasks();
            List<PortfolioDTO> portfoliosForProjects = GetFoldersForProjects();

            var navigationParameters = new NavigationParameters
            {
                { "FoldersForProjects", portfoliosForProjects },
                { "FoldersForTasks", foldersForTasks },
                { "IsPersonalTasksVisible", IsPersonalView }
            };

            await NavigationService.NavigateAsync("AddPickerPopUp", navigationParameters).ConfigureAwait(false);

            IsBusy = false;
        }

        private async Task OpenFolderOptionsPopupAsync(object obj)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            // Only a PortfolioDTO opens the options popup; any other argument just releases
            // IsBusy.
            if (obj is PortfolioDTO)
            {
                await OpenPortfolioOptionsPopupAsync(obj as PortfolioDTO).ConfigureAwait(true);
                IsBusy = false;
                return;
            }

            IsBusy = false;
        }

        private async Task OpenFolderFormPopupAsync(object obj)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            var navigationParameters = new NavigationParameters
            {
                { "SelectedPortfolio", obj }
            };

            // A portfolio opens PortfolioFormPopup; anything else opens ProjectFormPopup, and only
            // a ProjectDTO also adds SelectedProject, so other objects reach the project form with
            // only SelectedPortfolio.
            if (obj is PortfolioDTO)
            {
                (obj as PortfolioDTO).IsNotificationIndicatorVisible = false;
                await NavigationService.NavigateAsync("PortfolioFormPopup", navigationParameters).ConfigureAwait(true);
                IsBusy = false;
                return;
            }

            if (obj is ProjectDTO)
            {
                (obj as ProjectDTO).IsNotificationIndicatorVisible = false;
                navigationParameters.Add("SelectedProject", obj);
            }
                
            await NavigationService.NavigateAsync("ProjectFormPopup", navigationParameters).ConfigureAwait(true);
            IsBusy = false;
        }

        private async Task OpenPopupAsync(PopupName eventParameters)
        {
            // A popup request is acted on only after OpenPortfolioOptionsPopupAsync has remembered
            // a portfolio; clearing it afterwards means each selection serves one request.
            if (_selectedPortfolio != null)
            {
                await OpenPortfolioPopupAsync(eventParameters).ConfigureAwait(true);
            }

            _selectedPortfolio = null;
        }

        private async Task OpenPortfolioDetailsPopupAsync(PortfolioDTO portfolio)
        {
            var navigationParameters = new NavigationParameters
            {
                { "SelectedPortfolio", portfolio }
            };

            await NavigationService.NavigateAsync("PortfolioDetailsPopup", navigationParameters).ConfigureAwait(true);
        }

        private async Task OpenPortfolioOptionsPopupAsync(PortfolioDTO portfolio)
        {
            // Clears the indicator set by AddProject and records the portfolio for OpenPopupAsync
            // and DeletePortfolio; _selectedProject is cleared so only one selection is held.
            portfolio.IsNotificationIndicatorVisible = false;
            _selectedProject = null;
            _selectedPortfolio = portfolio;
            // Edit rights here depend on whether the current user created the portfolio.
            var isFolderForEdit = portfolio.CreatorId.Equals(UserConfigurations.Id);

            var navigationParameters = new NavigationParameters
            {
                { "SelectedFolderId", portfolio.Id},
                { "IsFolderForEdit", isFolderForEdit },
                { "IsPortfolioSelected", true }
            };

            await NavigationService.NavigateAsync("FolderOptionsPopup", navigationParameters).ConfigureAwait(true);
        }

        private async Task OpenPortfolioPopupAsync(PopupName popupName)
        {
            // Edition opens the form and Details the details popup; any other PopupName does
            // nothing.
            if (popupName.Equals(PopupName.Edition))
            {
                await OpenFolderFormPopupAsync(_selectedPortfolio).ConfigureAwait(true);
                return;
            }

            if (popupName.Equals(PopupName.Details))
            {
                await OpenPortfolioDetailsPopupAsync(_selectedPortfolio).ConfigureAwait(true);
            }
        }

        private async Task OpenProjectDetailsPopupAsync(ProjectDTO project)
        {
            var navigationParameters = new NavigationParameters
            {
                { "SelectedProject", project }
            };

            await NavigationService.NavigateAsync("ProjectDetailsPopup", navigationParameters).ConfigureAwait(true);
        }

        private async Task OpenProjectOptionsPopupAsync(ProjectDTO project)
        {
            // Same steps as OpenPortfolioOptionsPopupAsync, with the project held and the
            // portfolio selection cleared.
            project.IsNotificationIndicatorVisible = false;
            _selectedPortfolio = null;
            _selectedProject = project;
            var isFolderForEdit = project.CreatorId.Equals(UserConfigurations.Id);

            var navigationParameters = new NavigationParameters
            {
                { "SelectedFolderId", project.Id},
                { "IsFolderForEdit", isFolderForEdit },
                { "IsPortfolioSelected", true }
            };

            await NavigationService.NavigateAsync("FolderOptionsPopup", navigationParameters).ConfigureAwait(true);
        }

        private async Task RefreshDataAsync(bool isFilterActive)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            // The status passed depends on IsPendingView: Pending when it is true, Finished when
            // it is false.
            await LoadDataAsync(IsPendingView ? Domain.Enums.TaskStatus.Pending : Domain.Enums.TaskStatus.Finished, IsPersonalView).ConfigureAwait(true);
            // Folders and _originalfolders first refer to the same list as Portfolios; SortFolders
            // and ApplyTaskSearchFilter then give Folders new lists, leaving _originalfolders as
            // the unfiltered source.
            Folders = Portfolios;
            _originalfolders = Folders;

            // true keeps the current sort, as when OnNavigatedTo reloads; false, as from the
            // refresh command, clears the search and applies the default sort.
            if (isFilterActive)
            {
                SortFolders(currentSortType);
            }
            else
            {
                ClearFilters();
            }

            // Ends the refresh state and shows the content once data and filters are in place.
            IsRefreshingData = false;
            IsContentVisible = true;
            IsBusy = false;
        }

        private async Task SelectedFolderAsync(PortfolioDTO portfolio)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            // SubfolderPage receives the folder, the personal or team mode and IsLoadData true,
            // the same keys that OnNavigatedTo here reads.
            var navigationParameters = new NavigationParameters
            {
                { "SelectedFolder", portfolio },
                { "IsPersonalView", IsPersonalView },
                { "IsLoadData", true }
            };

            await NavigationService.NavigateAsync("SubfolderPage", navigationParameters).ConfigureAwait(true);
            
            IsBusy = false;
        }

        /// <summary>
        /// Each call sorts Folders into a new list, shows its first batch and sets SortType to the
        /// next step: "0" sorts by name ascending and sets "1", "1" sorts descending and sets null,
        /// and null or anything else gives the default order and sets "0".
        /// </summary>
        private void SortFolders(string sortType)
        {
            batchSize = 20;
            currentPortfolioIndex = 0;
            currentSortType = sortType;

            switch (sortType)
            {
                case "0":
                    Folders = Folders.OrderBy(e => e.Name).ToList();
                    PortfoliosToDisplay = new ObservableRangeCollection<PortfolioDTO>(Folders.Take(batchSize).ToList());
                    SortIconColor = MainColors.PrimaryColor;
                    SortType = "1";
                    break;

                case "1":
                    Folders = Folders.OrderByDescending(e => e.Name).ToList();
                    PortfoliosToDisplay = new ObservableRangeCollection<PortfolioDTO>(Folders.Take(batchSize).ToList());
                    SortType = null;
                    SortIcon = "\xE80A";
                    SortIconColor = MainColors.PrimaryColor;
                    break;

                default:
                    // Default order: most projects first; OrderByDescending is stable, so ties
                    // keep their previous order.
                    Folders = Folders.OrderByDescending(e => e.Projects.Count).ToList();

                    // When present, the portfolio with this fixed Id is moved to position 0, ahead
                    // of the project-count order.
                    var personalPortfolio = Folders.Find((e) => e.Id.Equals("{d3c6d02d-4540-490c-85d5-bfc71ee03351}"));
                    if (personalPortfolio != null)
                    {
                        Folders.Remove(personalPortfolio);
                        Folders.Insert(0, personalPortfolio);
                    }

                    PortfoliosToDisplay = new ObservableRangeCollection<PortfolioDTO>(Folders.Take(batchSize).ToList());
                    SortType = "0";
                    SortIcon = "\xE809";
                    SortIconColor = TextColors.PrimaryTextColor;
                    break;
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            EventAggregator.GetEvent<OpenPopupEvent>().Unsubscribe(async (eventParameters) => await OpenPopupAsync(eventParameters).ConfigureAwait(true));
            // Reloads only when IsReload was set, as DeletePortfolio does, and the return is not
            // from a popup; the refresh is not awaited and keeps the current sort.
            var isReload = Preferences.Get("IsReload", false);
            var isPopup = Preferences.Get("IsComeFromPopup", false);
            if (isReload && !isPopup)
            {
                _ = RefreshDataAsync(true).ConfigureAwait(true);
            }
            // The popup flag is cleared here, so it affects only this one navigation.
            Preferences.Set("IsComeFromPopup", false);

            // Keeps the segment index in step with the mode passed in: personal gives 0, team
            // gives 1.
            var getIsPersonalView = parameters.TryGetValue("IsPersonalView", out bool isPersonal);
            if (getIsPersonalView)
            {
                IsPersonalView = isPersonal;
                SelectedPersonalIndex = IsPersonalView ? 0 : 1;
            }

            // IsLoadData sets IsRefreshingData directly, so a false value also clears it.
            var isLoadData = parameters.TryGetValue("IsLoadData", out bool isReloadData);
            if (isLoadData)
            {
                IsRefreshingData = isReloadData;
            }
        }
    }
}
