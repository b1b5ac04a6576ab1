/*
 * Base view model that pages build on: it keeps the signed-in user's access token fresh and loads
 * portfolios, projects and tasks from the repositories. It shapes them into bindable lists, drives
 * the busy spinners and toast messages, and edits the loaded lists when items are created or
 * removed. Each constructor resolves IUnitOfWork from Startup.ServiceProvider. LoadDataAsync calls
 * GetTasksAsync, which calls GetToken and fires the repository requests together. It then turns
 * the responses into DTOs and flattens them into Portfolios, Projects and Tasks. The Update
 * methods read those lists, so they need LoadDataAsync to have filled them first.
 */
using Acr.UserDialogs;
using Application.MobileApp.Configurations;
using Application.MobileApp.DTOs;
using Application.MobileApp.Events;
using Application.Platform.Colors;
using Application.Platform.Helpers;
using Application.Platform.Interfaces.Repositories;
using Application.Shared.Helpers;
using TokenHelpers = Application.Platform.Helpers.TokenHelpers;
using Application.Shared.PortfolioRequests;
using Application.Shared.PortfolioResponses;
using Application.Shared.ProjectRequests;
using Application.Shared.ProjectResponses;
using Application.Shared.TaskRequests;
using Application.Shared.TaskResponses;
using Application.Shared.TokenRequests;
using Domain.Enums;
using Microsoft.Extensions.DependencyInjection;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TaskStatus = Domain.Enums.TaskStatus;

namespace MobileApp.ViewModels
{
    public abstract partial class BaseViewModel : BindableBase
    {
        /// <summary>
        /// Backing field for Tasks; it stays null until LoadDataAsync assigns the flattened task
        /// list.
        /// </summary>
        private List<TaskDTO> _tasks;

        #region Fields...

        /// <summary>
        /// Id of the extra portfolio built by GenerateLastPortfolio; GetProjectsDTO also passes it
        /// into every ProjectDTO it creates.
        /// </summary>
        public readonly string DefaultPortfolioId = "{d3c6d02d-4540-490c-85d5-bfc71ee03351}";
        public readonly string DefaultPortfolioName = "Subcarpetas sin agrupar";
        /// <summary>
        /// Only the first entry is read here, as the id of the single personal project built in
        /// GetPersonalProjectsDTO.
        /// </summary>
        public readonly string[] DefaultProjectsId = new[]
        {
            "{0c367a78-692d-4a19-a1ec-dc3a375b51a9}",
            "{a98937ed-59c2-4fae-bd77-620385e17056}",
            "{08dad855-4ce8-43c1-a29c-cd86975e0b6d}"
        };
        public readonly string DefaultRole = "{e085eb95-acc6-46a9-802f-e073cfb9153f}";
        
        /// <summary>
        /// Set only by the two-argument constructor; it stays null for view models built with the
        /// other constructors.
        /// </summary>
        public IEventAggregator EventAggregator;
        /// <summary>
        /// Null when the parameterless constructor is used.
        /// </summary>
        public INavigationService NavigationService;
        public IUnitOfWork UnitOfWork;

        #endregion Fields...

        #region Properties...

        private bool _isBusy;
        /// <summary>
        /// Like every bool property below, the setter raises PropertyChanged only when the value
        /// actually changes, so repeated assignments cause no extra UI updates.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;

