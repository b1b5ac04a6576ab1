/*
 * Backs a screen that shows today's tasks in two lists, StartedTasksToDisplay and
 * FinishedTasksToDisplay, with personal/team and pending/finished switches, a title search, a
 * three-step title sort and actions to finish or open a task. RefreshDataAsync loads Tasks through
 * LoadDataAsync, SortTasksToDisplay splits them into the two lists by today's deadline or start
 * date, and SortTasks then rebuilds both lists in title order. Each change to SearchText rebuilds
 * the same two lists from Tasks with the same date rule. Every asynchronous action checks and sets
 * IsBusy so it cannot overlap another. Finishing a task writes the "IsReload" preference, which
 * makes the next OnNavigatedTo start a refresh.
 */
using Application.MobileApp.Configurations;
using Application.MobileApp.DTOs;
using Application.Platform.Colors;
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
using TaskStatus = Domain.Enums.TaskStatus;

namespace MobileApp.TaskViewModels
{
    internal partial class TasksForTodayViewModel : BaseViewModel, INavigatedAware
    {
        /// <summary>
        /// Set once in the static constructor; ChangePersonalView copies one of these two into
        /// PersonalAccentColor depending on whether the personal or the team segment is selected.
        /// </summary>
        private static Color PersonalColorAccent;
        private static Color TeamColorAccent;
        /// <summary>
        /// The two display lists are replaced with new instances rather than edited in place during
        /// search, sort, expand and refresh. The setters raise PropertyChanged only when the
        /// reference changes, so a new instance is needed for bindings to see a reordered list.
        /// </summary>
        private ObservableCollection<TaskDTO> _finishedTasksToDisplay;
        private List<TaskDTO> _originalTasks;
        private Color _personalAccentColor;
        private Color _sortIconColor;
        private ObservableCollection<TaskDTO> _startedTasksToDisplay;
        private ObservableRangeCollection<TaskDTO> _startedTasksToDisplay1;
        private ObservableRangeCollection<TaskDTO> _tasksToDisplay;

        /// <summary>
        /// Holds the task last passed to SelectedTaskAsync; it is written before navigation and is
        /// not read elsewhere in this class.
        /// </summary>
        public TaskDTO SelectedTask { get; set; }
        public DelegateCommand<TaskDTO> FinishTaskAsyncCommand { get; private set; }
        public DelegateCommand<TaskDTO> SelectedTaskAsyncCommand { get; private set; }

        #region --Declarations--

        private int _finishedTasksCount;
        private bool _isFinishedTasksVisible;
        private bool _isStartedTasksVisible;
        private bool _isPendingView;
        private bool _isPersonalView;
        private bool _isRefreshingData;
        private bool _isSortButtonVisible;
        private bool _isTasksForTodayLottieVisible;
        private bool _isTasksToDisplayVisible;
        private ObservableCollection<SfSegmentItem> _pendingFinishedCollection;
        private ObservableCollection<SfSegmentItem> _personalTeamCollection;
        private string _searchText;
        private int _selectedPersonalIndex;
        private int _selectedTaskStatusIndex;
        private int _startedTasksCount;
        private string _todayTasksDescription;
        private string _sortIcon;
        private string _sortType;

        #endregion

        #region --Properties--

