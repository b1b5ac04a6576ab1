/*
 * Backs the home screen: it loads the user's portfolios, projects and tasks, picks today's tasks
 * for a card of at most four, counts tasks per colour into six traffic-light filters, and keeps
 * the inbox and invitation badge counts. RefreshDataAsync is the central path: it rebuilds the
 * filters, loads data, fills the display collections, then reloads the badge counts and recounts
 * the filters. Navigation commands and the refresh share the IsBusy flag, so while one holds it
 * the others return at once. OnNavigatedTo consumes one-shot redirect values left in Preferences
 * and routes to a tasks page, the directory or a refresh. Push-notification actions and aggregator
 * events update the badge counts between refreshes.
 */
using Application.MobileApp.Configurations;
using Application.MobileApp.DTOs;
using Application.MobileApp.Events;
using Application.MobileApp.Inbox.Events;
using Application.MobileApp.Interfaces.Services;
using Application.MobileApp.NotificationModels;
using Application.Platform.Colors;
using Application.Shared.Helpers;
using Application.Shared.NotificationHistoryResponses;
using Application.Shared.PortfolioResponses;
using Application.Shared.ProjectRequests;
using Application.Shared.TaskRequests;
using Application.Shared.UserResponses;
using Domain.Enums;
using Microsoft.AppCenter.Analytics;
using MobileApp.NotificationServices;
using MobileApp.ViewModels;
using MvvmHelpers;
using BaseViewModel = MobileApp.ViewModels.BaseViewModel;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Color = System.Drawing.Color;
using TaskStatus = Domain.Enums.TaskStatus;

namespace MobileApp.TaskViewModels
{

    internal partial class HomeViewModel : BaseViewModel, INavigatedAware
    {
        /// <summary>
        /// Tasks due today that did not start today. SortTasksToDisplay rebuilds this on each
        /// refresh.
        /// </summary>
        private ObservableRangeCollection<TaskDTO> _finishedTasksToDisplay;
        /// <summary>
        /// Due-today tasks followed by started-today tasks. FinishTaskAsync removes finished tasks
        /// from here, and TasksToDisplay is always rebuilt from its first four items.
        /// </summary>
        private ObservableRangeCollection<TaskDTO> _selectedTasksToDisplay;
        /// <summary>
        /// Tasks whose start date is today and that have a deadline. SortTasksToDisplay rebuilds
        /// this on each refresh.
        /// </summary>
        private ObservableRangeCollection<TaskDTO> _startedTasksToDisplay;
        /// <summary>
        /// Exactly six filters in the fixed order built by InitializeTraficLigth.
        /// CalculateTraficLight and UpdateTraficLight index into it by position.
        /// </summary>
        private ObservableCollection<TaskColorFilterDTO> _taskColorFilters;
        /// <summary>
        /// The home card's task list: at most the first four entries of SelectedTasksToDisplay.
        /// </summary>
        private ObservableRangeCollection<TaskDTO> _tasksToDisplay;

        public DelegateCommand<TaskColorFilterDTO> ApplyTaskColorFilterCommand { get; private set; }
        public DelegateCommand<TaskDTO> FinishTaskAsyncCommand { get; private set; }

        /// <summary>
        /// Colours that ChangeView and InitializeProperties switch between. The team background and
        /// team accent apply when SelectedIndex is 1, and the personal accent applies otherwise.
        /// </summary>
        public static Color CardTeamBackgroundColor = Color.FromArgb(39, 45, 48);
        public static Color PersonalColorAccent = Color.FromArgb(21, 162, 193);
        public static Color TeamColorAccent = Color.FromArgb(2, 150, 102);

        /// <summary>
        /// Compared with the "RedirectTo" preference in OnNavigatedTo. Each value selects one
        /// redirect branch there, and any other value selects none.
        /// </summary>
        private const string notificationNewTask = "{f77fbba6-a8ce-490f-9cec-220cde44bcc0}";
        private const string notificationNewContact = "{b043999c-b98e-4188-aeb1-812aa9e37445}";
        private const string notificationAcceptedContact = "{6ed4a408-6a3e-4ed0-8875-d41799b63c26}";
        private const string notificationNewSubfolder = "{c27beb4f-d782-4495-a2f5-d36a4a70631a}";
        private const string notificationDeletedSubfolder = "{8d21d35d-5197-42c9-977a-90b02993a485}";

        private Color _cardBackGroundColor;
        private string _dateDescription;
        private Color _homeAccentColor;
        private string _iconPath;
        private bool _isContentVisible;
        private bool _isSubfolderLottieVisible;
        private bool _isSubfolderTasksVisible;
        private bool _isPersonalView;
        private bool _isRefreshingData;
        private string _nameGreeting;
        private ObservableRangeCollection<PortfolioDTO> _portfoliosToDisplay;
        private ObservableRangeCollection<ProjectDTO> _projectsToDisplay;
        private int _selectedIndex;
        private string _timesDescription;
        private string _trafficlightTitle;
        private string _todayTasksTitle;
        private string _todayTasksDescription;

        //View properties 
        private int _inboxCount;
        /// <summary>
        /// Badge text. The load and update methods set it to an empty string when the count is
        /// zero, so no number is shown.
        /// </summary>
        private string _inboxCountText;
        private int _invitationCount;
        private string _invitationCountText;
        private bool _isPersonalTasksVisible;
        /// <summary>
        /// Chooses which status RefreshDataAsync passes to LoadDataAsync: Pending when true,
        /// Scheduled when false. It is set without raising PropertyChanged.
        /// </summary>
        private bool _isPendingTasksVisible;
        /// <summary>
        /// Portfolio that owns the project last passed to SetSelectedFolder. It is sent as
        /// "SelectedFolder" to TasksListPage, and it keeps its previous value when
        /// RedirectToTasksPageAsync finds no parent project.
        /// </summary>
        private PortfolioDTO _selectedFolder;

        /// <summary>
        /// Every setter in this class follows the same pattern. It returns early when the new value
        /// equals the stored one, so PropertyChanged is raised only on a real change.
        /// </summary>
        public Color CardBackGroundColor
        {
            get => _cardBackGroundColor;
            set
            {
                if (_cardBackGroundColor == value) return;
                _cardBackGroundColor = value;
                RaisePropertyChanged(nameof(CardBackGroundColor));
            }
        }

