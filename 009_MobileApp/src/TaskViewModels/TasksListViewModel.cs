/*
 * Drives a task list screen that shows personal or team tasks, pending or finished, scoped by a
 * chosen folder and subfolder and narrowed by colour, date, responsible-person and title-search
 * filters. Loaded tasks pass through three lists. Tasks feeds TasksList, which holds the current
 * folder scope. TasksList feeds FilteredTasksList, which holds what passes the active filters,
 * sorted by colour, deadline and title. FilteredTasksList feeds TasksToDisplay, which is filled
 * twenty at a time. Each filter writes a per-task flag; ShowOrHideTasks combines the flags into
 * visibility, and CalculateTrafficLight recounts tasks per colour into the six TaskColorFilters
 * chips. Aggregator events and picker popups feed additions, deletions, filter choices and folder
 * selections back in, and OnNavigatedTo decides whether to reload.
 */
namespace MobileApp.TaskViewModels
{
    using Application.MobileApp.Configurations;
    using Application.MobileApp.DTOs;
    using Application.MobileApp.Enums;
    using Application.MobileApp.Events;
    using Application.Platform.Colors;
    using Application.Platform.Enums;
    using Application.Shared.TaskRequests;
    using Domain.Enums;
    using Microsoft.AppCenter.Analytics;
    using MobileApp.ViewModels;
    using MvvmHelpers;
    using BaseViewModel = MobileApp.ViewModels.BaseViewModel;
    using Prism.Commands;
    using Prism.Events;
    using Prism.Navigation;
    using Syncfusion.XForms.Buttons;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    internal partial class TasksListViewModel : BaseViewModel, INavigatedAware
    {
        /// <summary>
        /// Accent colours set once by the static constructor; ChangePersonalView copies one of them
        /// into PersonalAccentColor when the view switches.
        /// </summary>
        private static Color PersonalColorAccent;
        private static Color TeamColorAccent;
        /// <summary>
        /// Tasks from TasksList that pass every active filter, kept sorted by OrderTasksByColor;
        /// LoadMore pages out of this list.
        /// </summary>
        private List<TaskDTO> _filteredTasksList;
        private Color _personalAccentColor;
        private ObservableCollection<TaskColorFilterDTO> _taskColorFilters;
        private Color _taskFilterIconColor;
        /// <summary>
        /// Tasks in the current folder or subfolder scope, before filtering. Per-task filter flags
        /// are written on its items, and CalculateTrafficLight counts this list instead of
        /// FilteredTasksList while a colour filter is on.
        /// </summary>
        private List<TaskDTO> _tasksList;
        /// <summary>
        /// The bound page of FilteredTasksList: OrderTasksByColor replaces it with the first batch
        /// and LoadMore appends later batches.
        /// </summary>
        private ObservableRangeCollection<TaskDTO> _tasksToDisplay;

        public TaskColorFilterDTO SelectedColorFilter { get; set; }
        public TaskDTO SelectedTask { get; set; }
        public DelegateCommand<TaskColorFilterDTO> ApplyTaskColorFilterCommand { get; private set; }
        public DelegateCommand<TaskDTO> FinishTaskAsyncCommand { get; private set; }
        public DelegateCommand<TaskDTO> SelectedTaskAsyncCommand { get; private set; }

        #region Fields

        /// <summary>
        /// Page size for TasksToDisplay; set back to 20 wherever paging restarts.
        /// </summary>
        private int batchSize;
        private Collection<CollaboratorDTO> _collaboratorsForFilters;
        private int currentProjectIndex;
        /// <summary>
        /// Offset used by LoadMore, counted from the end of the first batch; OrderTasksByColor
        /// zeroes it and DeleteTaskFromPage steps it back by one.
        /// </summary>
        private int currentTaskIndex;
        /// <summary>
        /// The option that heads both picker lists; comparing a selection with it by Equals tells
        /// whether a folder or subfolder is chosen.
        /// </summary>
        private SingleOptionDTO _defautlOption;
        private List<SingleOptionDTO> _folderForProjects;
        /// <summary>
        /// True while at least one colour chip is selected (border width 5). The other
        /// _is...Applied flags likewise record which filters ShowOrHideTasks must combine.
        /// </summary>
        private bool _isColorFilterApplied;
        private bool _isContentTaskListVisible;
        private bool _isDateFilterApplied;
        private bool _isLoading;
        private bool _isResponsableFilterApplied;
        private bool _isSearchFilterApplied;
        private bool _isPendingView;
        private bool _isPersonalView;
        private bool _isRefreshingData;
        private bool _isSearchNotFoundVisible;
        private bool _isTaskListVisible;
        private bool _isTasksLottieVisible;
        private string _lootieDescription;
        private string _lootieName;
        private ObservableCollection<SfSegmentItem> _pendingFinishedCollection;
        private ObservableCollection<SfSegmentItem> _personalTeamCollection;
        /// <summary>
        /// Chosen portfolio; together with _selectedSubFolder it sets the scope, and null means no
        /// narrowing at that level. The Selected...Option properties mirror them for the pickers.
        /// </summary>
        private PortfolioDTO _selectedFolder;
        private SingleOptionDTO _selectedFolderOption;
        private SingleOptionDTO _selectedSubFolderOption;
        private int _selectedPersonalIndex;
        private ProjectDTO _selectedSubFolder;
        private int _selectedTaskStatusIndex;
        private string _searchText;
        private List<ProjectDTO> _subfolders;
        private List<SingleOptionDTO> _subfolderForTasks;
        /// <summary>
        /// Last choices received from the filter popup; ClearFilters replaces it with a new default
        /// object, and it is handed back to the popup when that reopens.
        /// </summary>
        private TaskFilterApplicationDTO _taskFiltersApplied;

        #endregion Fields

        #region Properties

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

        public List<TaskDTO> FilteredTasksList
        {
            get
            {
                return _filteredTasksList;
            }
            set
            {
                if (_filteredTasksList != value)
                {
                    _filteredTasksList = value;
                    RaisePropertyChanged(nameof(FilteredTasksList));
                }
            }
        }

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

        public bool IsContentTaskListVisible
        {
            get
            {
                return _isContentTaskListVisible;
            }
            set
            {
                if (_isContentTaskListVisible != value)
                {
                    _isContentTaskListVisible = value;
                    RaisePropertyChanged(nameof(IsContentTaskListVisible));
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

        public bool IsSearchNotFoundVisible
        {
            get
            {
                return _isSearchNotFoundVisible;
            }
            set
            {
                if (_isSearchNotFoundVisible != value)
                {
                    _isSearchNotFoundVisible = value;
                    RaisePropertyChanged(nameof(IsSearchNotFoundVisible));
                }
            }
        }

        public bool IsTasksListVisible
        {
            get
            {
                return _isTaskListVisible;
            }
            set
            {
                if (_isTaskListVisible != value)
                {
                    _isTaskListVisible = value;
                    RaisePropertyChanged(nameof(IsTasksListVisible));
                }
            }
        }

        public bool IsTasksLottieVisible
        {
            get
            {
                return _isTasksLottieVisible;
            }
            set
            {
                if (_isTasksLottieVisible != value)
                {
                    _isTasksLottieVisible = value;
                    RaisePropertyChanged(nameof(IsTasksLottieVisible));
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

        public string ResourceId
        {
            get;
            set;
        }

        public SingleOptionDTO SelectedFolderOption
        {
            get
            {
                return _selectedFolderOption;
            }
            set
            {
                if (_selectedFolderOption != value)
                {
                    _selectedFolderOption = value;
                    RaisePropertyChanged(nameof(SelectedFolderOption));
                }
            }
        }

        public SingleOptionDTO SelectedSubFolderOption
        {
            get
            {
                return _selectedSubFolderOption;
            }
            set
            {
                if (_selectedSubFolderOption != value)
                {
                    _selectedSubFolderOption = value;
                    RaisePropertyChanged(nameof(SelectedSubFolderOption));
                }
            }
        }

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
                    // Every change to the search text re-runs the search filter at once, though
                    // ApplyTaskSearchFilter returns early while IsBusy is set.
                    ApplyTaskSearchFilter();
                }
            }
        }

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

        public List<SingleOptionDTO> SubFolderForTasks
        {
            get
            {
                return _subfolderForTasks;
            }
            set
            {
                if (_subfolderForTasks != value)
                {
                    _subfolderForTasks = value;
                    RaisePropertyChanged(nameof(SubFolderForTasks));
                }
            }
        }

        public int TaskColorFilterCornerRadius
        {
            // Half the chip size, so a square chip is drawn as a circle.
            get => TaskColorFilterSize / 2;
        }

        public Color TaskFilterIconColor
        {
            get
            {
                return _taskFilterIconColor;
            }
            set
            {
                if (_taskFilterIconColor != value)
                {
                    _taskFilterIconColor = value;
                    RaisePropertyChanged(nameof(TaskFilterIconColor));
                }
            }
        }

        public ObservableCollection<TaskColorFilterDTO> TaskColorFilters
        {
            get
            {
                return _taskColorFilters;
            }
            set
            {
                if (_taskColorFilters != value)
                {
                    _taskColorFilters = value;
                    RaisePropertyChanged(nameof(TaskColorFilters));
                }
            }
        }

        public int TaskColorFilterSize
        {
            get
            {
                // Converts the screen width from pixels to device-independent units by Density,
                // splits it into six slots and subtracts 10. Example: width 1080 at density 3
                // gives floor(1080 / 18) - 10 = 50, so the corner radius is 25.
                return (int)Math.Floor(DeviceDisplay.MainDisplayInfo.Width / (DeviceDisplay.MainDisplayInfo.Density * 6)) - 10;
            }
        }

        public List<TaskDTO> TasksList
        {
            get
            {
                return _tasksList;
            }
            set
            {
                if (_tasksList != value)
                {
                    _tasksList = value;
                    RaisePropertyChanged(nameof(TasksList));
                }
            }
        }

        public ObservableRangeCollection<TaskDTO> TasksToDisplay
        {
            get
            {
                return _tasksToDisplay;
            }
            set
            {
                if (_tasksToDisplay != value)
                {
                    _tasksToDisplay = value;
                    RaisePropertyChanged(nameof(TasksToDisplay));
                }
            }
        }

        #endregion Properties

        #region Commands

        public DelegateCommand ChangePersonalViewCommand
        {
            get;
            private set;
        }

        public DelegateCommand ChangePenddingCommand
        {
            get;
            private set;
        }

        public Command LoadMoreTasksCommand
        {
            get;
            set;
        }

        public DelegateCommand OpenAddPickerAsyncCommand
        {
            get;
            private set;
        }

        public DelegateCommand OpenFolderPickerAsyncCommand
        {
            get;
            private set;
        }

        public DelegateCommand OpenSubFolderPickerAsyncCommand
        {
            get;
            private set;
        }

        public DelegateCommand OpenTaskFiltersPopupAsyncCommand
        {
            get;
            private set;
        }

        public DelegateCommand RefreshDataAsyncCommand
        {
            get;
            private set;
        }

        #endregion Commands

        #region Constructor

        static TasksListViewModel()
        {
            PersonalColorAccent = Color.FromRgb(21, 162, 193);
            TeamColorAccent = Color.FromRgb(2, 150, 102);
        }

        /// <summary>
        /// Commands and default values are set up before the aggregator subscriptions, so state the
        /// handlers read, such as DefautlOption and the view flags, exists before any subscribed
        /// event can reach them.
        /// </summary>
        public TasksListViewModel(IEventAggregator eventAggregator, INavigationService navigationService) : base(eventAggregator, navigationService)
        {
            InitializeCommands();
            InitializeProperties();
            InitializeEvents();
        }

        #endregion Constructor

        #region Events

        private void AddPortfolio(PortfolioDTO eventParameters)
        {
            // A new portfolio goes to the top of Portfolios, and RefreshCount is called on it
            // after insertion.
            Portfolios.Insert(0, eventParameters);
            eventParameters.RefreshCount();
        }

        private void AddProject(ProjectDTO eventParameters)
        {
            // A new project goes to the top of Projects and is passed to
            // UpdateProjectsInPortfolios as an addition.
            Projects.Insert(0, eventParameters);
            UpdateProjectsInPortfolios(eventParameters, UpdateType.Add);
        }

        /// <summary>
        /// Handles the filter popup's result. It stores the result and recomputes the date flags
        /// every time, but the responsible-person flags only in team view. The filter icon is
        /// recoloured when either filter is active. Visibility and counts are then rebuilt, and the
        /// page switches between the list and a no-results animation depending on whether any chip
        /// counts a task.
        /// </summary>
        private void ApplyTaskFilters(TaskFilterApplicationDTO eventParameters)
        {
            _taskFiltersApplied = eventParameters;
            SetDateFilterInTasks();
            if (IsPersonalView.Equals(false))
            {
                SetResponsableFilterInTasks();
            }
            TaskFilterIconColor = _isDateFilterApplied || _isResponsableFilterApplied ? MainColors.PrimaryColor : IconColors.PrimaryIconColor;
            ShowOrHideTasks();
            CalculateTrafficLight();
            // After CalculateTrafficLight the chip counts total the visible set, or the whole
            // scope under a colour filter, so six zeros means there is nothing to show.
            if (_taskColorFilters.Any(e => e.Count > 0))
            {
                IsContentTaskListVisible = true;
                IsSearchNotFoundVisible = IsContentTaskListVisible.Equals(false);
                return;
            }
            IsSearchNotFoundVisible = true;
            LootieName = "noSearchResults.json";
            LootieDescription = "Sin resultados";
            IsContentTaskListVisible = IsSearchNotFoundVisible.Equals(false);
        }

        private void AddTask(TaskDTO eventParameters)
        {
            // Ignores a task that does not match the current status view: one with a finish date
            // while pending tasks are shown, or one without a finish date while finished tasks are
            // shown. Otherwise the task is placed on the page and passed to UpdateTasksInProjects,
            // and the non-colour filters are cleared.
            if (eventParameters.FinishDate.HasValue && IsPendingView || !eventParameters.FinishDate.HasValue && IsPendingView.Equals(false))
            {
                return;
            }
            AddTaskInPage(eventParameters);
            UpdateTasksInProjects(eventParameters, UpdateType.Add);
            ClearFilters();
        }

        /// <summary>
        /// Decides which lists receive a new task. With a colour filter on and the task's colour
        /// unselected, only TasksList gets it, so it counts toward its chip without being shown.
        /// Otherwise it enters both lists only within scope. In scope means no folder is chosen, or
        /// the chosen folder contains its project, or its project is the chosen subfolder. Under a
        /// selected colour it is also flagged as a colour result.
        /// </summary>
        private void AddTaskInPage(TaskDTO task)
        {
            // A chip with border width 5 is a selected chip, so this asks whether the task's
            // colour is among the selected ones.
            bool colorFilter = _taskColorFilters.Any(e => e.TaskColor.Equals(task.TaskColor) && e.BorderWidth.Equals(5));
            if (_isColorFilterApplied && !colorFilter)
            {
                TasksList.Insert(0, task);
            }
            else if (_isColorFilterApplied && colorFilter)
            {
                if (_selectedFolder == null && _selectedSubFolder == null)
                {
                    TasksList.Insert(0, task);
                    FilteredTasksList.Insert(0, task);
                    task.IsColorFilterResult = true;
                }
                else if (_selectedFolder != null && _selectedSubFolder == null)
                {
                    if (_selectedFolder.Projects.FirstOrDefault(e => e.Id.Equals(task.ProjectId)) != null)
                    {
                        TasksList.Insert(0, task);
                        FilteredTasksList.Insert(0, task);
                        task.IsColorFilterResult = true;
                    }
                }
                else if (_selectedFolder != null && _selectedSubFolder != null && task.ProjectId.Equals(_selectedSubFolder.Id))
                {
                    TasksList.Insert(0, task);
                    FilteredTasksList.Insert(0, task);
                    task.IsColorFilterResult = true;
                }
            }
            else if (_isColorFilterApplied.Equals(false))
            {
                if (_selectedFolder == null && _selectedSubFolder == null)
                {
                    TasksList.Insert(0, task);
                    FilteredTasksList.Insert(0, task);
                }
                else if (_selectedFolder != null && _selectedSubFolder == null)
                {
                    if (_selectedFolder.Projects.FirstOrDefault(e => e.Id.Equals(task.ProjectId)) != null)
                    {
                        TasksList.Insert(0, task);
                        FilteredTasksList.Insert(0, task);
                    }
                }
                else if (_selectedFolder != null && _selectedSubFolder != null && task.ProjectId.Equals(_selectedSubFolder.Id))
                {
                    TasksList.Insert(0, task);
                    FilteredTasksList.Insert(0, task);
                }
            }
            // Visibility is decided from FilteredTasksList before resorting; OrderTasksByColor
            // then rebuilds the first page so the new task lands in its colour position.
            IsTasksLottieVisible = FilteredTasksList.Count.Equals(0);
            IsTasksListVisible = IsTasksLottieVisible.Equals(false);
            OrderTasksByColor();
            CalculateTrafficLight();
            // Marks that the lists changed; OnNavigatedTo reads this flag to decide on a reload.
            Preferences.Set("IsReload", true);
        }

        /// <summary>
        /// Sets the subfolder candidates: the folder's own projects, or every project when no
        /// folder is given.
        /// </summary>
        private void ApplyFilterByFolder(PortfolioDTO selectedFolder)
        {
            if (selectedFolder != null)
            {
                SubFolders = selectedFolder.Projects;
                return;
            }
            SubFolders = Projects;
        }

        /// <summary>
        /// Rebuilds TasksList for a scope. A given subfolder yields its tasks, whatever the
        /// portfolio. With neither given, TasksList becomes the whole Tasks list and both pickers
        /// return to the default. With only a portfolio, it collects the tasks of every project in
        /// SubFolders, which the caller must already have set through ApplyFilterByFolder, and the
        /// subfolder choice is cleared. The result becomes the unfiltered FilteredTasksList, is
        /// sorted, paged and recounted, and all filters are cleared.
        /// </summary>
        private void ApplyFilterBySubFolder(ProjectDTO selectedSubFolder, PortfolioDTO selectedPortfolio)
        {
            // New chip objects drop any chip selection; ClearTaskColorFilters below also clears
            // the task flags.
            InitializeTrafficLight();
            batchSize = 20;
            currentProjectIndex = 0;
            TasksList = new List<TaskDTO>();
            if (selectedSubFolder != null && selectedPortfolio != null)
            {
                TasksList = selectedSubFolder.Tasks.ToList();
            }
            if (selectedSubFolder != null && selectedPortfolio == null)
            {
                TasksList = selectedSubFolder.Tasks.ToList();
            }
            if (selectedSubFolder == null && selectedPortfolio == null)
            {
                // Assigns the Tasks list itself, not a copy, so later in-place changes to
                // TasksList also reach Tasks.
                TasksList = Tasks;
                ClearFoldersFilters();
            }
            if (selectedSubFolder == null && selectedPortfolio != null)
            {
                foreach (ProjectDTO newProject in SubFolders)
                {
                    foreach (TaskDTO newTask in newProject.Tasks)
                    {
                        TasksList.Add(newTask);
                    }
                }
                SelectedSubFolderOption = DefautlOption;
                _selectedSubFolder = null;
            }
            FilteredTasksList = TasksList;
            IsTasksLottieVisible = FilteredTasksList.Count.Equals(0);
            IsTasksListVisible = IsTasksLottieVisible.Equals(false);
            LootieName = "emptyLottie.json";
            LootieDescription = "Subcarpeta vacía";
            OrderTasksByColor();
            CalculateTrafficLight();
            ClearTaskColorFilters();
            ClearFilters();
        }

        /// <summary>
        /// Toggles one chip, then updates the task flags. SetColorFilterInTasks must run before
        /// _isColorFilterApplied is recomputed, because it uses the previous value to tell a first
        /// selection from later ones. Chip counts are not recalculated here.
        /// </summary>
        private void ApplyTaskColorFilter(TaskColorFilterDTO taskColorFilter)
        {
            taskColorFilter.ChangeBorderWidth();
            SetColorFilterInTasks(taskColorFilter);
            _isColorFilterApplied = _taskColorFilters.Any(e => e.BorderWidth.Equals(5));
            _ = taskColorFilter.BorderWidth;
            ShowOrHideTasks();
        }

        private void ApplyTaskSearchFilter()
        {
            // Skipping while busy keeps the SearchText = null done by ClearFilters inside
            // RefreshDataAsync from re-filtering in the middle of the refresh.
            if (IsBusy)
            {
                return;
            }
            SetSearchFilterInTasks();
            _isSearchFilterApplied = string.IsNullOrWhiteSpace(_searchText).Equals(false);
            ShowOrHideTasks();
            CalculateTrafficLight();
            // As in ApplyTaskFilters, the chip counts decide between showing the list and the
            // not-found state.
            if (_taskColorFilters.Any(e => e.Count > 0))
            {
                IsContentTaskListVisible = true;
                IsSearchNotFoundVisible = IsContentTaskListVisible.Equals(false);
                return;
            }
            IsSearchNotFoundVisible = true;
            IsContentTaskListVisible = IsSearchNotFoundVisible.Equals(false);
        }

        private void SetSearchFilterInTasks()
        {
            // Blank or whitespace-only text clears every search flag; otherwise the match is a
            // case-insensitive substring test on Title, so "rep" matches "Weekly Report".
            if (string.IsNullOrWhiteSpace(_searchText))
            {
                TasksList.ForEach(t => t.IsSearchFilterResult = false);
                return;
            }
            TasksList.ForEach(t => t.IsSearchFilterResult = t.Title.Contains(_searchText, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Resets and refills the six chip counts. Index positions follow the order built in
        /// InitializeTrafficLight: 0 red, 1 orange, 2 yellow, 3 green, 4 blue and 5 gray, so
        /// TaskColorFilters must already hold those six entries. A task whose colour is none of the
        /// six is not counted.
        /// </summary>
        public void CalculateTrafficLight()
        {
            if (IsRefreshingData)
            {
                // During a refresh the chips are rebuilt first, which also drops any chip
                // selection.
                InitializeTrafficLight();
            }
            // Under a colour filter FilteredTasksList holds only the selected colours, so counting
            // TasksList keeps the unselected chips' numbers. Example: with 3 red and 2 blue tasks
            // in scope and red selected, the chips still show 3 and 2.
            List<TaskDTO> newTasksList = _isColorFilterApplied.Equals(true) ? TasksList : FilteredTasksList;

            TaskColorFilters[0].Count = 0;
            TaskColorFilters[1].Count = 0;
            TaskColorFilters[2].Count = 0;
            TaskColorFilters[3].Count = 0;
            TaskColorFilters[4].Count = 0;
            TaskColorFilters[5].Count = 0;
            foreach (TaskDTO newTask in newTasksList)
            {
                switch (newTask.TaskColor)
                {
                    case TaskColor.Red:
                        TaskColorFilterDTO taskColorRed = TaskColorFilters[0];
                        taskColorRed.Count = taskColorRed.Count + 1;
                        break;

                    case TaskColor.Orange:
                        TaskColorFilterDTO taskColorOrange = TaskColorFilters[1];
                        taskColorOrange.Count = taskColorOrange.Count + 1;
                        break;

                    case TaskColor.Yellow:
                        TaskColorFilterDTO taskColorYellow = TaskColorFilters[2];
                        taskColorYellow.Count = taskColorYellow.Count + 1;
                        break;

                    case TaskColor.Green:
                        TaskColorFilterDTO taskColorGreen = TaskColorFilters[3];
                        taskColorGreen.Count = taskColorGreen.Count + 1;
                        break;

                    case TaskColor.Blue:
                        TaskColorFilterDTO taskColorBlue = TaskColorFilters[4];
                        taskColorBlue.Count = taskColorBlue.Count + 1;
                        break;

                    case TaskColor.Gray:
                        TaskColorFilterDTO taskColorGray = TaskColorFilters[5];
                        taskColorGray.Count = taskColorGray.Count + 1;
                        break;
                }
            }
        }

        private void ChangePendingView()
        {
            // Personal view follows SelectedPersonalIndex: index 1 gives team, any other value
            // personal. Status index 1 selects finished tasks and any other pending, and
            // IsRefreshingData is raised in both cases.
            IsPersonalView = (SelectedPersonalIndex == 1 ? 0 : 1) != 0;
            if (SelectedTaskStatusIndex == 1)
            {
                IsPendingView = false;
                IsRefreshingData = true;
                return;
            }
            IsPendingView = true;
            IsRefreshingData = true;
        }

        private void ChangePersonalView()
        {
            // Clearing SubFolders and SubFolderForTasks makes the next subfolder picker rebuild
            // from Projects. Index 1 selects the team view and team accent; any other index
            // selects the personal ones.
            IsPendingView = SelectedTaskStatusIndex == 0;
            SubFolders = null;
            SubFolderForTasks = null;
            if (SelectedPersonalIndex == 1)
            {
                PersonalAccentColor = TeamColorAccent;
                IsPersonalView = false;
                IsRefreshingData = true;
                return;
            }
            PersonalAccentColor = PersonalColorAccent;
            IsPersonalView = true;
            IsRefreshingData = true;
        }

        /// <summary>
        /// Resets the popup filters and the search but leaves the colour chips alone. The date and
        /// responsible passes re-run only if they were on, each followed by a visibility and count
        /// rebuild. The search is cleared last through SearchText, whose setter re-runs the search
        /// pass.
        /// </summary>
        private void ClearFilters()
        {
            // The date and responsible passes below read this fresh object when recomputing their
            // flags.
            _taskFiltersApplied = new TaskFilterApplicationDTO();
            TaskFilterIconColor = IconColors.PrimaryIconColor;
            if (_isDateFilterApplied)
            {
                ClearTaskDateFilters();
                SetDateFilterInTasks();
                ShowOrHideTasks();
                CalculateTrafficLight();
            }
            if (_isResponsableFilterApplied)
            {
                ClearTaskResponsableFilters();
                SetResponsableFilterInTasks();
                ShowOrHideTasks();
                CalculateTrafficLight();
            }
            ClearTaskSearchFilter();
        }

        private void ClearFoldersFilters()
        {
            // Returns both pickers to the default option and forgets the stored folder and
            // subfolder; the task lists are not rebuilt here.
            SelectedSubFolderOption = DefautlOption;
            SelectedFolderOption = DefautlOption;
            _selectedSubFolder = null;
            _selectedFolder = null;
        }

        private void ClearTaskColorFilters()
        {
            // Unselects every chip; task flags are reset only if a colour filter had been on.
            foreach (TaskColorFilterDTO newTaskColorFilter in _taskColorFilters)
            {
                newTaskColorFilter.ResetBorderWidth();
            }
            if (_isColorFilterApplied)
            {
                TasksList.ForEach(t => t.IsColorFilterResult = false);
            }
            _isColorFilterApplied = false;
        }

        private void ClearTaskDateFilters()
        {
            _isDateFilterApplied = false;
        }

        private void ClearTaskResponsableFilters()
        {
            _isResponsableFilterApplied = false;
        }

        private void ClearTaskSearchFilter()
        {
            // Setting the property rather than the field raises the change and runs
            // ApplyTaskSearchFilter, which clears the search flags unless IsBusy is set.
            SearchText = null;
            _isSearchFilterApplied = false;
        }

        private void DeleteTask(TaskDTO eventParameters)
        {
            // Aggregator handler for a deleted task: removes it from every list, passes it to
            // UpdateTasksInProjects as a deletion and shows a success toast.
            DeleteTaskFromPage(eventParameters);
            UpdateTasksInProjects(eventParameters, UpdateType.Delete);
            ToastMessage = "Tarea eliminada correctamente";
            ShowSuccessToast();
        }

        private void DeleteTaskFromPage(TaskDTO task)
        {
            // Looked up by Id, so the instance carried by an event need not be the one held in the
            // lists.
            TaskDTO taskForDelete = TasksList.FirstOrDefault(e => e.Id.Equals(task.Id));
            Tasks.Remove(taskForDelete);
            TasksList.Remove(taskForDelete);
            FilteredTasksList.Remove(taskForDelete);
            TasksToDisplay.Remove(taskForDelete);
            // Empty-state visibility, the reload flag and the chip counts are all refreshed after
            // removal.
            IsTasksLottieVisible = FilteredTasksList.Count.Equals(0);
            IsTasksListVisible = IsTasksLottieVisible.Equals(false);
            Preferences.Set("IsReload", true);
            CalculateTrafficLight();
            // With one fewer item ahead of the next batch, LoadMore's Skip offset moves back by
            // one so no task is passed over.
            currentTaskIndex--;
        }

        private async Task FinishTaskAsync(TaskDTO task)
        {
            // Only the task's responsible user may finish it; for anyone else the command returns
            // without effect.
            if (task.ResponsableId != UserConfigurations.Id)
            {
                return;
            }
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            // ConfigureAwait(true) resumes on the captured context, where the bound properties
            // below are set.
            string token = await GetToken().ConfigureAwait(true);
            UpdateFinishDateInTaskRequest updateFinishDateInTaskRequest = new UpdateFinishDateInTaskRequest(task.Id);
            var result = await UnitOfWork.TaskRepository.UpdateFinishDateAsync(updateFinishDateInTaskRequest, token).ConfigureAwait(true);
            // Any code other than OK shows a danger toast and leaves the lists unchanged; only a
            // successful update removes the task from the page.
            if (result.Item1.Equals(APIResponseCodeType.OK).Equals(false))
            {
                IsBusy = false;
                ToastMessage = "Por el momento no es posible actualizar esta tarea";
                ShowDangerToast();
                return;
            }
            DeleteTaskFromPage(task);
            IsBusy = false;
            // The same server call is reported as a finish in the pending view and as an update in
            // the finished view.
            ToastMessage = IsPendingView ? "Tarea finalizada correctamente" : "Tarea actualizada correctamente";
            // The analytics entry carries the user's Id as key and full name as value.
            Analytics.TrackEvent("finishTask", new Dictionary<string, string> { { UserConfigurations.Id, UserConfigurations.FullName } });
            ShowSuccessToast();
        }

        /// <summary>
        /// Collects every distinct person in the portfolios' projects for the responsible filter:
        /// each project creator and each collaborator whose invitation is not new, deduplicated by
        /// Id. Example: two projects both created by A with collaborator B yield A, B.
        /// </summary>
        private void GenerateCollaboratorsForFilter()
        {
            Collection<CollaboratorDTO> newCollaboratorsForFilter = new Collection<CollaboratorDTO>();
            foreach (PortfolioDTO newPortfolio in Portfolios)
            {
                foreach (ProjectDTO newProject in newPortfolio.Projects)
                {
                    if (IsValidProjectCollaboratorForFilter(newProject.Creator.Id, newCollaboratorsForFilter))
                    {
                        newCollaboratorsForFilter.Add(newProject.Creator);
                    }
                    foreach (ProjectCollaboratorDTO newCollaborator in newProject.ProjectCollaborators)
                    {
                        if (newCollaborator.IsNewInvitation.Equals(false))
                        {
                            CollaboratorDTO collaboratorForFilter = new CollaboratorDTO(newCollaborator.FullName, newCollaborator.UserId);
                            if (IsValidProjectCollaboratorForFilter(collaboratorForFilter.Id, newCollaboratorsForFilter))
                            {
                                newCollaboratorsForFilter.Add(collaboratorForFilter);
                            }
                        }
                    }
                }
            }
            _collaboratorsForFilters = newCollaboratorsForFilter;
        }

        /// <summary>
        /// Builds the subfolder picker options from SubFolders, sorted by Value. DefautlOption is
        /// inserted after sorting so it always stays first.
        /// </summary>
        private void GenerateProjectsSingleOptions()
        {
            SubFolderForTasks = new List<SingleOptionDTO>();
            foreach (ProjectDTO newProject in SubFolders)
            {
                SingleOptionDTO subfolderForTasks = new SingleOptionDTO(newProject.Id, newProject.Name);
                SubFolderForTasks.Add(subfolderForTasks);
            }
            SubFolderForTasks = SubFolderForTasks.OrderBy(e => e.Value).ToList();
            SubFolderForTasks.Insert(0, DefautlOption);
        }

        /// <summary>
        /// Builds the project list the add and edit screens offer, with one entry per project whose
        /// IsAcceptOrRejectVisible is false. Collaborators are attached only if the user created
        /// the project or holds DefaultRole in it, and are then sorted by FullName. In any other
        /// case the entry carries an empty array.
        /// </summary>
        private List<FolderForTaskDTO> GetFoldersForTasks()
        {
            List<FolderForTaskDTO> newFoldersForTasks = new List<FolderForTaskDTO>();
            foreach (PortfolioDTO newPortfolio in Portfolios)
            {
                foreach (ProjectDTO newProject in newPortfolio.Projects)
                {
                    if (newProject.IsAcceptOrRejectVisible.Equals(false))
                    {
                        List<CollaboratorDTO> collaborators = new List<CollaboratorDTO>();
                        // The creator check comes first. Otherwise First requires the user to
                        // appear among the project's collaborators and throws
                        // InvalidOperationException if they do not. The creator is added
                        // separately from the collaborator list in both branches.
                        if (newProject.CreatorId.Equals(UserConfigurations.Id))
                        {
                            foreach (ProjectCollaboratorDTO newCollaborator in newProject.ProjectCollaborators)
                            {
                                CollaboratorDTO collaborator = new CollaboratorDTO(newCollaborator.FullName, newCollaborator.UserId);
                                collaborators.Add(collaborator);
                            }
                            CollaboratorDTO collaboratorCreator = new CollaboratorDTO(UserConfigurations.FullName, UserConfigurations.Id);
                            collaborators.Add(collaboratorCreator);
                        }
                        else if (newProject.ProjectCollaborators.First(e => e.UserId.Equals(UserConfigurations.Id)).Role.Id.Equals(DefaultRole))
                        {
                            foreach (ProjectCollaboratorDTO newCollaborator in newProject.ProjectCollaborators)
                            {
                                CollaboratorDTO collaborator = new CollaboratorDTO(newCollaborator.FullName, newCollaborator.UserId);
                                collaborators.Add(collaborator);
                            }
                            CollaboratorDTO collaboratorCreator = new CollaboratorDTO(newProject.Creator.FullName, newProject.Creator.Id);
                            collaborators.Add(collaboratorCreator);
                        }
                        CollaboratorDTO[] collaboratorsResult = collaborators.OrderBy(e => e.FullName).ToArray();
                        FolderForTaskDTO folderForTask = new FolderForTaskDTO(newProject.Id, collaboratorsResult, newProject.Name, newProject.PortfolioId, newProject.PortfolioName);
                        newFoldersForTasks.Add(folderForTask);
                    }
                }
            }
            return newFoldersForTasks;
        }

        private void InitializeCommands()
        {
            // Async handlers are wrapped in lambdas that await on the captured context.
            // LoadMoreTasksCommand is a Xamarin.Forms Command rather than a Prism DelegateCommand.
            ApplyTaskColorFilterCommand = new DelegateCommand<TaskColorFilterDTO>(ApplyTaskColorFilter);
            ChangePenddingCommand = new DelegateCommand(ChangePendingView);
            ChangePersonalViewCommand = new DelegateCommand(ChangePersonalView);
            FinishTaskAsyncCommand = new DelegateCommand<TaskDTO>(async (task) => await FinishTaskAsync(task).ConfigureAwait(true));
            LoadMoreTasksCommand = new Command(LoadMore);
            OpenAddPickerAsyncCommand = new DelegateCommand(async () => await OpenAddPickerAsync().ConfigureAwait(true));
            OpenFolderPickerAsyncCommand = new DelegateCommand(async () => await OpenFolderPickerAsync().ConfigureAwait(true));
            OpenSubFolderPickerAsyncCommand = new DelegateCommand(async () => await OpenSubFolderPickerAsync().ConfigureAwait(true));
            OpenTaskFiltersPopupAsyncCommand = new DelegateCommand(async () => await OpenTaskFiltersPopupAsync().ConfigureAwait(true));
            RefreshDataAsyncCommand = new DelegateCommand(async () => await RefreshDataAsync().ConfigureAwait(true));
            SelectedTaskAsyncCommand = new DelegateCommand<TaskDTO>(async (task) => await SelectedTaskAsync(task).ConfigureAwait(true));
        }

        private void InitializeEvents()
        {
            // Picker selection events are not subscribed here. They are subscribed each time a
            // picker opens and unsubscribed in OnNavigatedTo.
            EventAggregator.GetEvent<TaskAdditionEvent>().Subscribe(AddTask);
            EventAggregator.GetEvent<TaskEliminationEvent>().Subscribe(DeleteTask);
            EventAggregator.GetEvent<TaskFilterApplicationEvent>().Subscribe(ApplyTaskFilters);
            EventAggregator.GetEvent<TaskFinishDateActualizationEvent>().Subscribe(UpdateTaskFinishDate);
            EventAggregator.GetEvent<UpdateTaskIndicatorEvent>().Subscribe(UpdateTaskIndicators);
            EventAggregator.GetEvent<PortfolioAdditionEvent>().Subscribe(AddPortfolio);
            EventAggregator.GetEvent<ProjectAdditionEvent>().Subscribe(AddProject);
        }

        private void UpdateTaskIndicators(UpdateTaskIndicatorDTO eventParameters)
        {
            _ = Portfolios.First(e => e.Id.Equals(eventParameters.PortfolioId)).Projects.First(e => e.Id.Equals(eventParameters.ProjectId));
            // The task must be in Tasks; First throws InvalidOperationException otherwise.
            TaskDTO task = Tasks.First(e => e.Id.Equals(eventParameters.TaskId));
            // Moves the comment or subtask count by one in either direction. Example:
            // CommentsCount 4 with IsIncrease false passes 3 to EvaluateCommentsCount.
            switch (eventParameters.AdditionalTaskData)
            {
                case AdditionalTaskData.Comments:
                    task.EvaluateCommentsCount(eventParameters.IsIncrease ? Convert.ToInt32(task.CommentsCount) + 1 : Convert.ToInt32(task.CommentsCount) - 1);
                    break;

                case AdditionalTaskData.Subtasks:
                    task.EvaluateSubtasksCount(eventParameters.IsIncrease ? Convert.ToInt32(task.SubtasksCount) + 1 : Convert.ToInt32(task.SubtasksCount) - 1);
                    break;
            }
        }

        #endregion Events

        #region Methods

        private void InitializeProperties()
        {
            // Defaults: pages of 20, the pending and personal views with the personal accent, both
            // pickers on the "Todas" option, and the list shown. Segment items are listed in index
            // order: 0 personal and 1 team, 0 pending and 1 finished.
            batchSize = 20;
            currentTaskIndex = 0;
            DefautlOption = new SingleOptionDTO("1", "Todas");
            IsLoading = false;
            IsTasksListVisible = true;
            IsPendingView = true;
            LootieName = "emptyLottie.json";
            LootieDescription = "Subcarpeta vacía";
            PersonalAccentColor = PersonalColorAccent;
            SelectedFolderOption = DefautlOption;
            SelectedSubFolderOption = DefautlOption;
            SelectedPersonalIndex = 0;
            SelectedTaskStatusIndex = 0;
            TaskFilterIconColor = IconColors.PrimaryIconColor;
            PersonalTeamCollection = new ObservableCollection<SfSegmentItem> { new SfSegmentItem { IconFont = "\xe828" }, new SfSegmentItem { IconFont = "\xe81e" } };
            PendingFinishedCollection = new ObservableCollection<SfSegmentItem> { new SfSegmentItem { IconFont = "\xe839" }, new SfSegmentItem { IconFont = "\xe838" } };
        }

        private void InitializeTrafficLight()
        {
            // Creates the six chips in the fixed order that CalculateTrafficLight indexes
            // directly; the new instances replace any chips that were selected.
            TaskColorFilters = new ObservableCollection<TaskColorFilterDTO>
            {
                new TaskColorFilterDTO(TaskColors.RedTaskColor, "Vencidas"),
                new TaskColorFilterDTO(TaskColors.OrangeTaskColor, "Por vencer"),
                new TaskColorFilterDTO(TaskColors.YellowTaskColor, "A tiempo"),
                new TaskColorFilterDTO(TaskColors.GreenTaskColor, "Iniciadas"),
                new TaskColorFilterDTO(TaskColors.BlueTaskColor, "Por iniciar"),
                new TaskColorFilterDTO(TaskColors.GrayTaskColor, "Sin agendar")
            };
        }

        private bool IsValidProjectCollaboratorForFilter(string collaboratorId, ICollection<CollaboratorDTO> projectCollaborators)
        {
            // True when no entry in the collection has this Id yet, meaning the person may be
            // added.
            return projectCollaborators.Any(e => e.Id.Equals(collaboratorId)).Equals(false);
        }

        /// <summary>
        /// Appends the next batch after what is shown. OrderTasksByColor shows items 0–19 with
        /// currentTaskIndex 0. The first call skips 20 + 0, adds items 20–39 and sets the index to
        /// 20; the next call skips 40 and adds 40–59. Past the end, Take returns fewer or no items.
        /// The IsLoading check keeps a second trigger from adding a batch while one is in progress.
        /// </summary>
        private void LoadMore()
        {
            if (IsLoading)
            {
                return;
            }
            IsLoading = true;
            TasksToDisplay.AddRange(FilteredTasksList.Skip(batchSize + currentTaskIndex).Take(batchSize));
            currentTaskIndex += batchSize;
            IsLoading = false;
        }

        /// <summary>
        /// Opens the add popup with the current scope. The selected folder goes along only when the
        /// user created it, otherwise null. Portfolios and the projects with their collaborators
        /// are passed as well.
        /// </summary>
        private async Task OpenAddPickerAsync()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            List<FolderForTaskDTO> folderForTasks = GetFoldersForTasks();
            PortfolioDTO selectedFolder;
            if (_selectedFolder != null)
            {
                selectedFolder = _selectedFolder.CreatorId.Equals(UserConfigurations.Id) ? _selectedFolder : null;
            }
            else
            {
                selectedFolder = null;
            }
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "SelectedFolder", selectedFolder },
                { "SelectedSubFolder", _selectedSubFolder },
                { "FoldersForProjects", Portfolios },
                { "FoldersForTasks", folderForTasks },
                { "IsPersonalTasksVisible", IsPersonalView }
            };
            await NavigationService.NavigateAsync("AddPickerPopUp", navigationParameters).ConfigureAwait(false);
            IsBusy = false;
        }

        /// <summary>
        /// Picker options for portfolios, sorted by Value; DefautlOption is inserted after sorting
        /// so it heads the list.
        /// </summary>
        private void LoadFolderForProjects()
        {
            FolderForProjects = new List<SingleOptionDTO>();
            foreach (PortfolioDTO newPortfolio in Portfolios)
            {
                SingleOptionDTO folderForProject = new SingleOptionDTO(newPortfolio.Id, newPortfolio.Name);
                FolderForProjects.Add(folderForProject);
            }
            FolderForProjects = FolderForProjects.OrderBy(e => e.Value).ToList();
            FolderForProjects.Insert(0, DefautlOption);
        }

        /// <summary>
        /// Opens the single-option picker for a folder, preselecting the current folder or the
        /// default option.
        /// </summary>
        private async Task OpenFolderPickerAsync()
        {
            LoadFolderForProjects();
            List<SingleOptionDTO> forPicker = FolderForProjects;
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "OptionPickerPopupTitle", "Carpeta contenedora" },
                { "OptionSelectionType", SingleOptionSelectionType.Folder },
                { "OptionsForPicker", forPicker }
            };
            SingleOptionDTO selectedOption = DefautlOption;
            if (_selectedFolder != null)
            {
                selectedOption = new SingleOptionDTO(_selectedFolder.Id, _selectedFolder.Name);
            }
            navigationParameters.Add("SelectedOption", selectedOption);
            // Subscribed just before navigating so the popup's choice reaches
            // SetSelectedFolderForProjectOption. OnNavigatedTo unsubscribes when this page is
            // shown again, so each opening holds one subscription.
            EventAggregator.GetEvent<FolderForProjectSelectionEvent>().Subscribe(SetSelectedFolderForProjectOption);
            await NavigationService.NavigateAsync("SingleOptionPickerPopup", navigationParameters).ConfigureAwait(false);
        }

        private async Task OpenSubFolderPickerAsync()
        {
            // Options come from SubFolders, which is the chosen folder's projects or, when unset,
            // all Projects.
            LoadSubFolderForTasks();
            GenerateProjectsSingleOptions();
            List<SingleOptionDTO> forPicker = SubFolderForTasks;
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "OptionPickerPopupTitle", "Tareas sin carpeta" },
                { "OptionSelectionType", SingleOptionSelectionType.Subfolder },
                { "OptionsForPicker", forPicker }
            };
            SingleOptionDTO selectedOption = DefautlOption;
            if (_selectedSubFolder != null)
            {
                selectedOption = new SingleOptionDTO(_selectedSubFolder.Id, _selectedSubFolder.Name);
            }
            navigationParameters.Add("SelectedOption", selectedOption);
            // Paired with the Unsubscribe in OnNavigatedTo, as for the folder picker.
            EventAggregator.GetEvent<FolderForTaskSelectionEvent>().Subscribe(SetSelectedSubFolderForTaskOption);
            await NavigationService.NavigateAsync("SingleOptionPickerPopup", navigationParameters).ConfigureAwait(false);
        }