                    RaisePropertyChanged(nameof(IsBusy));
                }
            }
        }

        private bool _isPrincipalActivityIndicatorVisible;
        /// <summary>
        /// Paired with IsPrincipalButtonTextVisible through
        /// SetPrincipalActivityIndicatorVisibility, which keeps the two opposite.
        /// </summary>
        public bool IsPrincipalActivityIndicatorVisible
        {
            get => _isPrincipalActivityIndicatorVisible;
            set
            {
                if (_isPrincipalActivityIndicatorVisible != value)
                {
                    _isPrincipalActivityIndicatorVisible = value;

                    RaisePropertyChanged(nameof(IsPrincipalActivityIndicatorVisible));
                }
            }
        }

        private bool _isPrincipalButtonTextVisible;
        public bool IsPrincipalButtonTextVisible
        {
            get => _isPrincipalButtonTextVisible;
            set
            {
                if (_isPrincipalButtonTextVisible != value)
                {
                    _isPrincipalButtonTextVisible = value;

                    RaisePropertyChanged(nameof(IsPrincipalButtonTextVisible));
                }
            }
        }

        private List<PortfolioDTO> _portfolios;
        /// <summary>
        /// The setter compares by reference, so adding to or removing from the current list raises
        /// no notification; only assigning a new list instance does.
        /// </summary>
        public List<PortfolioDTO> Portfolios
        {
            get => _portfolios;
            set
            {
                if (_portfolios != value)
                {
                    _portfolios = value;

                    RaisePropertyChanged(nameof(Portfolios));
                }
            }
        }

        private List<ProjectDTO> _projects;
        /// <summary>
        /// Flat list of every project across Portfolios, rebuilt by LoadDataAsync;
        /// UpdateTasksInProjects and UpdateCollaboratorsInProject search it by id.
        /// </summary>
        public List<ProjectDTO> Projects
        {
            get => _projects;
            set
            {
                if (_projects != value)
                {
                    _projects = value;

                    RaisePropertyChanged(nameof(Projects));
                }
            }
        }

        /// <summary>
        /// Flat list of every task across Projects, rebuilt by LoadDataAsync after Projects.
        /// </summary>
        public List<TaskDTO> Tasks
        {
            get => _tasks;
            set
            {
                if (_tasks != value)
                {
                    _tasks = value;

                    RaisePropertyChanged(nameof(Tasks));
                }
            }
        }

        private bool _isSecondaryActivityIndicatorVisible;
        public bool IsSecondaryActivityIndicatorVisible
        {
            get => _isSecondaryActivityIndicatorVisible;
            set
            {
                if (_isSecondaryActivityIndicatorVisible != value)
                {
                    _isSecondaryActivityIndicatorVisible = value;

                    RaisePropertyChanged(nameof(IsSecondaryActivityIndicatorVisible));
                }
            }
        }

        private bool _isSecondaryButtonTextVisible;
        public bool IsSecondaryButtonTextVisible
        {
            get => _isSecondaryButtonTextVisible;
            set
            {
                if (_isSecondaryButtonTextVisible != value)
                {
                    _isSecondaryButtonTextVisible = value;

                    RaisePropertyChanged(nameof(IsSecondaryButtonTextVisible));
                }
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification; callers set it before calling one of
        /// the Show*Toast methods, which display whatever it currently holds.
        /// </summary>
        public string ToastMessage { get; set; }
        /// <summary>
        /// Read from UserConfigurations on every access, with no change notification when the
        /// stored user changes.
        /// </summary>
        public string UserEmail => UserConfigurations.Email;
        public string UserFirstName => UserConfigurations.FirstName;
        public string UserFullName => UserConfigurations.FullName;

        #endregion Properties...

        #region Constructors...

        /// <summary>
        /// GetService returns null if IUnitOfWork is not registered, and every later repository
        /// call goes through UnitOfWork.
        /// </summary>
        public BaseViewModel()
        {
            UnitOfWork = Startup.ServiceProvider.GetService<IUnitOfWork>();

            InitializeProperties();
        }

        public BaseViewModel(INavigationService navigationService)
        {
            UnitOfWork = Startup.ServiceProvider.GetService<IUnitOfWork>();

            NavigationService = navigationService;

            InitializeProperties();
        }

        public BaseViewModel(IEventAggregator eventAggregator, INavigationService navigationService)
        {
            UnitOfWork = Startup.ServiceProvider.GetService<IUnitOfWork>();

            EventAggregator = eventAggregator;
            NavigationService = navigationService;

            InitializeProperties();
        }

        #endregion Constructors...

        #region Methods...

        /// <summary>
        /// Returns the stored token unchanged while it is valid. Once it has expired, it asks the
        /// token repository for a new one with the stored refresh token. On a non-OK response it
        /// returns null and leaves the stored token as it was; on success it stores and returns the
        /// new token.
        /// </summary>
        public async Task<string> GetToken()
        {
            var isTokenExpired = TokenHelpers.IsExpired(UserConfigurations.Token);

            if (isTokenExpired)
            {
                var request = new GenerateTokenRequest(UserConfigurations.RefreshToken);

                // ConfigureAwait(true) resumes on the captured context, which LoadDataAsync relies
                // on because it assigns bound properties after awaiting.
                var (responseCodeType, message) = await UnitOfWork.TokenRepository.GenerateTokenAsync(request).ConfigureAwait(true);

                if (responseCodeType != APIResponseCodeType.OK) return null;

                UserConfigurations.Token = message.ToString();
            }

            return UserConfigurations.Token;
        }

        /// <summary>
        /// Resets Portfolios to an empty list, fetches the data, then rebuilds Portfolios, Projects
        /// and Tasks in that order, because each flat list is derived from the one before it.
        /// </summary>
        public async Task LoadDataAsync(TaskStatus taskState, bool isPersonalView)
        {
            Portfolios = new List<PortfolioDTO>();

            var responses = await GetTasksAsync(taskState, isPersonalView).ConfigureAwait(true);

            // The array holds two or three results in the order GetTasksAsync queued them: 0
            // portfolios, 1 projects, 2 personal tasks (personal view only).
            var statusCodeIsOk = responses.All(e => e.responseCodeType == APIResponseCodeType.OK);

            // On any non-OK result the method shows the toast and returns. Portfolios stays as the
            // empty list assigned above, while Projects and Tasks keep their previous values.
            if (!statusCodeIsOk)
            {
                ToastMessage = "Por el momento no es posible recuperar las tareas";
                ShowDangerToast();

                return;
            }

            // GetPortfoliosDTO turns a null collection into an empty list, so a missing portfolio
            // payload yields only the default portfolio.
            var portfolioResponses = DeserializationHelpers.DeserializeData<IReadOnlyCollection<GetPortfolioResponse>>(responses[0].message);
            var portfolios = GetPortfoliosDTO(portfolioResponses);

            // The default portfolio is appended last, so portfolios.Last() below always refers to
            // it.
            var lastPortfolio = GenerateLastPortfolio();
            portfolios.Add(lastPortfolio);

            var projectResponses = DeserializationHelpers.DeserializeData<IReadOnlyCollection<GetProjectResponse>>(responses[1].message);
            // Every returned project goes under the default portfolio; GetProjectsDTO builds each
            // one with DefaultPortfolioId and DefaultPortfolioName.
            portfolios.Last().Projects = GetProjectsDTO(projectResponses);

            if (isPersonalView)
            {
                var taskResponses = DeserializationHelpers.DeserializeData<IReadOnlyCollection<GetTaskResponse>>(responses[2].message);
                // Returns a collection holding one project, which gathers all the personal tasks.
                var projectsDTO = GetPersonalProjectsDTO(portfolios.Last(), taskResponses);

                foreach (var project in projectsDTO)
                {
                    portfolios.Last().Projects.Add(project);
                    portfolios.Last().RefreshCount();
                }
            }

            // Runs in both views, so the default portfolio's count also covers the shared projects
            // when no personal project was added.
            portfolios.Last().RefreshCount();

            // New list instances are assigned so the reference-comparing setters raise
            // PropertyChanged even if the contents match the previous load.
            Portfolios = new List<PortfolioDTO>(portfolios);
            var projects = LoadProjects(Portfolios);
            Projects = new List<ProjectDTO>(projects);
            var tasks = LoadTasks(Projects);
            Tasks = tasks;
        }

        /// <summary>
        /// Concatenates each project's Tasks in project order; the loop variable named portfolio
        /// holds a project and project holds a task.
        /// </summary>
        private List<TaskDTO> LoadTasks(IReadOnlyCollection<ProjectDTO> projects)
        {
            var projectsTasks = new List<TaskDTO>();

            foreach (var portfolio in projects)
            {
                foreach (var project in portfolio.Tasks)
                {
                    projectsTasks.Add(project);
                }
            }

            return projectsTasks;
        }

        /// <summary>
        /// Concatenates each portfolio's Projects in portfolio order. With the loading in
        /// LoadDataAsync, only the last (default) portfolio contributes projects.
        /// </summary>
        private List<ProjectDTO> LoadProjects(IReadOnlyCollection<PortfolioDTO> portfolios)
        {
            var projects = new List<ProjectDTO>();

            foreach (var portfolio in portfolios)
            {
                foreach (var project in portfolio.Projects)
                {
                    projects.Add(project);
                }
            }

            return projects;
        }

        /// <summary>
        /// Builds one project owned by the current user, placed in the given portfolio with its
        /// options button hidden. GenerateTasksDTO fills its Tasks from the task responses, and
        /// RefreshCount then updates its counts.
        /// </summary>
        private Collection<ProjectDTO> GetPersonalProjectsDTO(PortfolioDTO lastPortfolio, IReadOnlyCollection<GetTaskResponse> personalTasks)
        {
            var personalProjectsDTO = new Collection<ProjectDTO>();

            var creator = new CollaboratorDTO(UserConfigurations.FullName, UserConfigurations.Id);

            var personalProject = new ProjectDTO
            {
                Creator = creator.Clone(),
                CreatorId = UserConfigurations.Id,
                Id = DefaultProjectsId[0],
                IsOptionsButtonVisible = false,
                Name = "Tareas sin subcarpeta",
                PortfolioId = lastPortfolio.Id,
                PortfolioName = lastPortfolio.Name,
                ProjectCollaborators = new ObservableCollection<ProjectCollaboratorDTO>(),
                Tasks = new ObservableCollection<TaskDTO>()
            };
            personalProject.GenerateTasksDTO(personalTasks);
            personalProject.RefreshCount();

            personalProjectsDTO.Add(personalProject);

            return personalProjectsDTO;
        }

        /// <summary>
        /// Returns an empty list for a null input instead of failing.
        /// </summary>
        private List<ProjectDTO> GetProjectsDTO(IReadOnlyCollection<GetProjectResponse> projects)
        {
            var projectsDTO = new List<ProjectDTO>();
            
            if (projects == null) return projectsDTO;

            foreach (var project in projects)
            {
                var projectDTO = new ProjectDTO(project, DefaultPortfolioId, DefaultPortfolioName);
                
                projectsDTO.Add(projectDTO);
            }

            return projectsDTO;
        }

        /// <summary>
        /// Gets the token once, then starts all repository calls without awaiting each, so they run
        /// concurrently. The personal view queues three requests (portfolios, projects, tasks) and
        /// the shared view queues two. The status flag is true for every status except Completed:
        /// for example, Completed gives false and any other status gives true.
        /// </summary>
        private async Task<(APIResponseCodeType responseCodeType, object message)[]> GetTasksAsync(TaskStatus taskState, bool isPersonalView)
        {
            var token = await GetToken().ConfigureAwait(true);

            var collection = new Collection<Task<(APIResponseCodeType, object)>>();

            if (isPersonalView)
            {
                var isCompleted = taskState.Equals(TaskStatus.Completed) ? true : false;

                var getPortfoliosByStatusRequest = new GetPersonalPortfoliosByStatusRequest(!isCompleted);
                // A null id is passed, so the request is not limited to a single portfolio.
                var getProjectsByPortfolioIdAndStatusRequest = new GetPersonalProjectsByPortfolioIdAndStatusRequest(null, !isCompleted);
                var getTasksByProjectIdAndStatusRequest = new GetPersonalTasksByProjectIdAndStatusRequest(null, !isCompleted);

                collection.Add(UnitOfWork.PortfolioRepository.GetPersonalPortfoliosByStatusAsync(getPortfoliosByStatusRequest, token));
                collection.Add(UnitOfWork.ProjectRepository.GetPersonalProjectsByPortfolioIdAndStatusAsync(getProjectsByPortfolioIdAndStatusRequest, token));
                collection.Add(UnitOfWork.TaskRepository.GetPersonalTasksByProjectIdAndStatusAsync(getTasksByProjectIdAndStatusRequest, token));
            }
            else
            {
                var getPortfoliosByStatusRequest = new GetSharedPortfoliosByStatusRequest(!taskState.Equals(TaskStatus.Completed));
                var getProjectsByPortfolioIdAndStatusRequest = new GetSharedProjectsByPortfolioIdAndStatusRequest(null, !taskState.Equals(TaskStatus.Completed));
                
                collection.Add(UnitOfWork.PortfolioRepository.GetSharedPortfoliosByStatusAsync(getPortfoliosByStatusRequest, token));
                collection.Add(UnitOfWork.ProjectRepository.GetSharedProjectsByPortfolioIdAndStatusAsync(getProjectsByPortfolioIdAndStatusRequest, token));
            }

            // WhenAll returns results in the order queued, which LoadDataAsync indexes into. If
            // any request throws, the await rethrows, so LoadDataAsync receives the exception
            // instead of showing its toast.
            return await Task.WhenAll(collection).ConfigureAwait(true);
        }

        /// <summary>
        /// Maps each portfolio response to a PortfolioDTO in the order received; a null input gives
        /// an empty list.
        /// </summary>
        private List<PortfolioDTO> GetPortfoliosDTO(IReadOnlyCollection<GetPortfolioResponse> portfolios)
        {
            var portfoliosDTO = new List<PortfolioDTO>();

            if (portfolios == null) return portfoliosDTO;

            foreach (var portfolio in portfolios)
            {
                var portfolioDTO = new PortfolioDTO(portfolio);

                portfoliosDTO.Add(portfolioDTO);
            }

            return portfoliosDTO;
        }

        /// <summary>
        /// Creates the extra portfolio owned by the current user, with its options button hidden
        /// and an empty project list that LoadDataAsync replaces afterwards.
        /// </summary>
        private PortfolioDTO GenerateLastPortfolio()
        {
            var lastPortfolio = new PortfolioDTO
            {
                Creator = new CollaboratorDTO(UserConfigurations.FullName, UserConfigurations.Id),
                CreatorId = UserConfigurations.Id,
                Id = DefaultPortfolioId,
                IsOptionsButtonVisible = false,
                Name = DefaultPortfolioName,
                Projects = new List<ProjectDTO>()
            };

            return lastPortfolio;
        }

        /// <summary>
        /// Shows the spinner and hides the button text, or the reverse, so that at any time only
        /// one of the two is visible.
        /// </summary>
        public void SetPrincipalActivityIndicatorVisibility(bool isVisible)
        {
            IsPrincipalActivityIndicatorVisible = isVisible;
            IsPrincipalButtonTextVisible = !isVisible;
        }

        public void SetSecondaryActivityIndicatorVisibility(bool isVisible)
        {
            IsSecondaryActivityIndicatorVisible = isVisible;
            IsSecondaryButtonTextVisible = !isVisible;
        }

        /// <summary>
        /// ToastConfig.DefaultBackgroundColor is a static setting, so the chosen color stays in
        /// effect for later toasts until another Show*Toast method changes it.
        /// </summary>
        public void ShowDangerToast()
        {
            ToastConfig.DefaultBackgroundColor = ToastColors.DangerToastColor;
            UserDialogs.Instance.Toast(ToastMessage);
        }

        public void ShowSuccessToast()
        {
            ToastConfig.DefaultBackgroundColor = ToastColors.SuccessToastColor;
            UserDialogs.Instance.Toast(ToastMessage);
        }

        public void ShowWarningToast()
        {
            ToastConfig.DefaultBackgroundColor = ToastColors.WarningToastColor;
            UserDialogs.Instance.Toast(ToastMessage);
        }

        /// <summary>
        /// Finds the portfolio whose Id equals the project's PortfolioId, then adds the project for
        /// Create or removes it for any other option. The list is changed in place, so Portfolios
        /// raises no notification, and the flat Projects list is not updated. Portfolios must have
        /// been assigned first, because a null list throws here.
        /// </summary>
        public PortfolioDTO UpdateProjectsInPortfolios(ProjectDTO projectToAdd, UpdateType option)
        {
            if (projectToAdd == null) return null;

            var portfolio = Portfolios.FirstOrDefault(e => e.Id.Equals(projectToAdd.PortfolioId));

            if (portfolio == null) return null;

            if (option == UpdateType.Create) portfolio.Projects.Add(projectToAdd);
            else portfolio.Projects.Remove(projectToAdd);

            return portfolio;
        }

        /// <summary>
        /// Same pattern applied to projects: it finds the project by the task's ProjectId and adds
        /// or removes the task in place, without updating Tasks. Unlike the method above, it has no
        /// null guard, so taskToAdd and Projects must both be non-null.
        /// </summary>
        public ProjectDTO UpdateTasksInProjects(TaskDTO taskToAdd, UpdateType option)
        {
            var project = Projects.Find(e => e.Id.Equals(taskToAdd.ProjectId));

            if (project == null) return null;

            if (option == UpdateType.Create) project.Tasks.Add(taskToAdd);
            else project.Tasks.Remove(taskToAdd);

            return project;
        }

        /// <summary>
        /// For Create it adds the collaborator and increments CollaboratorsCount. Otherwise it
        /// removes the collaborator whose Id equals the upload's UserContactId and decrements the
        /// count. The icon is shown only while the count is above zero: for example, removing one
        /// collaborator from a count of 1 gives 0 and hides the icon.
        /// </summary>
        public ProjectDTO UpdateCollaboratorsInProject(CollaboratorUploadDTO projectToAdd)
        {
            var project = Projects.Find(e => e.Id.Equals(projectToAdd.ProjectId));

            if (project == null) return null;
            
            if (projectToAdd.UpdateType == UpdateType.Create)
            {
                project.ProjectCollaborators.Add(projectToAdd.ProjectCollaborator);

                project.CollaboratorsCount = project.CollaboratorsCount + 1;

                project.IsCollaboratorIconVisible = project.CollaboratorsCount > 0;

            }
            else
            {
                var projectToRemove = project.ProjectCollaborators.FirstOrDefault(e => e.Id.Equals(projectToAdd.ProjectCollaborator.UserContactId));

                project.ProjectCollaborators.Remove(projectToRemove);

                project.CollaboratorsCount = project.CollaboratorsCount - 1;

                project.IsCollaboratorIconVisible = project.CollaboratorsCount > 0;
            }

            return project;
        }       

        /// <summary>
        /// Button text starts visible while both spinners keep their default false, matching the
        /// idle state that the Set*ActivityIndicatorVisibility methods restore.
        /// </summary>
        private void InitializeProperties()
        {
            IsPrincipalButtonTextVisible = true;
            IsSecondaryButtonTextVisible = true;
        }
        
        #endregion Methods...
    }
}