        public string DateDescription
        {
            get => _dateDescription;
            set
            {
                if (_dateDescription == value) return;
                _dateDescription = value;
                RaisePropertyChanged(nameof(DateDescription));
            }
        }

        public Color HomeAccentColor
        {
            get => _homeAccentColor;
            set
            {
                if (_homeAccentColor == value) return;
                _homeAccentColor = value;
                RaisePropertyChanged(nameof(HomeAccentColor));
            }
        }

        public string IconPath
        {
            get => _iconPath;
            set
            {
                if (_iconPath == value) return;
                _iconPath = value;
                RaisePropertyChanged(nameof(IconPath));
            }
        }

        public int InboxCount
        {
            get => _inboxCount;
            set
            {
                if (_inboxCount == value) return;
                _inboxCount = value;
                RaisePropertyChanged(nameof(InboxCount));
            }
        }

        public string InboxCountText
        {
            get => _inboxCountText;
            set
            {
                if (_inboxCountText == value) return;
                _inboxCountText = value;
                RaisePropertyChanged(nameof(InboxCountText));
            }
        }

        public int InvitationCount
        {
            get => _invitationCount;
            set
            {
                if (_invitationCount == value) return;
                _invitationCount = value;
                RaisePropertyChanged(nameof(InvitationCount));
            }
        }

        public string InvitationCountText
        {
            get => _invitationCountText;
            set
            {
                if (_invitationCountText == value) return;
                _invitationCountText = value;
                RaisePropertyChanged(nameof(InvitationCountText));
            }
        }

        public bool IsContentVisible
        {
            get => _isContentVisible;
            set
            {
                if (_isContentVisible == value) return;
                _isContentVisible = value;
                RaisePropertyChanged(nameof(IsContentVisible));
            }
        }

        public bool IsSubfolderLottieVisible
        {
            get => _isSubfolderLottieVisible;
            set
            {
                if (_isSubfolderLottieVisible == value) return;
                _isSubfolderLottieVisible = value;
                RaisePropertyChanged(nameof(IsSubfolderLottieVisible));
            }
        }

        public bool IsSubfolderTasksVisible
        {
            get => _isSubfolderTasksVisible;
            set
            {
                if (_isSubfolderTasksVisible == value) return;
                _isSubfolderTasksVisible = value;
                RaisePropertyChanged(nameof(IsSubfolderTasksVisible));
            }
        }

        public bool IsPersonalView
        {
            get => _isPersonalView;
            set
            {
                if (_isPersonalView == value) return;
                _isPersonalView = value;
                RaisePropertyChanged(nameof(IsPersonalView));
            }
        }

        public bool IsRefreshingData
        {
            get => _isRefreshingData;
            set
            {
                if (_isRefreshingData == value) return;
                _isRefreshingData = value;
                RaisePropertyChanged(nameof(IsRefreshingData));
            }
        }

        public string NameGreeting
        {
            get => _nameGreeting;
            set
            {
                if (_nameGreeting == value) return;
                _nameGreeting = value;
                RaisePropertyChanged(nameof(NameGreeting));
            }
        }

        /// <summary>
        /// Collection properties compare by reference, so assigning a new collection raises
        /// PropertyChanged even when the items are the same. RefreshDataAsync relies on this to
        /// refresh bound lists.
        /// </summary>
        public ObservableRangeCollection<PortfolioDTO> PortfoliosToDisplay
        {
            get => _portfoliosToDisplay;
            set
            {
                if (_portfoliosToDisplay == value) return;
                _portfoliosToDisplay = value;
                RaisePropertyChanged(nameof(PortfoliosToDisplay));
            }
        }

        public ObservableRangeCollection<ProjectDTO> ProjectsToDisplay
        {
            get => _projectsToDisplay;
            set
            {
                if (_projectsToDisplay == value) return;
                _projectsToDisplay = value;
                RaisePropertyChanged(nameof(ProjectsToDisplay));
            }
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (_selectedIndex == value) return;
                _selectedIndex = value;
                RaisePropertyChanged(nameof(SelectedIndex));
            }
        }

        public ObservableRangeCollection<TaskDTO> FinishedTasksToDisplay
        {
            get => _finishedTasksToDisplay;
            set
            {
                if (_finishedTasksToDisplay == value) return;
                _finishedTasksToDisplay = value;
                RaisePropertyChanged(nameof(FinishedTasksToDisplay));
            }
        }

        public ObservableRangeCollection<TaskDTO> SelectedTasksToDisplay
        {
            get => _selectedTasksToDisplay;
            set
            {
                if (_selectedTasksToDisplay == value) return;
                _selectedTasksToDisplay = value;
                RaisePropertyChanged(nameof(SelectedTasksToDisplay));
            }
        }

        public ObservableRangeCollection<TaskDTO> StartedTasksToDisplay
        {
            get => _startedTasksToDisplay;
            set
            {
                if (_startedTasksToDisplay == value) return;
                _startedTasksToDisplay = value;
                RaisePropertyChanged(nameof(StartedTasksToDisplay));
            }
        }

        public ObservableRangeCollection<TaskDTO> TasksToDisplay
        {
            get => _tasksToDisplay;
            set
            {
                if (_tasksToDisplay == value) return;
                _tasksToDisplay = value;
                RaisePropertyChanged(nameof(TasksToDisplay));
            }
        }

        /// <summary>
        /// Half the button size gives circular filter buttons. For example, a size of 40 gives a
        /// radius of 20.
        /// </summary>
        public int TaskColorFilterCornerRadius => TaskColorFilterSize / 2;

        public ObservableCollection<TaskColorFilterDTO> TaskColorFilters
        {
            get => _taskColorFilters;
            set
            {
                if (_taskColorFilters == value) return;
                _taskColorFilters = value;
                RaisePropertyChanged(nameof(TaskColorFilters));
            }
        }

        /// <summary>
        /// Fits six buttons across the screen in device-independent units, minus 20 for spacing.
        /// For example, a 1080-pixel-wide display at density 3 gives floor(1080 / 18) = 60, and 60
        /// - 20 = 40. Each read queries DeviceDisplay again.
        /// </summary>
        public int TaskColorFilterSize => (int) Math.Floor(DeviceDisplay.MainDisplayInfo.Width / (DeviceDisplay.MainDisplayInfo.Density * 6)) - 20;