        /// <summary>
        /// Restarts paging and sorts FilteredTasksList by the numeric order of TaskColor, then by
        /// deadline, then by title. Within a colour, a deadline with no value sorts before dated
        /// ones. Example: red tasks due on the 5th, on the 2nd and with no deadline show as
        /// no-deadline, 2nd, 5th. The first 20 become a new TasksToDisplay.
        /// </summary>
        private void OrderTasksByColor()
        {
            batchSize = 20;
            currentTaskIndex = 0;
            FilteredTasksList = FilteredTasksList.OrderBy(e => e.TaskColor).ThenBy(e => e.Deadline).ThenBy(e => e.Title).ToList();
            TasksToDisplay = new ObservableRangeCollection<TaskDTO>(FilteredTasksList.Take(batchSize).ToList());
        }

        private async Task OpenTaskFiltersPopupAsync()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "TaskFiltersApplied", _taskFiltersApplied }
            };
            // The collaborator list is added only in team view, matching ApplyTaskFilters, which
            // applies the responsible filter only there.
            if (IsPersonalView.Equals(false))
            {
                navigationParameters.Add("Collaborators", _collaboratorsForFilters);
            }
            await NavigationService.NavigateAsync("TaskFiltersPopup", navigationParameters).ConfigureAwait(true);
            IsBusy = false;
        }

        /// <summary>
        /// Reloads tasks for the current status and personal or team view, then rebuilds the page.
        /// Filters are cleared while IsBusy is set, so clearing SearchText does not re-filter the
        /// old data. After loading, TasksList and FilteredTasksList both start as Tasks, paging and
        /// counts are rebuilt, and any folder or subfolder choice is applied again to the new data.
        /// </summary>
        private async Task RefreshDataAsync()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            ClearFilters();
            _taskFiltersApplied = null;
            TaskFilterIconColor = IconColors.PrimaryIconColor;
            await LoadDataAsync(IsPendingView ? Domain.Enums.TaskStatus.Pending : Domain.Enums.TaskStatus.Finished, IsPersonalView).ConfigureAwait(true);
            TasksList = Tasks;
            FilteredTasksList = TasksList;
            // A ResourceId from navigation marks one task with a notification indicator, or shows
            // a warning toast if the task is absent; either way it is used once and cleared.
            if (ResourceId != null)
            {
                TaskDTO notificationTask = FilteredTasksList.FirstOrDefault(e => e.Id.Equals(ResourceId));
                if (notificationTask != null)
                {
                    notificationTask.IsNotificationIndicatorVisible = true;
                    ResourceId = null;
                }
                else
                {
                    ToastMessage = "El recurso solicitado ya no existe";
                    ResourceId = null;
                    ShowWarningToast();
                }
            }
            IsTasksLottieVisible = TasksList.Count.Equals(0);
            IsTasksListVisible = IsTasksLottieVisible.Equals(false);
            LootieName = "emptyLottie.json";
            LootieDescription = "Subcarpeta vacía";
            OrderTasksByColor();
            CalculateTrafficLight();
            // A chosen folder without a chosen subfolder re-scopes to the folder; a chosen
            // subfolder re-scopes to it and its folder. _selectedFolder or _selectedSubFolder must
            // be set whenever its option differs from the default.
            if (SelectedFolderOption.Equals(DefautlOption).Equals(false) && SelectedSubFolderOption.Equals(DefautlOption).Equals(true))
            {
                SetSelectedFolderForProjectOption(_selectedFolder.Id);
            }
            if (SelectedSubFolderOption.Equals(DefautlOption).Equals(false))
            {
                SetSelectedSubFolderForTaskOption(_selectedSubFolder.Id);
            }
            IsRefreshingData = false;
            IsBusy = false;
            // In team view with any projects the collaborators for the filter popup are rebuilt;
            // a pending colour filter from navigation is then applied in every view.
            if (IsPersonalView.Equals(false) && Portfolios.Any(e => e.Projects.Any()).Equals(true))
            {
                GenerateCollaboratorsForFilter();
            }
            if (SelectedColorFilter != null)
            {
                // Matched by Description because the refresh built new chip objects;
                // ApplyTaskColorFilter then toggles that chip on.
                TaskColorFilterDTO newTaskColorFilter = _taskColorFilters.FirstOrDefault(e => e.Description.Equals(SelectedColorFilter.Description));
                ApplyTaskColorFilter(newTaskColorFilter);
                SelectedColorFilter = null;
            }
        }

        /// <summary>
        /// Writes IsDateFilterResult on each task in TasksList. With both boxes checked, either
        /// StartDate or Deadline may qualify; otherwise only the checked field is tested. Relative
        /// periods are measured from DateTime.Now with both ends inclusive.
        /// </summary>
        private void SetDateFilterInTasks()
        {
            _isDateFilterApplied = _taskFiltersApplied.IsDeadlineChecked || _taskFiltersApplied.IsStartDateChecked;
            if (_isDateFilterApplied.Equals(false))
            {
                TasksList.ForEach(t => t.IsDateFilterResult = false);
                return;
            }
            // Dropping the time part makes the custom comparisons day-based: a StartDate at
            // midnight admits any time on the first day.
            _taskFiltersApplied.Deadline = _taskFiltersApplied.Deadline?.Date;
            _taskFiltersApplied.StartDate = _taskFiltersApplied.StartDate?.Date;
            switch (_taskFiltersApplied.TimeFilter)
            {
                case TimeFilterType.None:
                    // With no period, a task qualifies just by having the checked date, or either
                    // date when both boxes are checked.
                    TasksList.ForEach(t => t.IsDateFilterResult = _taskFiltersApplied.IsDeadlineChecked && _taskFiltersApplied.IsStartDateChecked ? t.StartDate.HasValue || t.Deadline.HasValue : _taskFiltersApplied.IsStartDateChecked ? t.StartDate.HasValue : t.Deadline.HasValue);
                    break;

                case TimeFilterType.LastWeek:
                    // Example: now is the 10th at 12:00, so the window is from the 3rd at 12:00 to
                    // the 10th at 12:00. A deadline on the 4th at 09:00 passes; one on the 3rd at
                    // 08:00 does not.
                    TasksList.ForEach(t => t.IsDateFilterResult = _taskFiltersApplied.IsDeadlineChecked && _taskFiltersApplied.IsStartDateChecked ? t.StartDate.HasValue && t.StartDate.Value >= DateTime.Now.AddDays(-7) && t.StartDate.Value <= DateTime.Now || t.Deadline.HasValue && t.Deadline.Value >= DateTime.Now.AddDays(-7) && t.Deadline.Value <= DateTime.Now : _taskFiltersApplied.IsDeadlineChecked ? t.Deadline.HasValue && t.Deadline.Value >= DateTime.Now.AddDays(-7) && t.Deadline.Value <= DateTime.Now : t.StartDate.HasValue && t.StartDate.Value >= DateTime.Now.AddDays(-7) && t.StartDate.Value <= DateTime.Now);
                    break;

                case TimeFilterType.LastMonth:
                    // Same shape as the last week, with one calendar month back through
                    // AddMonths(-1).
                    TasksList.ForEach(t => t.IsDateFilterResult = _taskFiltersApplied.IsDeadlineChecked && _taskFiltersApplied.IsStartDateChecked ? t.StartDate.HasValue && t.StartDate.Value >= DateTime.Now.AddMonths(-1) && t.StartDate.Value <= DateTime.Now || t.Deadline.HasValue && t.Deadline.Value >= DateTime.Now.AddMonths(-1) && t.Deadline.Value <= DateTime.Now : _taskFiltersApplied.IsDeadlineChecked ? t.Deadline.HasValue && t.Deadline.Value >= DateTime.Now.AddMonths(-1) && t.Deadline.Value <= DateTime.Now : t.StartDate.HasValue && t.StartDate.Value >= DateTime.Now.AddMonths(-1) && t.StartDate.Value <= DateTime.Now);
                    break;

                case TimeFilterType.NextWeek:
                    // Forward windows start at the current moment, so a date earlier today falls
                    // outside them.
                    TasksList.ForEach(t => t.IsDateFilterResult = _taskFiltersApplied.IsDeadlineChecked && _taskFiltersApplied.IsStartDateChecked ? t.StartDate.HasValue && t.StartDate.Value >= DateTime.Now && t.StartDate.Value <= DateTime.Now.AddDays(7) || t.Deadline.HasValue && t.Deadline.Value >= DateTime.Now && t.Deadline.Value <= DateTime.Now.AddDays(7) : _taskFiltersApplied.IsDeadlineChecked ? t.Deadline.HasValue && t.Deadline.Value >= DateTime.Now && t.Deadline.Value <= DateTime.Now.AddDays(7) : t.StartDate.HasValue && t.StartDate.Value >= DateTime.Now && t.StartDate.Value <= DateTime.Now.AddDays(7));
                    break;

                case TimeFilterType.NextMonth:
                    TasksList.ForEach(t => t.IsDateFilterResult = _taskFiltersApplied.IsDeadlineChecked && _taskFiltersApplied.IsStartDateChecked ? t.StartDate.HasValue && t.StartDate.Value >= DateTime.Now && t.StartDate.Value <= DateTime.Now.AddMonths(1) || t.Deadline.HasValue && t.Deadline.Value >= DateTime.Now && t.Deadline.Value <= DateTime.Now.AddMonths(1) : _taskFiltersApplied.IsDeadlineChecked ? t.Deadline.HasValue && t.Deadline.Value >= DateTime.Now && t.Deadline.Value <= DateTime.Now.AddMonths(1) : t.StartDate.HasValue && t.StartDate.Value >= DateTime.Now && t.StartDate.Value <= DateTime.Now.AddMonths(1));
                    break;

                case TimeFilterType.Custom:
                    // When both picked dates are the same day, tasks must fall on that day at any
                    // time.
                    if (_taskFiltersApplied.Deadline.Equals(_taskFiltersApplied.StartDate))
                    {
                        // Example: both picked dates are the 6th; a deadline on the 6th at 23:30
                        // has Date equal to the 6th and matches.
                        TasksList.ForEach(t => t.IsDateFilterResult = _taskFiltersApplied.IsDeadlineChecked && _taskFiltersApplied.IsStartDateChecked ? t.StartDate.HasValue && t.StartDate.Value.Date.Equals(_taskFiltersApplied.StartDate) || t.Deadline.HasValue && t.Deadline.Value.Date.Equals(_taskFiltersApplied.Deadline) : _taskFiltersApplied.IsDeadlineChecked ? t.Deadline.HasValue && t.Deadline.Value.Date.Equals(_taskFiltersApplied.Deadline) : t.StartDate.HasValue && t.StartDate.Value.Date.Equals(_taskFiltersApplied.StartDate));
                        break;
                    }
                    // Inclusive range from StartDate to Deadline; the whole end day is included,
                    // whatever the task's time of day.
                    TasksList.ForEach(t => t.IsDateFilterResult = _taskFiltersApplied.IsDeadlineChecked && _taskFiltersApplied.IsStartDateChecked ? t.StartDate.HasValue && t.StartDate.Value >= _taskFiltersApplied.StartDate && t.StartDate.Value.Date <= _taskFiltersApplied.Deadline || t.Deadline.HasValue && t.Deadline.Value >= _taskFiltersApplied.StartDate && t.Deadline.Value.Date <= _taskFiltersApplied.Deadline : _taskFiltersApplied.IsDeadlineChecked ? t.Deadline.HasValue && t.Deadline.Value >= _taskFiltersApplied.StartDate && t.Deadline.Value.Date <= _taskFiltersApplied.Deadline : t.StartDate.HasValue && t.StartDate.Value >= _taskFiltersApplied.StartDate && t.StartDate.Value.Date <= _taskFiltersApplied.Deadline);
                    break;
            }
        }

        private void SetResponsableFilterInTasks()
        {
            // A task passes when its ResponsableId is among the chosen collaborators' Ids; these
            // flags are written on Tasks, not TasksList.
            _isResponsableFilterApplied = _taskFiltersApplied.Collaborators.Any();
            if (_isResponsableFilterApplied.Equals(false))
            {
                Tasks.ForEach(t => t.IsResponsableFilterResult = false);
                return;
            }
            Tasks.ForEach(t => t.IsResponsableFilterResult = _taskFiltersApplied.Collaborators.Any(e => e.Id.Equals(t.ResponsableId)));
        }

        /// <summary>
        /// Picker handler for a folder Id. An Id matching no portfolio clears both selections, so
        /// the scope falls back to all projects and all tasks. A match sets the subfolder
        /// candidates to its projects and shows their combined tasks, which ApplyFilterBySubFolder
        /// needs in that order.
        /// </summary>
        private void SetSelectedFolderForProjectOption(string eventParameters)
        {
            // The options may not exist yet when this runs from RefreshDataAsync before the folder
            // picker was ever opened.
            if (_folderForProjects == null)
            {
                LoadFolderForProjects();
            }
            SelectedFolderOption = _folderForProjects.FirstOrDefault(e => e.Id.Equals(eventParameters));
            _selectedFolder = Portfolios.FirstOrDefault(e => e.Id.Equals(eventParameters));
            if (_selectedFolder == null)
            {
                ClearFoldersFilters();
            }
            ApplyFilterByFolder(_selectedFolder);
            ApplyFilterBySubFolder(null, _selectedFolder);
        }

        private void LoadSubFolderForTasks()
        {
            // Defaults the subfolder candidates to all Projects when no folder scope has set them.
            if (SubFolders == null)
            {
                SubFolders = Projects;
                return;
            }
            SubFolders = SubFolders;
        }

        /// <summary>
        /// Picker handler for a subfolder Id. A matching project also selects its portfolio, which
        /// must exist in Portfolios, and scopes to that project. Without a match but with a folder
        /// chosen, the folder's combined tasks are shown again. Otherwise all tasks are shown and
        /// both pickers reset.
        /// </summary>
        private void SetSelectedSubFolderForTaskOption(string eventParameters)
        {
            if (SubFolderForTasks == null)
            {
                LoadSubFolderForTasks();
                GenerateProjectsSingleOptions();
            }
            SelectedSubFolderOption = SubFolderForTasks.FirstOrDefault(e => e.Id.Equals(eventParameters));
            _selectedSubFolder = Projects.FirstOrDefault(e => e.Id.Equals(eventParameters));
            bool isProject = _selectedSubFolder != null;
            if (isProject == true)
            {
                _selectedFolder = Portfolios.FirstOrDefault(e => e.Id.Equals(_selectedSubFolder.PortfolioId));
                SelectedFolderOption = new SingleOptionDTO(_selectedFolder.Id, _selectedFolder.Name);
                ApplyFilterByFolder(_selectedFolder);
                ApplyFilterBySubFolder(_selectedSubFolder, _selectedFolder);
                return;
            }
            if (SelectedFolderOption.Equals(DefautlOption) == false && isProject == false)
            {
                PortfolioDTO selectedFolder = Portfolios.FirstOrDefault(e => e.Id.Equals(SelectedFolderOption.Id));
                ApplyFilterByFolder(selectedFolder);
                ApplyFilterBySubFolder(null, selectedFolder);
                return;
            }
            ApplyFilterBySubFolder(_selectedSubFolder, null);
        }

        /// <summary>
        /// Opens a task: the responsible user gets the editable form, anyone else the detail page.
        /// Opening clears the task's notification indicator, and the same folder lists as the add
        /// popup are passed.
        /// </summary>
        private async Task SelectedTaskAsync(TaskDTO task)
        {
            if (IsBusy)
            {
                return;
            }
            task.IsNotificationIndicatorVisible = false;
            IsBusy = true;
            SelectedTask = task;
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { nameof(SelectedTask), task }
            };
            task.IsNotificationIndicatorVisible = false;
            List<FolderForTaskDTO> folderForTasks = GetFoldersForTasks();
            navigationParameters.Add("FoldersForProjects", Portfolios);
            navigationParameters.Add("FoldersForTasks", folderForTasks);
            navigationParameters.Add("IsPersonalTasksVisible", IsPersonalView);
            if (task.ResponsableId == UserConfigurations.Id)
            {
                await NavigationService.NavigateAsync("TaskFormPage", navigationParameters).ConfigureAwait(true);
            }
            else
            {
                await NavigationService.NavigateAsync("TaskDetailPage", navigationParameters).ConfigureAwait(true);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Keeps IsColorFilterResult in step with the chips after one toggle. With no chip
        /// selected, every flag is cleared. The first selection (one chip, filter previously off)
        /// sets each flag from a colour match, and any later toggle flips only that colour's flags.
        /// Example: select red (red true), then orange (orange flipped true), then unselect red.
        /// One chip remains but the filter was already on, so red flips back to false.
        /// </summary>
        private void SetColorFilterInTasks(TaskColorFilterDTO taskColorFilter)
        {
            int filterColorChecked = _taskColorFilters.Count(e => e.BorderWidth.Equals(5));
            if (filterColorChecked.Equals(0))
            {
                TasksList.ForEach(t => t.IsColorFilterResult = false);
                return;
            }
            if (filterColorChecked.Equals(1) && !_isColorFilterApplied)
            {
                TasksList.ForEach(t => t.IsColorFilterResult = t.TaskColor.Equals(taskColorFilter.TaskColor));
                return;
            }
            TasksList.ForEach(t =>
            {
                if (t.TaskColor.Equals(taskColorFilter.TaskColor))
                {
                    t.IsColorFilterResult = t.IsColorFilterResult.Equals(false);
                }
            });
        }

        /// <summary>
        /// When any filter is active, the flags are combined into IsVisible through
        /// IsResultOfFilter and FilteredTasksList is rebuilt from the visible tasks. Otherwise
        /// every task is visible and FilteredTasksList is TasksList itself. The empty-state
        /// animation differs between the two: no results when filtering, empty subfolder otherwise.
        /// </summary>
        private void ShowOrHideTasks()
        {
            if (_isColorFilterApplied || _isDateFilterApplied || _isResponsableFilterApplied || _isSearchFilterApplied)
            {
                TasksList.ForEach(t => t.IsVisible = t.IsResultOfFilter(_isColorFilterApplied, _isDateFilterApplied, _isResponsableFilterApplied, _isSearchFilterApplied));
                FilteredTasksList = TasksList.OrderBy(e => e.TaskColor).ThenBy(e => e.Deadline).ThenBy(e => e.Title).Where(e => e.IsVisible.Equals(true)).ToList();
                // Sorts again and, above all, resets paging and rebuilds the first page from the
                // new list.
                OrderTasksByColor();
                if (FilteredTasksList.Count.Equals(0))
                {
                    IsTasksLottieVisible = true;
                    IsTasksListVisible = IsTasksLottieVisible.Equals(false);
                    LootieName = "noSearchResults.json";
                    LootieDescription = "Sin resultados";
                    return;
                }
                IsTasksLottieVisible = false;
                IsTasksListVisible = IsTasksLottieVisible.Equals(false);
                return;
            }
            TasksList.ForEach(t => t.IsVisible = true);
            FilteredTasksList = TasksList;
            if (FilteredTasksList.Count.Equals(0))
            {
                IsTasksLottieVisible = true;
                IsTasksListVisible = IsTasksLottieVisible.Equals(false);
                LootieName = "emptyLottie.json";
                LootieDescription = "Subcarpeta vacía";
            }
            else
            {
                IsTasksLottieVisible = false;
                IsTasksListVisible = IsTasksLottieVisible.Equals(false);
            }
            OrderTasksByColor();
        }

        private void UpdateTaskFinishDate(TaskDTO task)
        {
            // A finish date changed elsewhere is handled like a finish here: the task leaves every
            // list.
            DeleteTaskFromPage(task);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Runs each time the page is shown. Removing the picker subscriptions first pairs with the
        /// Subscribe in the Open...PickerAsync methods. Parameters can set the personal and pending
        /// views together with their switch indices (0 personal, 0 pending), the scope, a
        /// notification resource and a colour filter that the next refresh applies.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            EventAggregator.GetEvent<FolderForProjectSelectionEvent>().Unsubscribe(SetSelectedFolderForProjectOption);
            EventAggregator.GetEvent<FolderForTaskSelectionEvent>().Unsubscribe(SetSelectedSubFolderForTaskOption);
            if (parameters.TryGetValue("IsPersonalView", out bool isPersonal))
            {
                IsPersonalView = isPersonal;
                SelectedPersonalIndex = IsPersonalView ? 0 : 1;
            }
            if (parameters.TryGetValue("IsPendingView", out bool isPending))
            {
                IsPendingView = isPending;
                SelectedTaskStatusIndex = IsPendingView ? 0 : 1;
            }
            // IsReload is set when tasks are added or removed. A reload happens only when the page
            // is not being returned to from a popup, and IsComeFromPopup is reset for the next
            // visit.
            bool isReload = Preferences.Get("IsReload", false);
            bool isComeFromPopup = Preferences.Get("IsComeFromPopup", false);
            if (isReload == true && isComeFromPopup == false)
            {
                // Not awaited: the refresh runs until its first pending await, and the rest of
                // this method continues from there.
                RefreshDataAsync().ConfigureAwait(true);
            }
            Preferences.Set("IsComeFromPopup", false);
            if (parameters.TryGetValue("IsLoadData", out bool isLoadData))
            {
                IsRefreshingData = isLoadData;
            }
            if (parameters.TryGetValue("SelectedFolder", out PortfolioDTO portfolio))
            {
                _selectedFolder = portfolio;
            }
            // A null project is ignored, so an existing subfolder choice is kept.
            if (parameters.TryGetValue("SelectedSubFolder", out ProjectDTO project) && project != null)
            {
                _selectedSubFolder = project;
                SelectedSubFolderOption = new SingleOptionDTO(_selectedSubFolder.Id, _selectedSubFolder.Name);
            }
            if (parameters.TryGetValue("ResourceId", out string resourceId))
            {
                ResourceId = resourceId;
            }
            if (parameters.TryGetValue("ColorFilter", out TaskColorFilterDTO colorFilter))
            {
                SelectedColorFilter = colorFilter;
            }
        }
        #endregion Methods
    }
}
