/*
 * Backs a popup form that either creates a new project (shown to users as a subfolder) or edits an
 * existing one: its name, its containing portfolio folder and its collaborators. OnNavigatedTo
 * picks the mode from the navigation parameters and fills the form. Folder, collaborator and role
 * pickers open as other popups by navigation, and their choices come back through event-aggregator
 * events that this view model subscribes to. SaveFolderAsync checks the name, then runs
 * AddProjectAsync or UpdateProjectAsync, which call the repository and publish events carrying the
 * result. In edit mode each collaborator change is published at once, and a delete is also sent to
 * the server; in create mode collaborators are only collected and sent as invitations with the
 * create request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Xamarin.Essentials;
using Microsoft.AppCenter.Analytics;
using MobileApp.ViewModels;
using Domain.Enums;
using Application.MobileApp.DTOs;
using Application.MobileApp.Configurations;
using Application.MobileApp.Enums;
using Application.MobileApp.Events;
using Application.Platform.Colors;
using Application.Shared.BaseResponses;
using Application.Shared.Helpers;
using Application.Shared.ProjectCollaboratorRequests;
using Application.Shared.ProjectRequests;
using Application.Shared.ProjectResponses;
using Application.Shared.TaskRequests;
using Application.Shared.TaskResponses;

namespace MobileApp.SharedPopupsViewModels
{
    public class ProjectFormViewModel : BaseProjectViewModel, INavigatedAware
    {
        #region Fields

        Color _addInvitationButtonColor;
        List<PortfolioDTO> _foldersForProjects;
        /// <summary>
        /// Set on the first OnNavigatedTo, so later calls take the unsubscribe branch instead of
        /// filling the form again.
        /// </summary>
        bool _isEdited;
        bool _isFolderForProjectSelected;
        bool _isFolderForProjectSelectorVisible;
        /// <summary>
        /// True in create mode. It decides which save path runs and whether collaborator changes
        /// are published right away or only collected for invitations.
        /// </summary>
        bool _isNew;
        string _name;
        ObservableCollection<ProjectCollaboratorDTO> _projectCollaborators;
        /// <summary>
        /// Backing list that OnNavigatedTo and SetSelectedFolderForProjectOption search by Id to
        /// resolve a folder.
        /// </summary>
        List<PortfolioDTO> _folderForProjects;
        string _selectedFolderText;
        Color _selectedFolderTextColor;
        /// <summary>
        /// Collaborator whose role picker was opened last, kept by OpenRoleOptionPickerAsync.
        /// </summary>
        ProjectCollaboratorDTO _selectedProjectCollaborator;
        PortfolioDTO _selectedFolder;
        string _title;
        #endregion

        #region Propiedades

        /// <summary>
        /// Define el color de fondo del botón de añadir colaboradores
        /// </summary>
        public Color AddInvitationButtonColor
        {
            get => _addInvitationButtonColor;

            set
            {
                // Notifies only when the value really changes, so re-assigning the same value does
                // not refresh bound views; the other properties follow the same pattern.
                if (_addInvitationButtonColor != value)
                {
                    _addInvitationButtonColor = value;

                    RaisePropertyChanged(nameof(AddInvitationButtonColor));
                }
            }
        }

        /// <summary>
        /// Las carpetas contenedoras disponibles para un proyecto
        /// </summary>
        public List<PortfolioDTO> FolderForProjects
        {
            get => _folderForProjects;

            set
            {
                // List comparison is by reference, so assigning a new list with the same folders
                // still raises the notification.
                if (_folderForProjects != value)
                {
                    _folderForProjects = value;

                    RaisePropertyChanged(nameof(FolderForProjects));
                }
            }
        }

        /// <summary>
        /// Define si se ha seleccionado la carpeta contenedora
        /// </summary>
        public bool IsFolderForProjectSelected
        {
            get => _isFolderForProjectSelected;

            set
            {
                if (_isFolderForProjectSelected != value)
                {
                    _isFolderForProjectSelected = value;

                    RaisePropertyChanged(nameof(IsFolderForProjectSelected));
                }
            }
        }

        /// <summary>
        /// Define si el selector de la carpeta contenedora es visible
        /// </summary>
        public bool IsFolderForProjectSelectorVisible
        {
            get => _isFolderForProjectSelectorVisible;

            set
            {
                if (_isFolderForProjectSelectorVisible != value)
                {
                    _isFolderForProjectSelectorVisible = value;

                    RaisePropertyChanged(nameof(IsFolderForProjectSelectorVisible));
                }
            }
        }

        /// <summary>
        /// Nombre de la subcarpeta
        /// </summary>
        public string Name
        {
            get => _name;

            set
            {
                if (_name != value)
                {
                    _name = value;

                    RaisePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Define los colaboradores del proyecto
        /// </summary>
        public ObservableCollection<ProjectCollaboratorDTO> ProjectCollaborators
        {
            get => _projectCollaborators;

            set
            {
                if (_projectCollaborators != value)
                {
                    // CleanInputs replaces this collection rather than clearing it, and this
                    // notification is what makes bound views pick up the new instance.
                    _projectCollaborators = value;

                    RaisePropertyChanged(nameof(ProjectCollaborators));
                }
            }
        }

        /// <summary>
        /// Define la carpeta que contendrá al proyecto
        /// </summary>
        public PortfolioDTO SelectedFolder
        {
            get => _selectedFolder;

            set
            {
                if (_selectedFolder != value)
                {
                    _selectedFolder = value;

                    RaisePropertyChanged(nameof(SelectedFolder));

                    // Keeps the folder field's flag, label and color in step with the selection:
                    // null restores the placeholder in the secondary color, and a folder shows its
                    // name in the primary color.
                    if (value == null)
                    {
                        IsFolderForProjectSelected = false;
                        SelectedFolderText = "Seleccionar carpeta";
                        SelectedFolderTextColor = TextColors.SecondaryTextColor;
                    }
                    else
                    {
                        IsFolderForProjectSelected = true;
                        SelectedFolderText = value.Name;
                        SelectedFolderTextColor = TextColors.PrimaryTextColor;
                    }
                }
            }
        }

        /// <summary>
        /// El texto seleccionado del campo de la carpeta contenedora
        /// </summary>
        public string SelectedFolderText
        {
            get => _selectedFolderText;

            set
            {
                if (_selectedFolderText != value)
                {
                    _selectedFolderText = value;

                    RaisePropertyChanged(nameof(SelectedFolderText));
                }
            }
        }

        /// <summary>
        /// El color del texto seleccionado del campo de la carpeta contenedora
        /// </summary>
        public Color SelectedFolderTextColor
        {
            get => _selectedFolderTextColor;

            set
            {
                if (_selectedFolderTextColor != value)
                {
                    _selectedFolderTextColor = value;

                    RaisePropertyChanged(nameof(SelectedFolderTextColor));
                }
            }
        }

        /// <summary>
        /// Define el título de la ventana emergente
        /// </summary>
        public string Title
        {
            get => _title;

            set
            {
                if (_title != value)
                {
                    _title = value;

                    RaisePropertyChanged(nameof(Title));
                }
            }
        }

        #endregion

        #region Commands

        public DelegateCommand<ProjectCollaboratorDTO> DeleteProjectCollaboratorAsyncCommand { get; private set; }

        public DelegateCommand OpenCollaboratorPickerAsyncCommand { get; private set; }

        public DelegateCommand OpenFolderForProjectOptionPickerAsyncCommand { get; private set; }

        public DelegateCommand<ProjectCollaboratorDTO> OpenRoleOptionPickerAsyncCommand { get; private set; }

        public DelegateCommand SaveFolderAsyncCommand { get; set; }

        /// <summary>
        /// Hace que el botón de añadir colaboradores cambie de color con un estilo de foco
        /// </summary>
        public DelegateCommand SetColorFocusedOnAddInvitationButtonCommand { get; private set; }

        /// <summary>
        /// Hace que el botón de añadir colaboradores cambie de color con un estilo de no foco
        /// </summary>
        public DelegateCommand SetColorUnfocusedOnAddInvitationButtonCommand { get; private set; }

        #endregion

        #region class constructor

        public ProjectFormViewModel(IEventAggregator eventAggregator, INavigationService navigationService)
            : base(eventAggregator, navigationService)
        {
            // Only commands and defaults are set up here; the mode and the data arrive later
            // through OnNavigatedTo.
            InitializeCommands();
            InitializeProperties();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Handler for AddCollaboratorsInListEvent. In edit mode each incoming collaborator is
        /// published as a Creation update for the selected project before it is added; in create
        /// mode it is only added locally, and GenerateNewProjectInvitationsRequest later turns it
        /// into an invitation.
        /// </summary>
        void AddCollaboratorInList(ObservableCollection<ProjectCollaboratorDTO> projectCollaborators)
        {
            foreach (ProjectCollaboratorDTO projectCollaborator in projectCollaborators)
            {
                if (!_isNew)
                {
                    CollaboratorUploadDTO collaboratorToUpdate = new(SelectedProject.Id, projectCollaborator, UpdateType.Creation);
                    EventAggregator.GetEvent<CollaboratorAdditionEvent>().Publish(collaboratorToUpdate);
                }

                ProjectCollaborators.Add(projectCollaborator);
            }
        }

        async Task AddProjectAsync()
        {
            // AddProjectAsync is reached only from SaveFolderAsync's create branch.
            string token = await GetToken().ConfigureAwait(true);
            Collection<CreateProjectInvitationRequest> projectInvitationRequests = new ();
            // The default folder and no folder are both sent as a null parent; any other folder is
            // sent by its Id.
            string parentPortfolioId = SelectedFolder == null || SelectedFolder.Id == DefaultPortfolioId ? null : SelectedFolder.Id;
                
            // Invitations are built from the collaborators gathered in the form, because nothing
            // was sent for them while the form was open.
            if (_isNew)
            {
                projectInvitationRequests = GenerateNewProjectInvitationsRequest();
            }

            CreateProjectRequest createProjectRequest = new (
                _name,
                parentPortfolioId,
                projectInvitationRequests);

            (APIResponseCodeType code, object metaData) = await UnitOfWork.ProjectRepository.CreateAsync(createProjectRequest, token).ConfigureAwait(true);

            // On failure a toast is shown and nothing is published or cleared; SaveFolderAsync
            // still navigates back afterwards.
            if (!code.Equals(APIResponseCodeType.Ok))
            {
                ToastMessage = "Por el momento no es posible crear la subcarpeta";

                ShowDangerToast();

                return;
            }

            // The response supplies the server-assigned Id used for the local project below.
            CreateProjectResponse createProjectResponse = DeserializationHelpers.DeserializeData<CreateProjectResponse>(metaData);
                
            // Builds the local copy of the new project. Count is the collaborator count as text,
            // so three collaborators give "3". The folder falls back to the default portfolio's id
            // and name, unlike the request, which sends null for it. Collaborators are copied into
            // a separate collection from the form's list.
            ProjectDTO projectDTO = new ()
            {
                Count = ProjectCollaborators.Count.ToString(),
                Creator = new CollaboratorDTO(UserConfigurations.FullName, UserConfigurations.Id),
                CreatorId = UserConfigurations.Id,
                Id = createProjectResponse.Id,
                IsNotificationIndicatorVisible = true,
                IsOptionsButtonVisible = true,
                IsVisible = true,
                Name = Name,
                PortfolioId = _selectedFolder?.Id ?? DefaultPortfolioId,
                PortfolioName = _selectedFolder?.Name ?? DefaultPortfolioName,
                ProjectCollaborators = new ObservableCollection<ProjectCollaboratorDTO>(ProjectCollaborators),
                Tasks = new ObservableCollection<TaskDTO>(),
                IsCollaboratorIconVisible = ProjectCollaborators.Count > 0
            };

            // Hands the new project to subscribers of ProjectAdditionEvent before the form inputs
            // are reset.
            EventAggregator.GetEvent<ProjectAdditionEvent>().Publish(projectDTO);

            CleanInputs();
                
            ToastMessage = "Subcarpeta creada correctamente";

            ShowSuccessToast();

            // The analytics property is keyed by the user's id, with the full name as its value.
            Analytics.TrackEvent(
                "createProject",
                new Dictionary<string, string> { { UserConfigurations.Id, UserConfigurations.FullName } });
        }

        /// <summary>
        /// Resets the name and swaps in a new empty collaborator list, leaving the selected folder
        /// as it is.
        /// </summary>
        void CleanInputs()
        {
            Name = null;
            ProjectCollaborators = new ObservableCollection<ProjectCollaboratorDTO>();
        }

        /// <summary>
        /// Asks for confirmation first; the message warns that the collaborator's tasks as assignee
        /// go back to their creator.
        /// </summary>
        async Task DeleteProjectCollaboratorAsync(ProjectCollaboratorDTO projectCollaborator)
        {
            string message = "¿Estás seguro de querer eliminar a este colaborador?, las tareas del colaborador como responsable pasarán a su creador";

            bool confirmDeleteCollaborator = await UserDialogs.Instance.ConfirmAsync(message, "Eliminar colaborador", "Eliminar", "Cancelar").ConfigureAwait(true);

            if (!confirmDeleteCollaborator)
            {
                return;
            }

            // In edit mode the removal goes to the server at once, as a request for this project
            // holding only the list of ids to remove; the other two arguments are null.
            if (!_isNew)
            {
                Collection<string> projectCollaboratorsToDelete = new ()
                {
                    projectCollaborator.Id
                };
                    
                string token = await GetToken().ConfigureAwait(true);

                UpdateProjectCollaboratorsByProjectIdRequest updateProjectIdRequest = new UpdateProjectCollaboratorsByProjectIdRequest(
                    SelectedProject.Id,
                    projectCollaboratorsToDelete,
                    null,
                    null);

                (APIResponseCodeType code, _) = await UnitOfWork.ProjectCollaboratorRepository.UpdateProjectCollaboratorsByProjectIdAsync(updateProjectIdRequest, token).ConfigureAwait(true);

                // If the server refuses, the collaborator stays in the list and no event is
                // published.
                if (!code.Equals(APIResponseCodeType.Ok))
                {
                    ToastMessage = "Por el momento no es posible eliminar al colaborador";

                    ShowDangerToast();

                    return;
                }
            }

            if (!_isNew)
            {
                // Copies Id into UserContactId, so the published collaborator carries its id in
                // the field that DeleteCollaboratorInList matches against.
                projectCollaborator.UserContactId = projectCollaborator.Id;

                CollaboratorUploadDTO collaboratorToUpdate = new(SelectedProject.Id, projectCollaborator, UpdateType.Delete);
                EventAggregator.GetEvent<CollaboratorAdditionEvent>().Publish(collaboratorToUpdate);
            }

            // Removed locally in both modes; in create mode this just keeps the collaborator out
            // of the invitations.
            ProjectCollaborators.Remove(projectCollaborator);
        }

        /// <summary>
        /// Handler for DeleteCollaboratorInListEvent. Each incoming collaborator's UserContactId is
        /// matched against the Id of the form's collaborators.
        /// </summary>
        void DeleteCollaboratorInList(ObservableCollection<ProjectCollaboratorDTO> projectCollaborators)
        {
            foreach (ProjectCollaboratorDTO collaborator in projectCollaborators)
            {
                // With no match, Remove receives null and the list is left unchanged; more than
                // one match makes SingleOrDefault throw.
                ProjectCollaboratorDTO projectCollaboratorToRemove = ProjectCollaborators.SingleOrDefault(e => e.Id.Equals(collaborator.UserContactId));
                ProjectCollaborators.Remove(projectCollaboratorToRemove);

                if (!_isNew)
                {
                    CollaboratorUploadDTO collaboratorToUpdate = new(SelectedProject.Id, collaborator, UpdateType.Delete);
                    EventAggregator.GetEvent<CollaboratorAdditionEvent>().Publish(collaboratorToUpdate);
                }
            }
        }

        /// <summary>
        /// One invitation per collaborator in the form, carrying the role id and UserContactId; an
        /// empty form gives an empty collection.
        /// </summary>
        Collection<CreateProjectInvitationRequest> GenerateNewProjectInvitationsRequest()
        {
            Collection<CreateProjectInvitationRequest> ProjectInvitationsToCreate = new ();

            foreach (ProjectCollaboratorDTO projectCollaborator in _projectCollaborators)
            {
                CreateProjectInvitationRequest createProjectInvitationRequest = new CreateProjectInvitationRequest(projectCollaborator.Role.Id, projectCollaborator.UserContactId);

                ProjectInvitationsToCreate.Add(createProjectInvitationRequest);
            }

            return ProjectInvitationsToCreate;
        }

        /// <summary>
        /// Compares the saved project's collaborators with the form's list by Id. Ids found only in
        /// the saved project are returned: saved {A, B} and form {B, C} give {A}.
        /// </summary>
        IReadOnlyCollection<string> GetProjectCollaboratorsToDelete()
        {
            Collection<string> projectCollaboratorsToDelete = new ();

            foreach (ProjectCollaboratorDTO projectCollaborator in SelectedProject.ProjectCollaborators)
            {
                if (!_projectCollaborators.Any(e => e.Id.Equals(projectCollaborator.Id)))
                {
                    projectCollaboratorsToDelete.Add(projectCollaborator.Id);
                }
            }

            return projectCollaboratorsToDelete;
        }

        /// <summary>
        /// Same comparison as GetProjectCollaboratorsToDelete, but it returns the dropped
        /// collaborators' UserContactId values instead of their Id.
        /// </summary>
        IReadOnlyCollection<string> GetCollaboratorsToUpdateTasks()
        {
            Collection<string> projectCollaboratorsToUpdateTasks = new ();

            foreach (ProjectCollaboratorDTO collaborator in SelectedProject.ProjectCollaborators)
            {
                if (!_projectCollaborators.Any(e => e.Id.Equals(collaborator.Id)))
                {
                    projectCollaboratorsToUpdateTasks.Add(collaborator.UserContactId);
                }
            }

            return projectCollaboratorsToUpdateTasks;
        }

        /// <summary>
        /// Collaborators present in both lists whose role id differs produce a request with the
        /// role chosen in the form. For example, B saved with role 1 and set to role 2 in the form
        /// gives (B, 2).
        /// </summary>
        IReadOnlyCollection<UpdateProjectCollaboratorRequest> GetProjectCollaboratorsToUpdate()
        {
            Collection<UpdateProjectCollaboratorRequest> updateProjectCollaboratorRequests = new ();

            foreach (ProjectCollaboratorDTO projectCollaborator in SelectedProject.ProjectCollaborators)
            {
                ProjectCollaboratorDTO projectCollaboratorFound = _projectCollaborators.FirstOrDefault(e => e.Id.Equals(projectCollaborator.Id));

                if (projectCollaboratorFound != null && !projectCollaboratorFound.Role.Id.Equals(projectCollaborator.Role.Id))
                {
                    UpdateProjectCollaboratorRequest updateProjectCollaboratorRequest = new UpdateProjectCollaboratorRequest(
                        projectCollaboratorFound.Id,
                        projectCollaboratorFound.Role.Id);

                    updateProjectCollaboratorRequests.Add(updateProjectCollaboratorRequest);
                }
            }

            return updateProjectCollaboratorRequests;
        }

        /// <summary>
        /// The reverse comparison: form collaborators missing from the saved project become
        /// invitations. Saved {A, B} and form {B, C} give an invitation for C.
        /// </summary>
        IReadOnlyCollection<CreateProjectInvitationRequest> GetProjectInvitationsToCreate()
        {
            Collection<CreateProjectInvitationRequest> createProjectInvitationRequests = new ();

            foreach (ProjectCollaboratorDTO projectCollaborator in _projectCollaborators)
            {
                if (!SelectedProject.ProjectCollaborators.Any(e => e.Id.Equals(projectCollaborator.Id)))
                {
                    CreateProjectInvitationRequest createProjectInvitationRequest = new CreateProjectInvitationRequest(
                        projectCollaborator.Role.Id,
                        projectCollaborator.UserContactId);

                    createProjectInvitationRequests.Add(createProjectInvitationRequest);
                }
            }

            return createProjectInvitationRequests;
        }

        private void InitializeCommands()
        {
            // Each async method runs from an async lambda that DelegateCommand does not await, so
            // overlapping runs are guarded inside the methods through IsBusy where the method
            // checks it.
            DeleteProjectCollaboratorAsyncCommand = new DelegateCommand<ProjectCollaboratorDTO>(async (projectCollaborator) =>
                await DeleteProjectCollaboratorAsync(projectCollaborator).ConfigureAwait(true));

            OpenCollaboratorPickerAsyncCommand = new DelegateCommand(async () => await OpenCollaboratorPickerAsync().ConfigureAwait(true));

            OpenFolderForProjectOptionPickerAsyncCommand = new DelegateCommand(async () => await OpenFolderForProjectOptionPickerAsync().ConfigureAwait(true));

            OpenRoleOptionPickerAsyncCommand = new DelegateCommand<ProjectCollaboratorDTO>(async (projectCollaborator) =>
                await OpenRoleOptionPickerAsync(projectCollaborator).ConfigureAwait(true));

            SaveFolderAsyncCommand = new DelegateCommand(async () => await SaveFolderAsync().ConfigureAwait(true));
        }

        /// <summary>
        /// Define los eventos a escuchar
        /// </summary>
        private void InitializeEvents()
        {
            // Subscribed each time the collaborator picker opens, and removed in OnNavigatedTo
            // once the form has been filled.
            EventAggregator.GetEvent<AddCollaboratorsInListEvent>().Subscribe(AddCollaboratorInList);
            EventAggregator.GetEvent<DeleteCollaboratorInListEvent>().Subscribe(DeleteCollaboratorInList);
        }

        /// <summary>
        /// Define el estado inicial de las propiedades de la vista
        /// </summary>
        private void InitializeProperties()
        {
            // SelectedFolder stays null here, so the placeholder text and color are set directly
            // to match what its setter would show for null.
            _foldersForProjects = new List<PortfolioDTO>();

            AddInvitationButtonColor = TextColors.SecondaryTextColor;

            ProjectCollaborators = new ObservableCollection<ProjectCollaboratorDTO>();

            SelectedFolderText = "Seleccionar carpeta";

            SelectedFolderTextColor = TextColors.SecondaryTextColor;

            // Tasks belongs to the base view model and starts out empty.
            Tasks = new List<TaskDTO>();
        }

        void MoveProject(string targetPortfolioId)
        {
            // Publishes the target folder id together with the current project, which has not yet
            // been updated locally.
            ProjectMoveDTO projectMoveDTO = new (targetPortfolioId, SelectedProject);
            EventAggregator.GetEvent<ProjectMoveEvent>().Publish(projectMoveDTO);
        }

        void MoveProjectFromPortfolioWithManyProjects()
        {
        }

        private async Task OpenFolderForProjectOptionPickerAsync()
        {
            // Only folders created by the current user are offered, sorted by each option's Value.
            Collection<SingleOptionDTO> folderForProjects = new ();

            foreach (PortfolioDTO portfolioDto in FolderForProjects)
            {
                if (portfolioDto.CreatorId == UserConfigurations.Id)
                {
                    SingleOptionDTO portfolio = new SingleOptionDTO(portfolioDto.Id, portfolioDto.Name);

                    folderForProjects.Add(portfolio);
                }
            }

            SingleOptionDTO[] foldersForOptions = folderForProjects.OrderBy(e => e.Value).ToArray();

            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "OptionPickerPopupTitle", "Carpeta contenedora" },
                { "OptionSelectionType", SingleOptionSelectionType.FolderForProject },
                { "OptionsForPicker", foldersForOptions }
            };

            // The current folder is passed as the preselected option only while one is selected.
            if (_isFolderForProjectSelected)
            {
                SingleOptionDTO selectedFolder = new SingleOptionDTO(_selectedFolder.Id, _selectedFolder.Name);

                navigationParameters.Add("SelectedOption", selectedFolder);
            }

            // Subscribes before navigating, so the picker's FolderForProjectSelectionEvent reaches
            // SetSelectedFolderForProjectOption.
            EventAggregator.GetEvent<FolderForProjectSelectionEvent>().Subscribe(SetSelectedFolderForProjectOption);

            await NavigationService.NavigateAsync(
                "SingleOptionPickerPopup", navigationParameters).ConfigureAwait(false);
        }

        private async Task OpenCollaboratorPickerAsync()
        {
            // Subscribes to the add and delete events before the busy check, so this happens even
            // when the picker does not open.
            InitializeEvents();

            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            // The picker gets the mode and the live collaborator list; the project id is added
            // only when editing an existing project.
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "IsNew", _isNew },
                { "ProjectCollaborators", ProjectCollaborators }
            };

            if (!_isNew)
            {
                navigationParameters.Add("ProjectId", SelectedProject.Id);
            }

            await NavigationService.NavigateAsync(
                "CollaboratorPickerPopup", navigationParameters).ConfigureAwait(false);

            // IsBusy is released only after the navigation call completes.
            IsBusy = false;
        }

        private async Task OpenRoleOptionPickerAsync(ProjectCollaboratorDTO projectCollaborator)
        {
            // The collaborator's current role is sent as the preselected option, and
            // RoleSelectionEvent is subscribed before the picker opens.
            _selectedProjectCollaborator = projectCollaborator;

            Collection<SingleOptionDTO> roles = new ();

            SingleOptionDTO projectCollaboratorRole = new SingleOptionDTO(
                _selectedProjectCollaborator.Role.Id,
                _selectedProjectCollaborator.Role.Name);

            SingleOptionDTO[] options = roles.OrderBy(e => e.Value).ToArray();

            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "OptionPickerPopupTitle", "Rol"},
                { "SelectedOption", projectCollaboratorRole },
                { "OptionSelectionType", SingleOptionSelectionType.Role },
                { "OptionsForPicker", options }
            };

            EventAggregator.GetEvent<RoleSelectionEvent>().Subscribe(SetSelectedRoleOption);

            await NavigationService.NavigateAsync("SingleOptionPickerPopup", navigationParameters).ConfigureAwait(false);
        }

        private async Task SaveFolderAsync()
        {
            // IsBusy stops a second save from starting while one is running; every exit below
            // clears it and hides the activity indicator.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            SetPrincipalActivityIndicatorVisibility(true);

            // A null or empty name stops the save with a warning, and nothing is sent.
            if (string.IsNullOrEmpty(_name))
            {
                IsBusy = false;

                SetPrincipalActivityIndicatorVisibility(false);

                ToastMessage = "El nombre de la subcarpeta es requerido";

                ShowWarningToast();

                return;
            }

            // Preference flags stored before saving; OnNavigatedTo sets IsComeFromPopup back to
            // true.
            Preferences.Set("IsReload", true);

            Preferences.Set("IsComeFromPopup", false);

            if (_isNew)
            {
                // The popup closes even when the request failed, because the add and update
                // methods only show a toast and return.
                await AddProjectAsync().ConfigureAwait(true);

                await NavigationService.GoBackAsync().ConfigureAwait(false);

                IsBusy = false;

                SetPrincipalActivityIndicatorVisibility(false);

                return;
            }

            await UpdateProjectAsync().ConfigureAwait(true);

            await NavigationService.GoBackAsync().ConfigureAwait(false);

            IsBusy = false;

            SetPrincipalActivityIndicatorVisibility(false);
        }

        private void SetSelectedFolderForProjectOption(string eventParameters)
        {
            // Resolves the chosen folder id against the loaded folders; First throws if the id is
            // not among them.
            SelectedFolder = _folderForProjects.First(e => e.Id.Equals(eventParameters));
        }

        private void SetSelectedRoleOption(string eventParameters)
        {
        }

        void UpdateContainingFolders()
        {
            // True when the project keeps its folder: it was in the default portfolio and no
            // folder is selected, or its PortfolioId equals the selected folder's Id. In that case
            // only the notification indicator is set.
            if ((SelectedProject.PortfolioId.Equals(DefaultPortfolioId) && _selectedFolder == null) || (_selectedFolder != null && SelectedProject.PortfolioId.Equals(_selectedFolder.Id)))
            {
                SelectedProject.IsNotificationIndicatorVisible = true;

                return;
            }

            MoveProjectFromPortfolioWithManyProjects();
        }

        async Task UpdateProjectAsync()
        {
            string token = await GetToken().ConfigureAwait(true);
            // The default folder is sent as a null parent, like in AddProjectAsync. This line
            // reads SelectedFolder.Id without a null check.
            string parentPortfolioId = SelectedFolder.Id == DefaultPortfolioId ? null : SelectedFolder.Id;

            UpdateProjectRequest updateProjectRequest = new UpdateProjectRequest(
                SelectedProject.Id,
                _name,
                parentPortfolioId);

            (APIResponseCodeType code, _) = await UnitOfWork.ProjectRepository.UpdateAsync(updateProjectRequest, token).ConfigureAwait(true);

            // On failure the local project is left as it was.
            if (!code.Equals(APIResponseCodeType.Ok))
            {
                ToastMessage = "Por el momento no es posible actualizar la subcarpeta";

                ShowDangerToast();

                return;
            }

            // The move is published before SelectedProject is changed; PortfolioId itself is not
            // updated here.
            if (SelectedProject.PortfolioId != _selectedFolder.Id)
            {
                MoveProject(_selectedFolder.Id);
            }

            SelectedProject.Name = _name;
            // The form's collaborators, which may have been edited, are copied into a new
            // collection for the project.
            SelectedProject.ProjectCollaborators = new ObservableCollection<ProjectCollaboratorDTO>(_projectCollaborators);
            SelectedProject.PortfolioName = _selectedFolder.Name;

            UpdateContainingFolders();

            ToastMessage = "Subcarpeta actualizada correctamente";

            ShowSuccessToast();

            Analytics.TrackEvent(
                "editProject",
                new Dictionary<string, string> { { UserConfigurations.Id, UserConfigurations.FullName } });
        }

        /// <summary>
        /// Fetches the project's tasks with a single request wrapped in Task.WhenAll, so the array
        /// holds one result.
        /// </summary>
        async Task<(APIResponseCodeType, object)[]> GetTasksByProjectAsync(string projectId)
        {
            string token = await GetToken().ConfigureAwait(true);

            GetTasksByProjectIdRequest getTasksByProjectIdRequest = new GetTasksByProjectIdRequest(projectId);

            Task<(APIResponseCodeType, object)> task1 = UnitOfWork.TaskRepository.GetTasksByProjectIdAsync(getTasksByProjectIdRequest, token);

            (APIResponseCodeType, object)[] results = await Task.WhenAll(task1).ConfigureAwait(true);

            return results;
        }

        List<TaskDTO> GetTasksDTO(IReadOnlyCollection<GetTaskResponse> tasks)
        {
            List<TaskDTO> taskDTOs = new ();

            // A null task list gives an empty list instead of an exception.
            if (tasks == null)
            {
                return taskDTOs;
            }

            foreach (GetTaskResponse task in tasks)
            {
                // Each task takes the project's id and name, with the portfolio name passed in two
                // positions.
                TaskDTO taskDto = new TaskDTO(task, SelectedProject.PortfolioName, SelectedProject.Id, SelectedProject.PortfolioName, SelectedProject.Name);
                taskDTOs.Add(taskDto);
            }

            return taskDTOs;
        }

        #endregion

        #region INavigatedAware implementation

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Set on every arrival; SaveFolderAsync clears it before saving.
            Preferences.Set("IsComeFromPopup", true);

            // After the first call, each later call drops all the picker subscriptions instead of
            // filling the form again.
            if (_isEdited)
            {
                EventAggregator.GetEvent<AddCollaboratorsInListEvent>().Unsubscribe(AddCollaboratorInList);
                EventAggregator.GetEvent<DeleteCollaboratorInListEvent>().Unsubscribe(DeleteCollaboratorInList);
                EventAggregator.GetEvent<FolderForProjectSelectionEvent>().Unsubscribe(SetSelectedFolderForProjectOption);
                EventAggregator.GetEvent<RoleSelectionEvent>().Unsubscribe(SetSelectedRoleOption);
                EventAggregator.GetEvent<AddCollaboratorsInListEvent>().Unsubscribe(AddCollaboratorInList);
            }
            else
            {
                _isEdited = true;
                // Create mode is the default until the parameters show a project to edit.
                _isNew = true;

                if (parameters.TryGetValue("FoldersForProjects", out List<PortfolioDTO> foldersForProjects))
                {
                    FolderForProjects = new List<PortfolioDTO>(foldersForProjects);
                }

                // A SelectedProject parameter switches to edit mode. Its folder must be in the
                // folder list, otherwise First throws.
                if (parameters.TryGetValue("SelectedProject", out ProjectDTO selectedProject))
                {
                    _isNew = false;

                    SelectedProject = selectedProject;

                    SelectedFolder = _folderForProjects.First(e => e.Id.Equals(selectedProject.PortfolioId));
                    
                    Name = selectedProject.Name;

                    // Collaborators are cloned, so edits in the form leave the project's own list
                    // untouched until UpdateProjectAsync replaces it.
                    foreach (ProjectCollaboratorDTO projectCollaborator in selectedProject.ProjectCollaborators)
                    {
                        ProjectCollaborators.Add(projectCollaborator.Clone());
                    }
                }

                // A SelectedFolder parameter forces create mode even when a project was also
                // passed. A null value picks the default portfolio; if that is absent,
                // SingleOrDefault gives null and the placeholder is shown.
                if (parameters.TryGetValue("SelectedFolder", out PortfolioDTO selectedFolder))
                {
                    _isNew = true;

                    if (selectedFolder == null)
                    {
                        SelectedFolder = _folderForProjects.SingleOrDefault(e => e.Id.Equals(DefaultPortfolioId));
                    }
                    else
                    {
                        SelectedFolder = selectedFolder;
                    }
                }

                IsFolderForProjectSelectorVisible = true;

                // The title is chosen after all parameters are read, so it reflects the final
                // mode.
                Title = _isNew ? "Nueva subcarpeta" : "Editar subcarpeta";
            }
        }

        #endregion
    }
}