        public string TimeDescription
        {
            get => _timesDescription;
            set
            {
                if (_timesDescription == value) return;
                _timesDescription = value;
                RaisePropertyChanged(nameof(TimeDescription));
            }
        }

        public string TrafficlightTitle
        {
            get => _trafficlightTitle;
            set
            {
                if (_trafficlightTitle == value) return;
                _trafficlightTitle = value;
                RaisePropertyChanged(nameof(TrafficlightTitle));
            }
        }

        public string TodayTasksTitle
        {
            get => _todayTasksTitle;
            set
            {
                if (_todayTasksTitle == value) return;
                _todayTasksTitle = value;
                RaisePropertyChanged(nameof(TodayTasksTitle));
            }
        }

        public string TodayTasksDescription
        {
            get => _todayTasksDescription;
            set
            {
                if (_todayTasksDescription == value) return;
                _todayTasksDescription = value;
                RaisePropertyChanged(nameof(TodayTasksDescription));
            }
        }

        public DelegateCommand OpenAddPickerAsyncCommand { get; private set; }
        public DelegateCommand<string> OpenDirectoryAsyncCommand { get; private set; }
        public DelegateCommand<string> OpenHelpInfoPopupAsyncCommand { get; private set; }
        public DelegateCommand OpenInboxAsyncCommand { get; private set; }

        public DelegateCommand OpenFolderPageAsyncCommand { get; private set; }
        public DelegateCommand<string> OpenSubFolderPageAsyncCommand { get; private set; }
        public DelegateCommand<string> OpenTasksPageAsyncCommand { get; private set; }
        public DelegateCommand OpenTasksForTodayPageAsyncCommand { get; private set; }

        public DelegateCommand ChangeViewCommand { get; private set; }
        public DelegateCommand RefreshDataAsyncCommand { get; private set; }
        public DelegateCommand<PortfolioDTO> SelectedFolderAsyncCommand { get; private set; }
        public DelegateCommand<ProjectDTO> SelectedSubFolderAsyncCommand { get; private set; }

        /// <summary>
        /// The push-action subscription comes first, then commands, then default property values,
        /// then aggregator subscriptions. Commands exist before any property change reaches the
        /// view.
        /// </summary>
        public HomeViewModel(IEventAggregator eventAggregator, INavigationService navigationService) : base(eventAggregator, navigationService)
        {
            ServiceContainer.Resolve<IPushNotificationActionService>().ActionTriggered += NotificationActionTriggered;
            InitializeCommands();
            InitializeProperties();
            InitializeEvents();
        }

        /// <summary>
        /// Receives actions from the resolved push-notification service and only adjusts the badge
        /// counters.
        /// </summary>
        private void NotificationActionTriggered(object sender, PushAction e)
        {
            ShowActionAlert(e);
        }

        /// <summary>
        /// A NewContact action raises only InboxCount and leaves InboxCountText as it was. Every
        /// other action increments both the inbox and invitation counts and rewrites both texts.
        /// For example, inbox 2 and invitations 1 become 3 and 2, shown as "3" and "2".
        /// </summary>
        private void ShowActionAlert(PushAction e)
        {
            switch (e)
            {
                case PushAction.NewContact:
                    InboxCount++;
                    return;
                default:
                    InboxCount++;
                    InboxCountText = InboxCount.ToString();
                    InvitationCount++;
                    InvitationCountText = InvitationCount.ToString();
                    break;
            }
        }