        public string FinishedArrowIcon { get; private set; }
        public int FinishedTasksCount
        {
            get { return _finishedTasksCount; }
            set
            {
                if (_finishedTasksCount != value)
                {
                    _finishedTasksCount = value;
                    RaisePropertyChanged(nameof(FinishedTasksCount));
                }
            }
        }
        public ObservableCollection<TaskDTO> FinishedTasksToDisplay
        {
            get { return _finishedTasksToDisplay; }
            set
            {
                if (_finishedTasksToDisplay != value)
                {
                    _finishedTasksToDisplay = value; RaisePropertyChanged(nameof(FinishedTasksToDisplay));
                }
            }
        }
        /// <summary>
        /// The arrow icon is reassigned and announced on every set, even when the visibility itself
        /// does not change, so the icon always matches the latest value written.
        /// </summary>
        public bool IsStartedTasksVisible
        {
            get { return _isStartedTasksVisible; }
            set
            {
                if (_isStartedTasksVisible != value)
                {
                    _isStartedTasksVisible = value;
                    RaisePropertyChanged(nameof(IsStartedTasksVisible));
                }

                StartedArrowIcon = value ? "\ue810" : "\ue80d";
                RaisePropertyChanged(nameof(StartedArrowIcon));
            }
        }
        public bool IsFinishedTasksVisible
        {
            get { return _isFinishedTasksVisible; }
            set
            {
                if (_isFinishedTasksVisible != value)
                {
                    _isFinishedTasksVisible = value;
                    RaisePropertyChanged(nameof(IsFinishedTasksVisible));
                }

                // Same pattern as StartedArrowIcon: expanded and collapsed sections get different
                // glyphs, and the glyph is refreshed on every assignment.
                FinishedArrowIcon = value ? "\ue810" : "\ue80d";
                RaisePropertyChanged(nameof(FinishedArrowIcon));
            }
        }
        /// <summary>
        /// True while pending tasks are shown and false for finished ones; RefreshDataAsync maps it
        /// to TaskStatus.NotFinished or TaskStatus.Finished when loading.
        /// </summary>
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
        /// <summary>
        /// True for personal tasks and false for team tasks; it is passed to LoadDataAsync and
        /// forwarded as a navigation parameter to the task list, form and detail pages.
        /// </summary>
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
        public bool IsSortButtonVisible
        {
            get { return _isSortButtonVisible; }
            set
            {
                if (_isSortButtonVisible != value)
                {
                    _isSortButtonVisible = value;
                    RaisePropertyChanged(nameof(IsSortButtonVisible));
                }
            }
        }
        public bool IsTasksForTodayLottieVisible
        {
            get { return _isTasksForTodayLottieVisible; }
            set
            {
                if (_isTasksForTodayLottieVisible != value)
                {
                    _isTasksForTodayLottieVisible = value;
                    RaisePropertyChanged(nameof(IsTasksForTodayLottieVisible));
                }
            }
        }
        public bool IsTasksToDisplayVisible
        {
            get { return _isTasksToDisplayVisible; }
            set
            {
                if (_isTasksToDisplayVisible != value)
                {
                    _isTasksToDisplayVisible = value;
                    RaisePropertyChanged(nameof(IsTasksToDisplayVisible));
                }
            }
        }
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
        /// <summary>
        /// Rebuilds both display lists only when the text actually changes, so assigning the same
        /// string twice does not rerun the filter.
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    RaisePropertyChanged(nameof(SearchText));

                    ApplyTaskSearchFilter();
                }
            }
        }
        /// <summary>
        /// Segment index for the personal/team switch: 0 selects personal and 1 selects team, as
        /// read by ChangePendingView, ChangePersonalView, SetTodayTasksDescription and
        /// OnNavigatedTo.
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
        /// <summary>
        /// Segment index for the status switch: 0 selects pending and 1 selects finished;
        /// ChangePendingView and ChangePersonalView turn it into IsPendingView.
        /// </summary>
        public int SelectedTaskStatusIndex
        {
            get { return _selectedTaskStatusIndex; }
            set
            {
                if (_selectedTaskStatusIndex != value)
                {
                    _selectedTaskStatusIndex = value;
                    RaisePropertyChanged(nameof(SelectedTaskStatusIndex));
                }
            }
        }
        public string StartedArrowIcon { get; private set; }
        public ObservableCollection<TaskDTO> StartedTasksToDisplay
        {
            get { return _startedTasksToDisplay; }
            set
            {
                if (_startedTasksToDisplay != value)
                {
                    _startedTasksToDisplay = value;
                    RaisePropertyChanged(nameof(StartedTasksToDisplay));
                }
            }
        }
        public ObservableRangeCollection<TaskDTO> StartedTasksToDisplay1
        {
            get { return _startedTasksToDisplay1; }
            set
            {
                if (_startedTasksToDisplay1 != value)
                {
                    _startedTasksToDisplay1 = value; RaisePropertyChanged(nameof(StartedTasksToDisplay1));
                }
            }
        }
        public int StartedTasksCount
        {
            get { return _startedTasksCount; }
            set
            {
                if (_startedTasksCount != value)
                {
                    _startedTasksCount = value;
                    RaisePropertyChanged(nameof(StartedTasksCount));
                }
            }
        }
        public ObservableRangeCollection<TaskDTO> TasksToDisplay
        {
            get { return _tasksToDisplay; }
            set
            {
                if (_tasksToDisplay != value)
                {
                    _tasksToDisplay = value; RaisePropertyChanged(nameof(TasksToDisplay));
                }
            }
        }
        public string TodayTasksDescription
        {
            get { return _todayTasksDescription; }
            set
            {
                if (_todayTasksDescription != value)
                {
                    _todayTasksDescription = value;
                    RaisePropertyChanged(nameof(TodayTasksDescription));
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
        /// Holds the next case SortTasks will apply. It starts at "0", and each SortTasks call
        /// advances it from "0" to "1" to "2" and back to "0".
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

        #endregion

        #region --Commands--

        public DelegateCommand ChangePendingCommand { get; private set; }
        public DelegateCommand ChangePersonalViewCommand { get; private set; }
        public DelegateCommand ExpandFinishedTasksCommand { get; private set; }
        public DelegateCommand ExpandStartedTasksCommand { get; private set; }
        public Command LoadMoreTasksCommand { get; set; }
        public DelegateCommand OpenTasksPageAsyncCommand { get; private set; }
        public DelegateCommand RefreshDataAsyncCommand { get; private set; }
        public DelegateCommand<string> SortTasksCommand { get; private set; }

        #endregion
        #region --Constructors--

        /// <summary>
        /// Runs once per type before any instance is built, so both accent colors exist before
        /// InitializeProperties reads PersonalColorAccent.
        /// </summary>
        static TasksForTodayViewModel()
        {
            PersonalColorAccent = Color.FromRgb(21, 162, 193);
            TeamColorAccent = Color.FromRgb(2, 150, 102);
        }

        public TasksForTodayViewModel(IEventAggregator eventAggregator, INavigationService navigationService)
            : base(eventAggregator, navigationService)
        {
            // Commands are created before properties are set. Some setters, such as
            // IsStartedTasksVisible, assign extra properties, but none of them runs a command.
            InitializeCommands();
            InitializeProperties();
        }

        #endregion
        #region --Search Methods--

        /// <summary>
        /// Applies the task search filter
        /// </summary>
        private void ApplyTaskSearchFilter()
        {
            // Clearing both lists first raises PropertyChanged with null, so bound views drop
            // their old items before the new instances are assigned.
            StartedTasksToDisplay = null;
            FinishedTasksToDisplay = null;
            // An empty or whitespace-only search shows every task in Tasks, split by the same date
            // rule as SortTasksToDisplay, and then collapses both sections.
            if (string.IsNullOrWhiteSpace(_searchText))
            {
                StartedTasksToDisplay = new ObservableCollection<TaskDTO>();
                FinishedTasksToDisplay = new ObservableCollection<TaskDTO>();
                foreach (TaskDTO task in Tasks)
                {
                    // The dates are compared as formatted strings, which ignores the time of day.
                    // A deadline at 08:00 and one at 23:00 today both match the current date, so
                    // the deadline check wins over the start-date check.
                    if (task.Deadline?.ToString("MM/dd/yyyy") == DateTime.Now.ToString("MM/dd/yyyy"))
                    {
                        FinishedTasksToDisplay.Add(task);
                    }
                    else if (task.StartDate?.ToString("MM/dd/yyyy") == DateTime.Now.ToString("MM/dd/yyyy"))
                    {
                        // A task that starts today but has no deadline is not placed in either
                        // list, and neither is a task whose start and deadline are both on other
                        // days.
                        if (task.Deadline.HasValue)
                        {
                            StartedTasksToDisplay.Add(task);
                        }
                    }
                }

                StartedTasksCount = StartedTasksToDisplay.Count;
                FinishedTasksCount = FinishedTasksToDisplay.Count;

                IsFinishedTasksVisible = false;
                IsStartedTasksVisible = false;
            }
            else
            {
                // Title matching is a case-insensitive substring test. For example, "rep" matches
                // "Weekly Report" and "REPAIR".
                TaskDTO[] tasks = Tasks.Where(e => e.Title.Contains(_searchText, StringComparison.InvariantCultureIgnoreCase)).ToArray();
                // When nothing matches, both lists become empty new collections. The counts and
                // the section visibility keep their previous values because this branch does not
                // update them.
                if (tasks.Any())
                {
                    StartedTasksToDisplay = new ObservableCollection<TaskDTO>();
                    FinishedTasksToDisplay = new ObservableCollection<TaskDTO>();
                    foreach (TaskDTO task in tasks)
                    {
                        if (task.Deadline?.ToString("MM/dd/yyyy") == DateTime.Now.ToString("MM/dd/yyyy"))
                        {
                            FinishedTasksToDisplay.Add(task);
                        }
                        else if (task.StartDate?.ToString("MM/dd/yyyy") == DateTime.Now.ToString("MM/dd/yyyy"))
                        {
                            if (task.Deadline.HasValue)
                            {
                                StartedTasksToDisplay.Add(task);
                            }
                        }
                    }

                    StartedTasksCount = StartedTasksToDisplay.Count;
                    FinishedTasksCount = FinishedTasksToDisplay.Count;
                    // Sections that contain matches are expanded so results are visible at once.
                    // An empty section keeps whatever expanded state it already had.
                    if (FinishedTasksCount > 0)
                    {
                        IsFinishedTasksVisible = true;
                    }
                    if (StartedTasksCount > 0)
                    {
                        IsStartedTasksVisible = true;
                    }
                }
                else
                {
                    StartedTasksToDisplay = new ObservableCollection<TaskDTO>();
                    FinishedTasksToDisplay = new ObservableCollection<TaskDTO>();
                }
            }
        }

        #endregion
        #region --Private Methods--

        /// <summary>
        /// Changes the pending view
        /// </summary>
        private void ChangePendingView()
        {
            // Selecting the team segment (index 1) turns the personal view off. Any other index
            // counts as personal.
            IsPersonalView = SelectedPersonalIndex != 1;
            // Only the visibility flags change here. IsRefreshingData is raised so the view's
            // refresh state turns on, and RefreshDataAsync clears it once loading ends.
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
        /// Sets the today tasks description
        /// </summary>
        private void SetTodayTasksDescription()
        {
            // Picks the empty-state message from the pair of segment indices. Each of the four 0/1
            // combinations has its own text. If either index is outside 0 and 1, the previous
            // message stays.
            if (SelectedPersonalIndex == 0 && SelectedTaskStatusIndex == 0)
            {
                TodayTasksDescription = "No tienes tareas registradas para hoy";
            }
            if (SelectedPersonalIndex == 0 && SelectedTaskStatusIndex == 1)
            {
                TodayTasksDescription = "No tienes tareas finalizadas para hoy";
            }
            if (SelectedPersonalIndex == 1 && SelectedTaskStatusIndex == 0)
            {
                TodayTasksDescription = "No tienes tareas en equipo registradas para hoy";
            }
            if (SelectedPersonalIndex == 1 && SelectedTaskStatusIndex == 1)
            {
                TodayTasksDescription = "No tienes tareas en equipo finalizadas para hoy";
            }
        }

        /// <summary>
        /// Changes the personal view
        /// </summary>
        private void ChangePersonalView()
        {
            // Mirrors ChangePendingView: the status flag is recalculated from its index, then the
            // personal flag, the accent color and the refresh flag follow the personal/team index.
            IsPendingView = SelectedTaskStatusIndex == 0;
            if (SelectedPersonalIndex == 1)
            {
                PersonalAccentColor = TeamColorAccent;
                IsPersonalView = false;
                IsRefreshingData = true;
            }
            else
            {
                // On the personal branch the message is set here directly. RefreshDataAsync later
                // calls SetTodayTasksDescription, which replaces it with the text for the current
                // indices.
                TodayTasksDescription = "No tienes tareas en equipo registradas para hoy";
                PersonalAccentColor = PersonalColorAccent;
                IsPersonalView = true;
                IsRefreshingData = true;
            }
        }

        /// <summary>
        /// Deletes the task from the page
        /// </summary>
        /// <param name="task">The task.</param>
        private void DeleteTaskFromPage(TaskDTO task)
        {
            // Removes the task from whichever list the date rule in SortTasksToDisplay would have
            // put it in. If it matches neither rule, both lists stay as they were. Counts are not
            // updated here.
            if (task.Deadline?.ToString("MM/dd/yyyy") == DateTime.Now.ToString("MM/dd/yyyy"))
            {
                FinishedTasksToDisplay.Remove(task);
            }
            else if (task.StartDate?.ToString("MM/dd/yyyy") == DateTime.Now.ToString("MM/dd/yyyy"))
            {
                if (task.Deadline.HasValue)
                {
                    StartedTasksToDisplay.Remove(task);
                }
            }
            // Once both lists are empty, the empty-state animation replaces the list view and the
            // matching message is chosen.
            if (FinishedTasksToDisplay.Count == 0 && StartedTasksToDisplay.Count == 0)
            {
                IsTasksForTodayLottieVisible = true;
                IsTasksToDisplayVisible = false;
                SetTodayTasksDescription();
            }
        }

        /// <summary>
        /// Expands the finished tasks
        /// </summary>
        private void ExpandFinishedTasks()
        {
            // With a count of zero the toggle does nothing, so an empty section can never be
            // expanded.
            if (FinishedTasksCount > 0)
            {
                IsFinishedTasksVisible = !IsFinishedTasksVisible;

                if (IsFinishedTasksVisible)
                {
                    // Copying the list into a new collection on expand gives the setter a new
                    // reference. That raises PropertyChanged, so the bound view redraws the items
                    // it is about to show.
                    FinishedTasksToDisplay = new ObservableCollection<TaskDTO>(FinishedTasksToDisplay.ToList());
                }
            }
        }

        /// <summary>
        /// Expands the started tasks
        /// </summary>
        private void ExpandStartedTasks()
        {
            if (StartedTasksCount > 0)
            {
                IsStartedTasksVisible = !IsStartedTasksVisible;

                if (IsStartedTasksVisible)
                {
                    // Same reason as in ExpandFinishedTasks: a new instance forces the binding to
                    // refresh when the section opens.
                    StartedTasksToDisplay = new ObservableCollection<TaskDTO>(StartedTasksToDisplay.ToList());
                }
            }
        }

        /// <summary>
        /// Finishes the task
        /// </summary>
        /// <param name="task">The task.</param>
        private async Task FinishTaskAsync(TaskDTO task)
        {
            // Only the task's responsible user can finish it; for anyone else the command returns
            // silently without a message.
            if (task.ResponsableId != UserConfigurations.Id)
            {
                return;
            }
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            // The token comes from GetToken and is sent with the finish-date update request for
            // this task id. Only the response code is inspected; the second value of the tuple is
            // discarded.
            string token = await GetToken().ConfigureAwait(true);
            var request = new UpdateFinishDateInTaskRequest(task.Id);
            (APIResponseCodeType responseType, _) = await UnitOfWork.TaskRepository.UpdateFinishDateAsync(request, token).ConfigureAwait(true);

            // Any response other than CorrectResponse releases IsBusy, shows an error toast and
            // leaves the task on the page.
            if (!responseType.Equals(APIResponseCodeType.CorrectResponse))
            {
                IsBusy = false;
                ToastMessage = "Por el momento no es posible actualizar esta tarea";
                ShowDangerToast();
                return;
            }

            // The task is removed locally instead of reloading, so the page updates without
            // another request.
            DeleteTaskFromPage(task);
            // These two preferences are read when pages are navigated to. "IsReload" set to true
            // makes OnNavigatedTo in this class start RefreshDataAsync on the next visit.
            Preferences.Set("IsComeFromPopup", false);
            Preferences.Set("IsReload", true);

            IsBusy = false;
            // The analytics event carries a single entry whose key is the user id and whose value
            // is the user's full name.
            Analytics.TrackEvent("finishTask", new Dictionary<string, string>
            {
                {
                    UserConfigurations.Id, UserConfigurations.FullName
                }
            });
            ToastMessage = "Tarea finalizada correctamente";
            ShowSuccessToast();
        }

        /// <summary>
        /// Gets the folders for tasks
        /// </summary>
        private List<FolderForTaskDTO> GetFoldersForTasks()
        {
            // Builds one FolderForTaskDTO for each project in every portfolio, skipping projects
            // whose accept-or-reject choice is still visible. The result is passed to the task
            // pages by SelectedTaskAsync.
            var folders = new List<FolderForTaskDTO>();
            foreach (PortfolioDTO portfolio in Portfolios)
            {
                foreach (ProjectDTO folder in portfolio.Projects)
                {
                    if (!folder.IsAcceptOrRejectVisible)
                    {
                        var collaborators = new List<CollaboratorDTO>();
                        // If the current user created the project, the list holds its
                        // collaborators plus the user as creator. Otherwise, if the user's role in
                        // the project equals DefaultRole, it holds the collaborators plus the
                        // project's creator. In any other case the folder is added with no
                        // collaborators. First throws if the user is not the creator and is not
                        // among the collaborators.
                        if (folder.CreatorId.Equals(UserConfigurations.Id))
                        {
                            foreach (ProjectCollaboratorDTO collaborator in folder.ProjectCollaborators)
                            {
                                var projectCollaborator = new CollaboratorDTO(collaborator.FullName, collaborator.UserId);
                                collaborators.Add(projectCollaborator);
                            }

                            var projectCreator = new CollaboratorDTO(UserConfigurations.FullName, UserConfigurations.Id);
                            collaborators.Add(projectCreator);
                        }
                        else if (folder.ProjectCollaborators.First(e => e.UserId.Equals(UserConfigurations.Id)).Role.Id.Equals(DefaultRole))
                        {
                            foreach (ProjectCollaboratorDTO collaborator in folder.ProjectCollaborators)
                            {
                                var projectCollaborator = new CollaboratorDTO(collaborator.FullName, collaborator.UserId);
                                collaborators.Add(projectCollaborator);
                            }

                            var projectCreator = new CollaboratorDTO(folder.Creator.FullName, folder.Creator.Id);
                            collaborators.Add(projectCreator);
                        }

                        // Collaborators are sorted by full name so the list reads alphabetically.
                        // Duplicate entries are not removed.
                        CollaboratorDTO[] collaboratorsToAdd = collaborators.OrderBy(e => e.FullName).ToArray();

                        var folderToAdd = new FolderForTaskDTO(folder.Id, collaboratorsToAdd, folder.Name, folder.PortfolioId, folder.PortfolioName);
                        folders.Add(folderToAdd);
                    }
                }
            }

            return folders;
        }

        /// <summary>
        /// Initializes the commands
        /// </summary>
        private void InitializeCommands()
        {
            // Each command wraps one private method. The asynchronous ones await with
            // ConfigureAwait(true) so the code after the await returns to the captured context,
            // which the property setters rely on for bindings.
            ChangePendingCommand = new DelegateCommand(ChangePendingView);
            ChangePersonalViewCommand = new DelegateCommand(ChangePersonalView);
            ExpandStartedTasksCommand = new DelegateCommand(ExpandStartedTasks);
            ExpandFinishedTasksCommand = new DelegateCommand(ExpandFinishedTasks);
            FinishTaskAsyncCommand = new DelegateCommand<TaskDTO>(async (TaskDTO task) => await FinishTaskAsync(task).ConfigureAwait(true));
            OpenTasksPageAsyncCommand = new DelegateCommand(async () => await OpenTasksPageAsync().ConfigureAwait(true));
            RefreshDataAsyncCommand = new DelegateCommand(async () => await RefreshDataAsync().ConfigureAwait(true));
            SelectedTaskAsyncCommand = new DelegateCommand<TaskDTO>(async (TaskDTO task) => await SelectedTaskAsync(task).ConfigureAwait(true));
            SortTasksCommand = new DelegateCommand<string>(SortTasks);
        }

        /// <summary>
        /// Initializes the properties
        /// </summary>
        private void InitializeProperties()
        {
            // The default state is the personal, pending view with both sections collapsed,
            // matching index 0 on both segment controls.
            IsPendingView = true;
            IsFinishedTasksVisible = false;
            IsStartedTasksVisible = false;
            PersonalAccentColor = PersonalColorAccent;
            SelectedPersonalIndex = 0;
            SelectedTaskStatusIndex = 0;
            // As on Home: a failed first load leaves an empty list rather than none.
            Tasks = new List<TaskDTO>();
            // Sort icon, icon color and SortType "0" are the same values SortTasks leaves after
            // its "2" case, so the first sort tap orders titles ascending.
            SortIcon = "\ue809";
            SortIconColor = TextColors.PrimaryTextColor;
            SortType = "0";

            // Each segment collection has two items in an order that matches the indices:
            // personal/team for SelectedPersonalIndex and pending/finished for
            // SelectedTaskStatusIndex.
            PersonalTeamCollection = new ObservableCollection<SfSegmentItem>
            {
                new SfSegmentItem { IconFont = "\ue828"},
                new SfSegmentItem { IconFont = "\ue81e"}
            };
            PendingFinishedCollection = new ObservableCollection<SfSegmentItem>
            {
                new SfSegmentItem { IconFont = "\ue839"},
                new SfSegmentItem { IconFont = "\ue838"}
            };
        }

        /// <summary>
        /// Opens the tasks page
        /// </summary>
        private async Task OpenTasksPageAsync()
        {
            // A second tap while another action is running is ignored instead of being queued.
            if (IsBusy)
            {
                return;
            }

            // The list page receives the current personal/team choice and a flag asking it to load
            // data.
            var parameters = new NavigationParameters
            {
                {
                    "IsPersonalView", IsPersonalView
                },
                {
                    "IsLoadData", true
                }
            };
            IsBusy = true;
            // With ConfigureAwait(false), IsBusy is reset after navigation completes, but possibly
            // not on the captured context.
            await NavigationService.NavigateAsync("TasksListPage", parameters).ConfigureAwait(false);
            IsBusy = false;
        }

        /// <summary>
        /// Refreshes the data
        /// </summary>
        private async Task RefreshDataAsync()
        {
            // Leaves IsRefreshingData set if it returns early while busy; only the full path below
            // clears it.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            // The pending/finished choice becomes the status filter and IsPersonalView selects
            // personal or team tasks. LoadDataAsync is expected to fill Tasks, which the next
            // lines read.
            await LoadDataAsync(IsPendingView ? TaskStatus.NotFinished : TaskStatus.Finished, IsPersonalView).ConfigureAwait(true);
            _originalTasks = Tasks;
            // Both sections are expanded after a refresh, unlike an empty search, which collapses
            // them.
            IsStartedTasksVisible = true;
            IsFinishedTasksVisible = true;
            // SortTasksToDisplay splits Tasks into the two lists and sets both counts.
            // SortTasks("2") then orders them by title ascending and resets the sort state to "0",
            // so each refresh discards any sort the user chose.
            SortTasksToDisplay();
            SortTasks("2");
            // Both branches set the description. The animation is shown and the lists hidden only
            // when neither list has an item.
            if (FinishedTasksToDisplay.Count == 0 && StartedTasksToDisplay.Count == 0)
            {
                IsTasksForTodayLottieVisible = true;
                IsTasksToDisplayVisible = false;
                SetTodayTasksDescription();
            }
            else
            {
                IsTasksForTodayLottieVisible = false;
                IsTasksToDisplayVisible = true;
                SetTodayTasksDescription();
            }

            IsRefreshingData = false;
            IsBusy = false;
        }

        /// <summary>
        /// Selecteds the task
        /// </summary>
        /// <param name="task">The task.</param>
        private async Task SelectedTaskAsync(TaskDTO task)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            // The notification indicator is cleared on the task object itself, so any list that
            // holds the same instance shows it as seen.
            SelectedTask = task;
            var parameters = new NavigationParameters
            {
                {
                    "SelectedTask", task
                }
            };
            task.IsNotificationIndicatorVisible = false;

            // The folder list is built before navigation so the target page gets the project
            // collaborators along with the raw portfolios.
            List<FolderForTaskDTO> foldersForTasks = GetFoldersForTasks();

            parameters.Add("FoldersForProjects", Portfolios);
            parameters.Add("FoldersForTasks", foldersForTasks);
            parameters.Add("IsPersonalTasksVisible", IsPersonalView);
            // The responsible user opens the editable form; anyone else gets the detail page with
            // the same parameters.
            if (task.ResponsableId == UserConfigurations.Id)
            {
                await NavigationService.NavigateAsync("TaskFormPage", parameters).ConfigureAwait(true);
            }
            else
            {
                await NavigationService.NavigateAsync("TaskDetailPage", parameters).ConfigureAwait(true);
            }

            IsBusy = false;
        }

        /// <summary>
        /// Sorts the tasks
        /// </summary>
        /// <param name="sortType">Type of the sort.</param>
        private void SortTasks(string sortType)
        {
            // Each case rebuilds both lists in the new order and advances SortType. Example with
            // titles "Beta" and "Alpha": case "0" gives Alpha, Beta and sets "1"; case "1" gives
            // Beta, Alpha and sets "2"; case "2" gives Alpha, Beta and sets "0".
            switch (sortType)
            {
                // The icon glyph is not changed here; only its color switches to the primary
                // color.
                case "0":
                    IOrderedEnumerable<TaskDTO> startedTasksDisplayAsc = StartedTasksToDisplay.OrderBy(e => e.Title);
                    IOrderedEnumerable<TaskDTO> finishedTasksDisplayAsc = FinishedTasksToDisplay.OrderBy(e => e.Title);
                    StartedTasksToDisplay = new ObservableCollection<TaskDTO>(startedTasksDisplayAsc.ToList());
                    FinishedTasksToDisplay = new ObservableCollection<TaskDTO>(finishedTasksDisplayAsc.ToList());
                    SortIconColor = MainColors.PrimaryColor;
                    SortType = "1";
                    break;
                // Descending order switches the icon glyph and keeps the primary color.
                case "1":
                    IOrderedEnumerable<TaskDTO> startedTasksDisplayDesc = StartedTasksToDisplay.OrderByDescending(e => e.Title);
                    IOrderedEnumerable<TaskDTO> finishedTasksDisplayDesc = FinishedTasksToDisplay.OrderByDescending(e => e.Title);
                    StartedTasksToDisplay = new ObservableCollection<TaskDTO>(startedTasksDisplayDesc.ToList());
                    FinishedTasksToDisplay = new ObservableCollection<TaskDTO>(finishedTasksDisplayDesc.ToList());
                    SortType = "2";
                    SortIcon = "\ue80a";
                    SortIconColor = MainColors.PrimaryColor;
                    break;
                // Orders titles ascending and restores the default glyph and text color that
                // InitializeProperties set, so the cycle starts again.
                case "2":
                    IOrderedEnumerable<TaskDTO> startedTasksDisplayDeadline = StartedTasksToDisplay.OrderBy(e => e.Title);
                    IOrderedEnumerable<TaskDTO> finishedTasksDisplayDeadline = FinishedTasksToDisplay.OrderBy(e => e.Title);
                    StartedTasksToDisplay = new ObservableCollection<TaskDTO>(startedTasksDisplayDeadline.ToList());
                    FinishedTasksToDisplay = new ObservableCollection<TaskDTO>(finishedTasksDisplayDeadline.ToList());
                    SortType = "0";
                    SortIcon = "\ue809";
                    SortIconColor = TextColors.PrimaryTextColor;
                    break;
                // Any other argument leaves both lists and the sort state untouched.
                default:
                    return;
            }
        }

        /// <summary>
        /// Sorts the tasks to display
        /// </summary>
        private void SortTasksToDisplay()
        {
            // Fresh collections are created on every call, so tasks from an earlier load never
            // remain.
            StartedTasksToDisplay = new ObservableCollection<TaskDTO>();
            FinishedTasksToDisplay = new ObservableCollection<TaskDTO>();
            foreach (TaskDTO task in Tasks)
            {
                // Same rule as the search filter: a deadline today puts the task in
                // FinishedTasksToDisplay. Otherwise a start today together with some deadline puts
                // it in StartedTasksToDisplay. Any other task is left out.
                if (task.Deadline?.ToString("MM/dd/yyyy") == DateTime.Now.ToString("MM/dd/yyyy"))
                {
                    FinishedTasksToDisplay.Add(task);
                }
                else if (task.StartDate?.ToString("MM/dd/yyyy") == DateTime.Now.ToString("MM/dd/yyyy"))
                {
                    if (task.Deadline.HasValue)
                    {
                        StartedTasksToDisplay.Add(task);
                    }
                }
            }

            // The counts gate ExpandStartedTasks and ExpandFinishedTasks, so they must be
            // refreshed whenever the lists are rebuilt.
            StartedTasksCount = StartedTasksToDisplay.Count;
            FinishedTasksCount = FinishedTasksToDisplay.Count;
        }
        #endregion
        #region INavigatedAware methods

        /// <summary>
        /// Called when [navigated from].
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Called when [navigated to].
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // The preference is written as true after a task is finished; with no stored value the
            // default false skips the reload.
            if (Preferences.Get("IsReload", false))
            {
                // The refresh is started but not awaited. The parameter handling below runs once
                // RefreshDataAsync first yields, while data may still be loading.
                RefreshDataAsync().ConfigureAwait(true);
            }

            // Navigating here with "IsPersonalView" syncs both the flag and the segment index:
            // true selects index 0 and false selects index 1.
            if (parameters.TryGetValue("IsPersonalView", out bool isPersonalView))
            {
                IsPersonalView = isPersonalView;
                SelectedPersonalIndex = IsPersonalView ? 0 : 1;
            }
            // Passing "IsLoadData" sets the refresh flag to that value, the same flag the
            // segment-change methods set to true.
            if (parameters.TryGetValue("IsLoadData", out bool isLoadData))
            {
                IsRefreshingData = isLoadData;
            }
        }

        #endregion
    }
}