        /// <summary>
        /// Opens TasksListPage filtered to one traffic-light colour for the current personal or
        /// team view. The IsBusy check drops taps while another navigation is running.
        /// </summary>
        private async Task ApplyTaskColorFilter(TaskColorFilterDTO taskColorFilter)
        {
            if (IsBusy) return;
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "IsPersonalView", IsPersonalView },
                { "IsLoadData", true },
                { "ColorFilter", taskColorFilter }
            };
            IsBusy = true;
            await NavigationService.NavigateAsync("TasksListPage", navigationParameters).ConfigureAwait(false);
            IsBusy = false;
        }

        /// <summary>
        /// Adds one to the matching filter for each task in Tasks. Counts accumulate on the
        /// existing Count values, so the method relies on RefreshDataAsync replacing the filters
        /// first. Colours not listed in the switch are ignored.
        /// </summary>
        public void CalculateTraficLight()
        {
            foreach (TaskDTO task in Tasks)
                switch (task.TaskColor)
                {
                    case TaskColor.Red:
                        // Colours map to filters by index as InitializeTraficLigth lists them: Red 0,
                        // Orange 1, Yellow 2, Green 3, Blue 4, Gray 5. This order must match
                        // UpdateTraficLight.
                        TaskColorFilters[0].Count++;
                        break;
                    case TaskColor.Yellow:
                        TaskColorFilters[2].Count++;
                        break;
                    case TaskColor.Orange:
                        TaskColorFilters[1].Count++;
                        break;
                    case TaskColor.Blue:
                        TaskColorFilters[4].Count++;
                        break;
                    case TaskColor.Green:
                        TaskColorFilters[3].Count++;
                        break;
                    case TaskColor.Gray:
                        TaskColorFilters[5].Count++;
                        break;
                }
        }

        /// <summary>
        /// Switches the home card between the team look (SelectedIndex 1) and the personal look
        /// (any other index). It does not load data itself. It hides the content and sets
        /// IsRefreshingData to true. The personal branch calls SetTimeDescription, which puts the
        /// user's first name back into NameGreeting after the team branch set it to "Equipo".
        /// </summary>
        public void ChangeView()
        {
            IsContentVisible = false;
            if (SelectedIndex == 1)
            {
                CardBackGroundColor = CardTeamBackgroundColor;
                TodayTasksTitle = "Tareas del equipo para hoy";
                TodayTasksDescription = "No tienes tareas registradas para hoy";
                TrafficlightTitle = "Estado de las tareas del equipo";
                NameGreeting = "Equipo";
                HomeAccentColor = TeamColorAccent;
                IconPath = "resource://MobileApp.Shared.Images.team.svg";
                IsPersonalView = false;
            }
            else
            {
                CardBackGroundColor = BackgroundColors.CardBackgroundColor;
                TodayTasksTitle = "Tus tareas para hoy";
                TodayTasksDescription = "No tienes tareas registradas para hoy, puedes agregarlas desde el botón '+' en la parte inferior derecha.";
                TrafficlightTitle = "Estado de tus tareas";
                HomeAccentColor = PersonalColorAccent;
                IconPath = "resource://MobileApp.Shared.Images.user.svg";
                SetTimeDescription();
                IsPersonalView = true;
            }
            IsRefreshingData = true;
        }

        /// <summary>
        /// Asks the task repository to set the finish date of one task. On a non-Ok status it
        /// releases IsBusy, shows an error toast and leaves every collection unchanged.
        /// </summary>
        private async Task FinishTaskAsync(TaskDTO task)
        {
            if (IsBusy) return;
            IsBusy = true;
            string accessToken = await GetToken().ConfigureAwait(true);
            UpdateFinishDateInTaskRequest updateTaskRequest = new UpdateFinishDateInTaskRequest(task.Id);
            (APIResponseCodeType statusCode, object obj) = await UnitOfWork.TaskRepository.UpdateFinishDateAsync(updateTaskRequest, accessToken).ConfigureAwait(true);
            if (!statusCode.Equals(APIResponseCodeType.Ok))
            {
                IsBusy = false;
                ToastMessage = "Por el momento no es posible actualizar esta tarea";
                ShowDangerToast();
                return;
            }

            // After success the task leaves the selected list, the card is rebuilt from the first
            // four remaining tasks, and the task's colour count is decremented. For example, with
            // six selected tasks, removing one of the first four lets the fifth move onto the
            // card.
            SelectedTasksToDisplay.Remove(task);
            TasksToDisplay = new ObservableRangeCollection<TaskDTO>(SelectedTasksToDisplay.Take(4).ToList());
            UpdateTraficLight(task);

            // An emptied list switches the card to its empty-state animation. The tasks panel
            // visibility is left as it was.
            if (SelectedTasksToDisplay.Count == 0)
                IsSubfolderLottieVisible = true;

            IsBusy = false;
            // The analytics event carries the user's id as the key and full name as the value.
            Analytics.TrackEvent("finishTask", new Dictionary<string, string> { { UserConfigurations.Id, UserConfigurations.FullName } });
            ToastMessage = "Tarea finalizada correctamente";
            ShowSuccessToast();
        }

        /// <summary>
        /// Returns the portfolios the current user created that have a non-empty name, in the order
        /// they appear in Portfolios. These are offered as targets when adding a project.
        /// </summary>
        private List<PortfolioDTO> GetFoldersForProjects()
        {
            List<PortfolioDTO> folders = new List<PortfolioDTO>();
            foreach (PortfolioDTO portfolio in Portfolios)
                if (portfolio.CreatorId.Equals(UserConfigurations.Id) && !string.IsNullOrEmpty(portfolio.Name))
                    folders.Add(portfolio);
            return folders;
        }

        /// <summary>
        /// Builds one entry per project that is not awaiting accept or reject, with the
        /// collaborators who can be assigned tasks, sorted by full name. Projects in the other
        /// cases get an empty collaborator array.
        /// </summary>
        private List<FolderForTaskDTO> GetFoldersForTasks()
        {
            List<FolderForTaskDTO> folders = new List<FolderForTaskDTO>();
            foreach (PortfolioDTO portfolio in Portfolios)
                foreach (ProjectDTO project in portfolio.Projects)
                    if (!project.IsAcceptOrRejectVisible)
                    {
                        List<CollaboratorDTO> collaboratorsList = new List<CollaboratorDTO>();
                        // When the current user created the project, the list is the project's
                        // collaborators plus the user.
                        if (project.CreatorId.Equals(UserConfigurations.Id))
                        {
                            foreach (ProjectCollaboratorDTO data in project.ProjectCollaborators)
                            {
                                CollaboratorDTO colaboratorDTO = new CollaboratorDTO(data.FullName, data.UserId);
                                collaboratorsList.Add(colaboratorDTO);
                            }

                            CollaboratorDTO creatorDTO = new CollaboratorDTO(UserConfigurations.FullName, UserConfigurations.Id);
                            collaboratorsList.Add(creatorDTO);
                        }
                        else if (project.ProjectCollaborators.First(e => e.UserId.Equals(UserConfigurations.Id)).Role.Id.Equals(DefaultRole))
                        {
                            foreach (ProjectCollaboratorDTO data in project.ProjectCollaborators)
                            {
                                CollaboratorDTO colaboratorDTO = new CollaboratorDTO(data.FullName, data.UserId);
                                collaboratorsList.Add(colaboratorDTO);
                            }

                            CollaboratorDTO creatorDTO = new CollaboratorDTO(project.Creator.FullName, project.Creator.Id);
                            collaboratorsList.Add(creatorDTO);
                        }
                        // OrderBy is a stable sort, so collaborators with equal names keep the
                        // order in which they were added.
                        CollaboratorDTO[] collaborators = collaboratorsList.OrderBy(e => e.FullName).ToArray();
                        FolderForTaskDTO folder = new FolderForTaskDTO(project.Id, collaborators, project.Name, project.PortfolioId, project.PortfolioName);
                        folders.Add(folder);
                    }
            return folders;
        }

        /// <summary>
        /// Starts three repository calls at once, all with the same token: received tasks (the flag
        /// is true only for Pending), invitation portfolios, and invitation projects with a null
        /// portfolio id.
        /// </summary>
        private async Task<(APIResponseCodeType statusCode, object obj)[]> GetRecievedTasksAsync(TaskStatus taskState)
        {
            string accessToken = await GetToken().ConfigureAwait(true);
            Collection<Task<(APIResponseCodeType statusCode, object obj)>> tasks = new Collection<Task<(APIResponseCodeType statusCode, object obj)>>();
            GetReceivedTasksByStatusRequest getReceivedTasksRequest = new GetReceivedTasksByStatusRequest(taskState.Equals(TaskStatus.Pending));
            GetInvitationProjectsByPortfolioIdRequest getRecievedPortfolios = new GetInvitationProjectsByPortfolioIdRequest(null);
            tasks.Add(UnitOfWork.TaskRepository.GetReceivedTaksByStatusAsync(getReceivedTasksRequest, accessToken));
            tasks.Add(UnitOfWork.PortfolioRepository.GetInvitationPortfoliosAsync(accessToken));
            tasks.Add(UnitOfWork.ProjectRepository.GetInvitationProjectsByPortfolioIdAsync(getRecievedPortfolios, accessToken));
            // WhenAll returns results in the order the tasks were added: index 0 is tasks, 1 is
            // portfolios, 2 is projects. If any call faults, awaiting this throws.
            return await Task.WhenAll(tasks).ConfigureAwait(true);
        }

        /// <summary>
        /// Each async command wraps its method in an async lambda, so the DelegateCommand sees a
        /// fire-and-forget action.
        /// </summary>
        private void InitializeCommands()
        {
            ApplyTaskColorFilterCommand = new DelegateCommand<TaskColorFilterDTO>(async color => await ApplyTaskColorFilter(color).ConfigureAwait(true));
            ChangeViewCommand = new DelegateCommand(ChangeView);
            FinishTaskAsyncCommand = new DelegateCommand<TaskDTO>(async task => await FinishTaskAsync(task).ConfigureAwait(true));
            OpenAddPickerAsyncCommand = new DelegateCommand(async () => await OpenAddPickerAsync().ConfigureAwait(true));
            OpenDirectoryAsyncCommand = new DelegateCommand<string>(async resourceId => await OpenDirectoryAsync(resourceId).ConfigureAwait(true));
            // Bound directly because OpenHelpInfoPopupAsync is already async void.
            OpenHelpInfoPopupAsyncCommand = new DelegateCommand<string>(OpenHelpInfoPopupAsync);
            OpenFolderPageAsyncCommand = new DelegateCommand(async () => await OpenFolderPageAsync().ConfigureAwait(true));
            OpenInboxAsyncCommand = new DelegateCommand(async () => await OpenInboxAsync().ConfigureAwait(true));
            OpenSubFolderPageAsyncCommand = new DelegateCommand<string>(async resourceId => await OpenSubFolderPageAsync(resourceId).ConfigureAwait(true));
            OpenTasksForTodayPageAsyncCommand = new DelegateCommand(async () => await OpenTasksForTodayPageAsync().ConfigureAwait(true));
            OpenTasksPageAsyncCommand = new DelegateCommand<string>(async resourceId => await OpenTasksPageAsync(resourceId).ConfigureAwait(true));
            RefreshDataAsyncCommand = new DelegateCommand(async () => await RefreshDataAsync().ConfigureAwait(true));
            SelectedFolderAsyncCommand = new DelegateCommand<PortfolioDTO>(async portfolio => await SelectedFolderAsync(portfolio).ConfigureAwait(true));
            SelectedSubFolderAsyncCommand = new DelegateCommand<ProjectDTO>(async project => await SelectedSubFolderAsync(project).ConfigureAwait(true));
        }

        /// <summary>
        /// Keeps the badges in step when other pages publish new counts.
        /// </summary>
        private void InitializeEvents()
        {
            EventAggregator.GetEvent<UpdateNotificationsCountEvent>().Subscribe(UpdateInboxCount);
            EventAggregator.GetEvent<UpdateInvitationsCountEvent>().Subscribe(UpdateInivtationsCount);
        }

        /// <summary>
        /// Sets the personal-view defaults before the first refresh. Tasks and Projects start as
        /// empty lists so that code reading them before data arrives finds no items.
        /// </summary>
        private void InitializeProperties()
        {
            SelectedIndex = 0;
            // These fields are set directly, so no PropertyChanged is raised for them.
            _isPendingTasksVisible = true;
            _isPersonalTasksVisible = true;
            IsPersonalView = true;
            CardBackGroundColor = BackgroundColors.CardBackgroundColor;
            TodayTasksTitle = "Tus tareas para hoy";
            TodayTasksDescription = "No tienes tareas registradas para hoy, puedes agregarlas desde el botón '+' en la parte inferior derecha.";
            TrafficlightTitle = "Estado de tus tareas";
            HomeAccentColor = PersonalColorAccent;
            IconPath = "resource://MobileApp.Shared.Images.user.svg";
            Projects = new List<ProjectDTO>();
            Tasks = new List<TaskDTO>();
            SetDateDescription();
            SetTimeDescription();
            CardBackGroundColor = BackgroundColors.CardBackgroundColor;
            // The filters must exist before CalculateTraficLight or UpdateTraficLight index into
            // them.
            InitializeTraficLigth();
            // Content stays hidden and the refreshing flag stays on until RefreshDataAsync
            // completes.
            IsRefreshingData = true;
            IsContentVisible = false;
        }

        /// <summary>
        /// Replaces the whole filter collection with six new filters in fixed order. The bound view
        /// gets a new collection, and counts from the old filters are not carried over.
        /// </summary>
        private void InitializeTraficLigth()
        {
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

        /// <summary>
        /// Loads the personal notification history and sets the inbox badge to the number of
        /// entries not yet reviewed. For example, five entries with two reviewed give 3. On a
        /// non-Ok status it shows a toast and leaves the count unchanged.
        /// </summary>
        private async Task LoadRecievedTaskAsync(TaskStatus taskState)
        {
            string accessToken = await GetToken().ConfigureAwait(true);
            (APIResponseCodeType statusCode, object obj) = await UnitOfWork.NotificationHistoryRepository.GetPersonalNotificationHistoriesAsync(accessToken).ConfigureAwait(true);
            if (!statusCode.Equals(APIResponseCodeType.Ok))
            {
                ToastMessage = "Por el momento no es posible cargar los contactos";
                ShowDangerToast();
                return;
            }

            IReadOnlyCollection<NotificationHistoriesResponse> notificationResponse = DeserializationHelpers.DeserializeData<IReadOnlyCollection<NotificationHistoriesResponse>>(obj);
            InboxCount = notificationResponse.Where(e => !e.IsReviewed).Count();
            InboxCountText = InboxCount > 0 ? InboxCount.ToString() : "";
        }

        /// <summary>
        /// Loads received contact invitations and sets the invitation badge to their number. On a
        /// non-Ok status it shows a toast and leaves the count unchanged.
        /// </summary>
        private async Task LoadRecievedInvitationsAsync()
        {
            ObservableCollection<ContactDTO> contactsCollection = new ObservableCollection<ContactDTO>();
            string accessToken = await GetToken().ConfigureAwait(true);
            (APIResponseCodeType statusCode, object obj) = await UnitOfWork.ContactRepository.GetReceivedContactInvitationsByStatusAsync(accessToken).ConfigureAwait(true);
            if (!statusCode.Equals(APIResponseCodeType.Ok))
            {
                ToastMessage = "Por el momento no es posible cargar las invitaciones";
                ShowDangerToast();
                return;
            }

            IReadOnlyCollection<GetSearchUserResponse> invitationsResponse = DeserializationHelpers.DeserializeData<IReadOnlyCollection<GetSearchUserResponse>>(obj);
            InvitationCount = invitationsResponse.Count;
            InvitationCountText = InvitationCount > 0 ? InvitationCount.ToString() : "";
        }

        /// <summary>
        /// Maps each response to a PortfolioDTO in input order. A null input gives an empty
        /// collection instead of throwing.
        /// </summary>
        private ObservableCollection<PortfolioDTO> GetPortfoliosDTO(IReadOnlyCollection<GetPortfolioResponse> portfolios)
        {
            ObservableCollection<PortfolioDTO> portfoliosDTO = new ObservableCollection<PortfolioDTO>();
            if (portfolios is null)
                return portfoliosDTO;

            foreach (GetPortfolioResponse portfolio in portfolios)
            {
                PortfolioDTO portfolioDTO = new PortfolioDTO(portfolio);
                portfoliosDTO.Add(portfolioDTO);
            }

            return portfoliosDTO;
        }

        /// <summary>
        /// Opens the add picker with two folder lists: portfolios the user may add projects to, and
        /// projects the user may add tasks to. The flag sent as "IsPersonalTasksVisible" is the
        /// current view mode.
        /// </summary>
        private async Task OpenAddPickerAsync()
        {
            if (IsBusy) return;
            IsBusy = true;
            List<PortfolioDTO> folders = GetFoldersForProjects();
            List<FolderForTaskDTO> foldersForTasks = GetFoldersForTasks();
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "FoldersForProjects", folders },
                { "FoldersForTasks", foldersForTasks },
                { "IsPersonalTasksVisible", IsPersonalView }
            };
            await NavigationService.NavigateAsync("AddPickerPopUp", navigationParameters).ConfigureAwait(false);
            IsBusy = false;
        }

        /// <summary>
        /// Opens the directory list and passes the current invitation count. resourceId is not
        /// sent.
        /// </summary>
        private async Task OpenDirectoryAsync(string resourceId)
        {
            if (IsBusy) return;
            IsBusy = true;
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "InvitationsCount", InvitationCount }
            };
            await NavigationService.NavigateAsync("DirectoryListPage", navigationParameters).ConfigureAwait(false);
            IsBusy = false;
        }

        /// <summary>
        /// Same as OpenDirectoryAsync but targets the directory inbox page. OnNavigatedTo calls it
        /// for the new-contact redirect.
        /// </summary>
        private async Task OpenDirectoryInboxAsync(string resourceId)
        {
            if (IsBusy) return;
            IsBusy = true;
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "InvitationsCount", InvitationCount }
            };
            await NavigationService.NavigateAsync("DirectoryInboxPage", navigationParameters).ConfigureAwait(false);
            IsBusy = false;
        }

        /// <summary>
        /// Options "0", "1" and "2" each open HomeHelpInfoPopup with the option as
        /// "SelectedOption". Any other value, including null, does nothing. Because the method is
        /// async void, exceptions are not returned to the caller.
        /// </summary>
        private async void OpenHelpInfoPopupAsync(string option)
        {
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "SelectedOption", option }
            };
            switch (option)
            {
                case "0":
                    await NavigationService.NavigateAsync("HomeHelpInfoPopup", navigationParameters).ConfigureAwait(false);
                    break;
                case "1":
                    await NavigationService.NavigateAsync("HomeHelpInfoPopup", navigationParameters).ConfigureAwait(false);
                    break;
                case "2":
                    await NavigationService.NavigateAsync("HomeHelpInfoPopup", navigationParameters).ConfigureAwait(false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Opens the notifications list with no parameters, guarded by IsBusy.
        /// </summary>
        private async Task OpenInboxAsync()
        {
            if (IsBusy) return;
            IsBusy = true;
            await NavigationService.NavigateAsync("NotificationsListPage").ConfigureAwait(false);
            IsBusy = false;
        }

        /// <summary>
        /// Opens the folder page for the current view mode and asks it to load its data.
        /// </summary>
        private async Task OpenFolderPageAsync()
        {
            if (IsBusy) return;
            IsBusy = true;
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "IsPersonalView", IsPersonalView },
                { "IsLoadData", true }
            };
            await NavigationService.NavigateAsync("FolderPage", navigationParameters).ConfigureAwait(false);
            IsBusy = false;
        }

        /// <summary>
        /// Opens SubfolderPage for one resource id in the current view mode. IsBusy is set after
        /// the parameters are built, which still happens before any await, so the guard holds.
        /// </summary>
        private async Task OpenSubFolderPageAsync(string resourceId)
        {
            if (IsBusy) return;
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "IsPersonalView", IsPersonalView },
                { "IsLoadData", true },
                { "ResourceId", resourceId }
            };
            IsBusy = true;
            await NavigationService.NavigateAsync("SubfolderPage", navigationParameters).ConfigureAwait(false);
            IsBusy = false;
        }

        /// <summary>
        /// Opens TasksListPage for one resource id in the current view mode.
        /// </summary>
        private async Task OpenTasksPageAsync(string resourceId)
        {
            if (IsBusy) return;
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "IsPersonalView", IsPersonalView },
                { "IsLoadData", true },
                { "ResourceId", resourceId }
            };
            IsBusy = true;
            await NavigationService.NavigateAsync("TasksListPage", navigationParameters).ConfigureAwait(false);
            IsBusy = false;
        }

        /// <summary>
        /// Handles redirects from notifications. It refreshes first, so Projects and Portfolios are
        /// current before it looks up the parent project. RefreshDataAsync sets IsBusy and clears
        /// it again, which is why the IsBusy check comes after it.
        /// </summary>
        private async Task RedirectToTasksPageAsync(string resourceId, string contentType, string parentId)
        {
            await RefreshDataAsync().ConfigureAwait(true);
            // When no project matches parentId, the previous _selectedFolder is sent unchanged and
            // "SelectedSubFolder" is null.
            ProjectDTO parentSubFolder = Projects.FirstOrDefault(e => e.Id.Equals(parentId));
            if (!(parentSubFolder is null))
                SetSelectedFolder(parentSubFolder);
            if (IsBusy) return;
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "SelectedFolder", _selectedFolder },
                { "SelectedSubFolder", parentSubFolder },
                { "IsPersonalView", IsPersonalView },
                { "IsLoadData", true }
            };
            // Any non-null content type opens the list in non-pending mode. Otherwise the key is
            // absent.
            if (!(contentType is null)) navigationParameters.Add("IsPendingView", false);
            // ResourceId is added only when the target differs from its parent. For the
            // new-subfolder redirect both ids are equal, so the page opens on the subfolder
            // itself.
            if (resourceId != parentId) navigationParameters.Add("ResourceId", resourceId);
            IsBusy = true;
            await NavigationService.NavigateAsync("TasksListPage", navigationParameters).ConfigureAwait(false);
            IsBusy = false;
        }

        /// <summary>
        /// Opens the today-tasks page for the current view mode.
        /// </summary>
        private async Task OpenTasksForTodayPageAsync()
        {
            if (IsBusy) return;
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "IsPersonalView", IsPersonalView },
                { "IsLoadData", true }
            };
            IsBusy = true;
            await NavigationService.NavigateAsync("TasksForTodayPage", navigationParameters).ConfigureAwait(false);
            IsBusy = false;
        }

        /// <summary>
        /// Opens the view-options popup without the IsBusy guard.
        /// </summary>
        private async Task OpenTaskViewOptionsAsync()
        {
            await NavigationService.NavigateAsync("TaskViewOptionsPopup").ConfigureAwait(false);
        }

        /// <summary>
        /// The full reload. The IsBusy check means a refresh requested while one is running returns
        /// at once.
        /// </summary>
        private async Task RefreshDataAsync()
        {
            if (IsBusy) return;
            IsBusy = true;
            IsRefreshingData = true;
            // Fresh filters are built before loading so that CalculateTraficLight at the end
            // counts from new objects.
            InitializeTraficLigth();
            // Loads with the Pending or Scheduled status chosen by _isPendingTasksVisible, for the
            // personal or team view chosen by IsPersonalView.
            await LoadDataAsync(_isPendingTasksVisible ? TaskStatus.Pending : TaskStatus.Scheduled, IsPersonalView).ConfigureAwait(true);
            // The home card shows at most four portfolios and four projects. For example, ten
            // portfolios show only the first four in Portfolios order.
            PortfoliosToDisplay = new ObservableRangeCollection<PortfolioDTO>(Portfolios.Take(4).ToList());
            ProjectsToDisplay = new ObservableRangeCollection<ProjectDTO>(Projects.Take(4).ToList());
            SortTasksToDisplay();
            // Exactly one of the empty-state animation and the task list is visible, depending on
            // whether any task made it onto the card.
            if (TasksToDisplay.Count == 0)
            {
                IsSubfolderLottieVisible = true;
                IsSubfolderTasksVisible = false;
            }
            else
            {
                IsSubfolderLottieVisible = false;
                IsSubfolderTasksVisible = true;
            }
            IsRefreshingData = false;
            IsContentVisible = true;
            // IsBusy is released before the badge loads and the traffic-light count. During those
            // awaits other commands can run while the filter counts are still unset.
            IsBusy = false;
            await LoadRecievedTaskAsync(TaskStatus.Pending).ConfigureAwait(false);
            await LoadRecievedInvitationsAsync().ConfigureAwait(false);
            // Counting happens last, over the Tasks loaded above, into the filters created at the
            // start of this method.
            CalculateTraficLight();
        }

        /// <summary>
        /// Opens SubfolderPage for the chosen portfolio in the current view mode. The continuation
        /// resumes on the captured context before IsBusy is cleared.
        /// </summary>
        private async Task SelectedFolderAsync(PortfolioDTO portfolio)
        {
            if (IsBusy) return;
            IsBusy = true;
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "SelectedFolder", portfolio },
                { "IsPersonalView", IsPersonalView },
                { "IsLoadData", true }
            };
            await NavigationService.NavigateAsync("SubfolderPage", navigationParameters).ConfigureAwait(true);
            IsBusy = false;
        }

        /// <summary>
        /// Records the owning portfolio first so that both folder levels reach TasksListPage, which
        /// opens in pending mode.
        /// </summary>
        private async Task SelectedSubFolderAsync(ProjectDTO project)
        {
            if (IsBusy) return;
            IsBusy = true;
            SetSelectedFolder(project);
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "SelectedFolder", _selectedFolder },
                { "SelectedSubFolder", project },
                { "IsPersonalView", IsPersonalView },
                { "IsPendingView", true },
                { "IsLoadData", true }
            };
            await NavigationService.NavigateAsync("TasksListPage", navigationParameters).ConfigureAwait(true);
            IsBusy = false;
        }

        /// <summary>
        /// Finds the portfolio whose Id equals the project's PortfolioId. First throws
        /// InvalidOperationException when Portfolios has no match.
        /// </summary>
        private void SetSelectedFolder(ProjectDTO project)
        {
            _selectedFolder = Portfolios.First(e => e.Id.Equals(project.PortfolioId));
        }

        /// <summary>
        /// Splits Tasks into started-today and due-today lists by comparing dates formatted as
        /// "MM/dd/yyyy", which compares calendar days and ignores the time. A task that starts
        /// today and has a deadline goes only to the started list, even when it is also due today.
        /// </summary>
        private void SortTasksToDisplay()
        {
            StartedTasksToDisplay = new ObservableRangeCollection<TaskDTO>();
            FinishedTasksToDisplay = new ObservableRangeCollection<TaskDTO>();
            SelectedTasksToDisplay = new ObservableRangeCollection<TaskDTO>();
            foreach (TaskDTO task in Tasks)
                if (task.StartDate?.ToString("MM/dd/yyyy") == DateTime.Now.ToString("MM/dd/yyyy") && task.Deadline != null)
                    StartedTasksToDisplay.Add(task);
                else if (task.Deadline?.ToString("MM/dd/yyyy") == DateTime.Now.ToString("MM/dd/yyyy"))
                    FinishedTasksToDisplay.Add(task);
            // In each non-empty case the result is due-today tasks first, then started-today
            // tasks. For example, 3 due and 2 started give 5 selected tasks, and the card shows
            // the 3 due tasks and the first started task.
            if (StartedTasksToDisplay.Count > 0 && FinishedTasksToDisplay.Count > 0)
            {
                SelectedTasksToDisplay.AddRange(FinishedTasksToDisplay, NotifyCollectionChangedAction.Add);
                SelectedTasksToDisplay.AddRange(StartedTasksToDisplay, NotifyCollectionChangedAction.Add);
            }
            if (StartedTasksToDisplay.Count > 0 && FinishedTasksToDisplay.Count == 0)
                SelectedTasksToDisplay.AddRange(StartedTasksToDisplay, NotifyCollectionChangedAction.Add);
            if (StartedTasksToDisplay.Count == 0 && FinishedTasksToDisplay.Count > 0)
                SelectedTasksToDisplay.AddRange(FinishedTasksToDisplay, NotifyCollectionChangedAction.Add);

            // A new collection is assigned so that the bound list is replaced rather than changed
            // item by item.
            TasksToDisplay = new ObservableRangeCollection<TaskDTO>(SelectedTasksToDisplay.Take(4).ToList());
        }

        /// <summary>
        /// Shows the full weekday name, two-digit day, full month name and four-digit year, with
        /// names from the current culture.
        /// </summary>
        private void SetDateDescription()
        {
            DateDescription = DateTime.Now.ToString("dddd, dd MMMM yyyy");
        }

        /// <summary>
        /// Also resets NameGreeting to the user's first name. The greeting follows the local hour:
        /// 12 to 18 gives the afternoon text, 19 to 23 the evening text, and 0 to 11 the morning
        /// text. For example, 18:45 has hour 18 and gets the afternoon text.
        /// </summary>
        private void SetTimeDescription()
        {
            NameGreeting = UserFirstName;
            if (DateTime.Now.Hour >= 12 && DateTime.Now.Hour <= 18)
                TimeDescription = "Buenas tardes,";
            else if (DateTime.Now.Hour >= 19 && DateTime.Now.Hour <= 23)
                TimeDescription = "Buenas noches,";
            else
                TimeDescription = "Buenos días,";
        }

        /// <summary>
        /// Takes the count published with UpdateInvitationsCountEvent as it stands, and shows an
        /// empty text when it is zero.
        /// </summary>
        private void UpdateInivtationsCount(int eventParameters)
        {
            InvitationCount = eventParameters;
            InvitationCountText = InvitationCount > 0 ? InvitationCount.ToString() : "";
        }

        /// <summary>
        /// Takes the count published with UpdateNotificationsCountEvent, and shows an empty text
        /// when it is zero.
        /// </summary>
        private void UpdateInboxCount(int count)
        {
            InboxCount = count;
            InboxCountText = InboxCount > 0 ? InboxCount.ToString() : "";
        }

        /// <summary>
        /// Inverse of CalculateTraficLight for one task, using the same index mapping. Colours
        /// outside the switch change nothing. It does not check for zero, so a count can go below
        /// zero if it is called more often than the task was counted.
        /// </summary>
        public void UpdateTraficLight(TaskDTO task)
        {
            switch (task.TaskColor)
            {
                case TaskColor.Red:
                    TaskColorFilters[0].Count--;
                    break;
                case TaskColor.Yellow:
                    TaskColorFilters[2].Count--;
                    break;
                case TaskColor.Orange:
                    TaskColorFilters[1].Count--;
                    break;
                case TaskColor.Blue:
                    TaskColorFilters[4].Count--;
                    break;
                case TaskColor.Green:
                    TaskColorFilters[3].Count--;
                    break;
                case TaskColor.Gray:
                    TaskColorFilters[5].Count--;
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// No state is saved when leaving the home page.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Reads each redirect value and removes it at once, so each redirect happens only on the
        /// first arrival after it was stored.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            string redirectTo = Preferences.Get("RedirectTo", null);
            Preferences.Remove("RedirectTo");
            string resourceId = Preferences.Get("ResourceId", null);
            Preferences.Remove("ResourceId");
            string contentType = Preferences.Get("ContentType", null);
            Preferences.Remove("ContentType");
            string parentId = Preferences.Get("ParentId", null);
            Preferences.Remove("ParentId");
            // The called methods are not awaited. OnNavigatedTo returns while they run, and their
            // exceptions are not observed here.
            switch (redirectTo)
            {
                case notificationNewTask:
                    RedirectToTasksPageAsync(resourceId, contentType, parentId).ConfigureAwait(true);
                    break;
                case notificationNewContact:
                    OpenDirectoryInboxAsync(resourceId).ConfigureAwait(true);
                    break;
                case notificationAcceptedContact:
                    OpenDirectoryAsync(resourceId).ConfigureAwait(true);
                    break;
                case notificationNewSubfolder:
                    // For a new subfolder the resource id is also passed as the parent id, so the
                    // project lookup targets the subfolder itself.
                    RedirectToTasksPageAsync(resourceId, contentType, resourceId).ConfigureAwait(true);
                    break;
                case notificationDeletedSubfolder:
                    RefreshDataAsync().ConfigureAwait(true);
                    break;
                default:
                    break;
            }
            // The reload flag is also consumed once. If a redirect branch above still holds
            // IsBusy, this extra RefreshDataAsync returns without reloading.
            bool isReload = Preferences.Get("IsReload", false);
            Preferences.Remove("IsReload");
            if (isReload)
                RefreshDataAsync().ConfigureAwait(true);
        }
    }
}
