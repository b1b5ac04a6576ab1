/*
 * Lets the user pick which personal contacts are collaborators on a project, then reports the
 * changes. OnNavigatedTo stores the IsNew flag, the current collaborators and the project id, then
 * starts LoadDataAsync. LoadDataAsync fetches contacts and turns them into selectable options,
 * preselecting those already collaborating and keeping a cloned snapshot of that starting state.
 * SearchText narrows the visible options, which are drawn from the full list.
 * SaveCollaboratorsAsync compares the full list with the snapshot, sends one update request for an
 * existing project after any removal is confirmed, then publishes add and delete events and
 * navigates back.
 */
namespace MobileApp.SharedPopupsViewModels
{
    #region Using

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Acr.UserDialogs;
    using Application.MobileApp.DTOs;
    using Application.MobileApp.Events;
    using Application.Shared.Helpers;
    using Application.Shared.ProjectCollaboratorRequests;
    using Application.Shared.ProjectCollaboratorResponses;
    using Application.Shared.UserResponses;
    using MobileApp.ViewModels;
    using Prism.Commands;
    using Prism.Events;
    using Prism.Navigation;

    #endregion Using

    /// <summary>
    /// Class for Collaborator Picker View Model.
    /// </summary>
    public class CollaboratorPickerViewModel : BaseOptionViewModel, INavigatedAware
    {
        #region Attributes

        private ObservableCollection<ContactDTO> _contacts;

        private bool _isEmptyLoottieVisible;

        /// <summary>
        /// Set from the "IsNew" navigation parameter; when true, SaveCollaboratorsAsync sends no
        /// request and only publishes events.
        /// </summary>
        private bool _isNew;

        private bool _isRefreshingData;

        /// <summary>
        /// Collaborators passed in by navigation; a contact whose ContactId equals one of their
        /// UserContactId values starts out selected.
        /// </summary>
        private ObservableCollection<ProjectCollaboratorDTO> _projectCollaborators;

        private string _projectId;

        private string _searchText;

        #endregion Attributes

        #region Properties

        /// <summary>
        /// Options currently shown, which may be a filtered subset of _allMultipleOptions.
        /// </summary>
        private ObservableCollection<MultipleOptionDTO> _multipleOptions;

        /// <summary>
        /// Clones of every option as built at load time; saving treats an option as changed when no
        /// clone has the same Id and IsSelected.
        /// </summary>
        private ObservableCollection<MultipleOptionDTO> _originalMultipleOptions;

        /// <summary>
        /// Unfiltered option list, the source for both search filtering and saving; it stays null
        /// until the first load converts contacts.
        /// </summary>
        private ObservableCollection<MultipleOptionDTO> _allMultipleOptions;

        /// <summary>
        /// Gets or sets the value of contacts.
        /// </summary>
        public ObservableCollection<ContactDTO> Contacts
        {
            get => _contacts;
            set
            {
                if (_contacts != value)
                {
                    _contacts = value;
                    RaisePropertyChanged(nameof(Contacts));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value controls whether the Loottie is visible.
        /// </summary>
        public bool IsEmptyLoottieVisible
        {
            get => _isEmptyLoottieVisible;
            set
            {
                if (_isEmptyLoottieVisible != value)
                {
                    _isEmptyLoottieVisible = value;
                    RaisePropertyChanged(nameof(IsEmptyLoottieVisible));
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of refreshing data.
        /// </summary>
        public bool IsRefreshingData
        {
            get => _isRefreshingData;
            set
            {
                if (_isRefreshingData != value)
                {
                    _isRefreshingData = value;
                    RaisePropertyChanged(nameof(IsRefreshingData));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Text of Search bar.
        /// </summary>
        public string SearchText
        {
            get => _searchText;
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    RaisePropertyChanged(nameof(SearchText));
                    // Filtering runs on every text change, so each keystroke rebuilds
                    // MultipleOptions.
                    ApplyTaskSearchFilter();
                }
            }
        }

        /// <summary>
        /// Gets or sets the Content.
        /// </summary>
        public ObservableCollection<MultipleOptionDTO> MultipleOptions
        {
            get => _multipleOptions;
            set
            {
                if (_multipleOptions != value)
                {
                    _multipleOptions = value;
                    RaisePropertyChanged(nameof(MultipleOptions));
                }
            }
        }

        /// <summary>
        /// Gets the Refresh Data Async command.
        /// </summary>
        public DelegateCommand RefreshDataAsyncCommand { get; private set; }

        /// <summary>
        /// Gets or sets the Save Contacts Async command.
        /// </summary>
        public DelegateCommand SaveContactsAsyncCommand { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CollaboratorPickerViewModel" /> class.
        /// </summary>
        /// <param name="eventAggregator">Event Aggregator DI.</param>
        /// <param name="navigationService">Navigation Service DI.</param>
        public CollaboratorPickerViewModel(
            IEventAggregator eventAggregator,
            INavigationService navigationService)
            : base(eventAggregator, navigationService)
        {
            InitializeCommands();
            // Cleared only at the end of RefreshDataAsync.
            IsRefreshingData = true;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Rebuilds the visible list from the full option list on every search change, so filtering never
        /// loses entries; selections made in the visible list are not carried back into the
        /// snapshot.
        /// </summary>
        private void ApplyTaskSearchFilter()
        {
            // Before the first load there is nothing to filter, so the search text is just stored.
            if (_allMultipleOptions == null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(_searchText))
            {
                MultipleOptions = new ObservableCollection<MultipleOptionDTO>(_allMultipleOptions);
                SetResultsVisibility(true);
            }
            else
            {
                // Case-insensitive substring match on the display name, so "ana" matches both "Ana
                // López" and "Mariana Ruiz"; options with a null Value are skipped.
                var taskResultEmpty = _allMultipleOptions.Where(e => e.Value != null && e.Value.Contains(_searchText, StringComparison.InvariantCultureIgnoreCase));

                if (taskResultEmpty.Any())
                {
                    MultipleOptions = new ObservableCollection<MultipleOptionDTO>(taskResultEmpty);
                    SetResultsVisibility(true);
                }
                else
                {
                    // With no match the list is emptied and SetResultsVisibility gets false, while
                    // an empty search restores a copy of the full list.
                    MultipleOptions = new ObservableCollection<MultipleOptionDTO>();
                    SetResultsVisibility(false);
                }
            }
        }

        private ObservableCollection<MultipleOptionDTO> ConverToMultipleOPtionDTO(IReadOnlyCollection<GetSearchUserResponse> contacts)
        {
            ObservableCollection<MultipleOptionDTO> multipleOptionsDTO = new ObservableCollection<MultipleOptionDTO>();

            // The snapshot and full list are reset on every conversion; _allMultipleOptions is the
            // same instance that is returned and assigned to MultipleOptions.
            _originalMultipleOptions = new ObservableCollection<MultipleOptionDTO>();
            _allMultipleOptions = multipleOptionsDTO;
            ProjectCollaboratorDTO taskResponsibleDTO = new ProjectCollaboratorDTO();

            // A null payload leaves both lists empty, so the empty animation shows and saving
            // finds no changes.
            if (contacts == null)
            {
                return multipleOptionsDTO;
            }

            foreach (var contactOption in contacts)
            {
                // A contact without a first name gets a null display name, and the search filter
                // never matches it.
                string fullName = string.IsNullOrEmpty(contactOption.FirstName) ? null : contactOption.FirstName + " " + contactOption.LastName;

                if (_projectCollaborators == null)
                {
                    taskResponsibleDTO = null;
                }
                else
                {
                    // SingleOrDefault throws InvalidOperationException if two collaborators share
                    // this contact id.
                    taskResponsibleDTO = _projectCollaborators.SingleOrDefault(e => e.UserContactId.Equals(contactOption.ContactId));
                }

                bool isSelected = taskResponsibleDTO != null;

                // An existing collaborator's option carries the collaborator record Id, and any
                // other option carries the contact Id. For example, contact "c1" that is
                // collaborator "p7" becomes (p7, selected), while contact "c2" becomes (c2, not
                // selected).
                var multipleOptionDTO = new MultipleOptionDTO(isSelected ? taskResponsibleDTO.Id : contactOption.ContactId, isSelected, fullName, contactOption.Email);

                // A clone goes into the snapshot, so ticking the live option does not change the
                // state it is compared against.
                _originalMultipleOptions.Add(multipleOptionDTO.Clone());
                multipleOptionsDTO.Add(multipleOptionDTO);
            }

            return multipleOptionsDTO;
        }

        private Collection<CreateProjectInvitationRequest> GenerateNewProjectInvitationsRequest(ObservableCollection<ProjectCollaboratorDTO> collaborators)
        {
            Collection<CreateProjectInvitationRequest> collection = new Collection<CreateProjectInvitationRequest>();

            foreach (var project in collaborators)
            {
                // Each invitation pairs the collaborator's role id with the contact id that was
                // placed in UserContactId when saving.
                CreateProjectInvitationRequest request = new CreateProjectInvitationRequest(project.Role.Id, project.UserContactId);

                collection.Add(request);
            }

            return collection;
        }

        private void InitializeCommands()
        {
            // ConfigureAwait(true) resumes on the captured context so the property updates that
            // follow run there.
            RefreshDataAsyncCommand = new DelegateCommand(async () => await RefreshDataAsync().ConfigureAwait(true));
            SaveContactsAsyncCommand = new DelegateCommand(async () => await SaveCollaboratorsAsync().ConfigureAwait(true));
        }

        private async Task LoadDataAsync()
        {
            // Both lists are emptied first, so a failed request leaves an empty picker instead of
            // stale entries.
            Contacts = new ObservableCollection<ContactDTO>();
            MultipleOptions = new ObservableCollection<MultipleOptionDTO>();
            var token = await GetToken().ConfigureAwait(true);

            var response = await UnitOfWork.ContactRepository.GetPersonalContactsAsync(token).ConfigureAwait(true);

            // Item1 is the API result code and Item2 the serialized payload; on failure a toast is
            // shown and IsEmptyLoottieVisible keeps its previous value.
            if (!response.Item1.Equals(Domain.Enums.APIResponseCodeType.Ok))
            {
                ToastMessage = "Por el momento no es posible cargar los contactos";
                ShowDangerToast();
                return;
            }

            IReadOnlyCollection<GetSearchUserResponse> contacts = DeserializationHelpers.DeserializeData<IReadOnlyCollection<GetSearchUserResponse>>(response.Item2);

            MultipleOptions = ConverToMultipleOPtionDTO(contacts);

            // The empty-state animation follows whether any contacts were loaded at all.
            if (MultipleOptions.Count == 0)
            {
                IsEmptyLoottieVisible = true;
            }
            else
            {
                IsEmptyLoottieVisible = false;
            }
        }

        private async Task RefreshDataAsync()
        {
            // Skips a refresh while another load or a save is running.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            await LoadDataAsync().ConfigureAwait(true);
            IsRefreshingData = false;
            IsBusy = false;
        }

        private async Task SaveCollaboratorsAsync()
        {
            if (IsBusy)
            {
                return;
            }

            bool hasChanges = false;
            Collection<string> projectCollaboratorsToDelete = new Collection<string>();
            ObservableCollection<ProjectCollaboratorDTO> projectCollaboratorsToDeleteInList = new ObservableCollection<ProjectCollaboratorDTO>();
            ObservableCollection<ProjectCollaboratorDTO> projectCollaboratorsToAdd = new ObservableCollection<ProjectCollaboratorDTO>();

            // IsBusy also blocks RefreshDataAsync until the save finishes or returns.
            IsBusy = true;
            // This iterates the full option list, so options hidden by an active search are
            // compared and saved too.
            foreach (var selectedMultipleOption in _allMultipleOptions ?? _multipleOptions)
            {
                // An option with no snapshot entry of the same Id and selection state has changed.
                // For example, the snapshot holds (c2, false); ticking c2 gives (c2, true), which
                // matches nothing, so c2 is added. Unticking (p7, true) gives (p7, false), so p7
                // is removed.
                if (_originalMultipleOptions.SingleOrDefault(e => e.Id.Equals(selectedMultipleOption.Id) && e.IsSelected.Equals(selectedMultipleOption.IsSelected)) == null)
                {
                    if (!selectedMultipleOption.IsSelected)
                    {
                        // For a former collaborator this Id is the collaborator record Id, which
                        // is what the delete list of the update request receives.
                        projectCollaboratorsToDelete.Add(selectedMultipleOption.Id);
                        // The DTO for the delete event gets a fresh braced GUID as Id and reuses
                        // the option Id as UserContactId.
                        ProjectCollaboratorDTO projectCollaborator = new ProjectCollaboratorDTO()
                        {
                            Id = Guid.NewGuid().ToString("B"),
                            FullName = selectedMultipleOption.Value,
                            UserContactId = selectedMultipleOption.Id,
                            Email = selectedMultipleOption.Email,
                            Role = new RoleDTO() { Id = DefaultRole, Name = "Administrador" },
                        };

                        projectCollaboratorsToDeleteInList.Add(projectCollaborator);
                    }

                    if (selectedMultipleOption.IsSelected)
                    {
                        // The new collaborator gets a temporary braced GUID Id, which the server
                        // response replaces further down.
                        ProjectCollaboratorDTO projectCollaborator = new ProjectCollaboratorDTO()
                        {
                            Id = Guid.NewGuid().ToString("B"),
                            FullName = selectedMultipleOption.Value,
                            UserContactId = selectedMultipleOption.Id,
                            Email = selectedMultipleOption.Email,
                            Role = new RoleDTO() { Id = DefaultRole, Name = "Administrador" },
                        };

                        projectCollaboratorsToAdd.Add(projectCollaborator);
                    }
                }
            }

            hasChanges = projectCollaboratorsToAdd.Count > 0 || projectCollaboratorsToDelete.Count > 0;

            // For a new project nothing is sent to the API; additions and removals reach
            // subscribers only through the events below.
            if (!_isNew && hasChanges)
            {
                if (projectCollaboratorsToDelete.Count > 0)
                {
                    string message = "¿Estás seguro de querer eliminar a este colaborador?, las tareas del colaborador como responsable pasarán a su creador";
                    // Cancelling clears IsBusy and returns with the picker still open, so nothing
                    // is sent or published.
                    if (!await UserDialogs.Instance.ConfirmAsync(message, "Eliminar colaborador", "Eliminar", "Cancelar").ConfigureAwait(true))
                    {
                        IsBusy = false;
                        return;
                    }
                }

                var token = await GetToken().ConfigureAwait(true);
                var requestCreate = GenerateNewProjectInvitationsRequest(projectCollaboratorsToAdd);
                // The project id set in OnNavigatedTo, the ids to remove and the invitations to
                // create all travel in one request.
                var request = new UpdateProjectCollaboratorsByProjectIdRequest(_projectId, projectCollaboratorsToDelete, requestCreate, null);

                var response = await UnitOfWork.ProjectCollaboratorRepository.UpdateProjectCollaboratorsByProjectIdAsync(request, token).ConfigureAwait(true);

                // On failure IsBusy is cleared and the picker stays open, so the user can retry.
                if (!response.Item1.Equals(Domain.Enums.APIResponseCodeType.Ok))
                {
                    ToastMessage = "Por el momento no es posible guardar los colaboradores";
                    ShowDangerToast();
                    IsBusy = false;
                    return;
                }

                List<GetProjectInvitationResponse> createprojectTaskContactResponse = DeserializationHelpers.DeserializeData<List<GetProjectInvitationResponse>>(response.Item2);

                foreach (var createprojectCollaboratorResponse in createprojectTaskContactResponse)
                {
                    // Each created invitation's server Id replaces the temporary GUID on the added
                    // DTO with the same UserContactId, so the published event carries server ids.
                    projectCollaboratorsToAdd.SingleOrDefault(e => e.UserContactId.Equals(createprojectCollaboratorResponse.UserContactId)).Id = createprojectCollaboratorResponse.Id;
                }

                ToastMessage = "Colabordores guardados";
                ShowSuccessToast();
            }

            if (projectCollaboratorsToAdd.Count > 0)
            {
                // Subscribers receive the added collaborators, which carry server ids when a
                // request was sent and temporary GUIDs otherwise.
                EventAggregator.GetEvent<AddCollaboratorsInListEvent>().Publish(projectCollaboratorsToAdd);
            }

            if (projectCollaboratorsToDelete.Count > 0)
            {
                EventAggregator.GetEvent<DeleteCollaboratorInListEvent>().Publish(projectCollaboratorsToDeleteInList);
            }

            // IsBusy is cleared only after the navigation back completes, so repeated taps cannot
            // save twice.
            await NavigationService.GoBackAsync().ConfigureAwait(false);
            IsBusy = false;
        }

        #region interface methods

        /// <summary>
        /// Method that is called when we navigate from a page.
        /// </summary>
        /// <param name="parameters">The parameters of navigation.</param>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Method that is called when we navigate to a page.
        /// </summary>
        /// <param name="parameters">The parameters of navigation.</param>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.TryGetValue("IsNew", out bool isNew))
            {
                _isNew = isNew;
            }

            // The received collection is kept by reference, so it must be set before LoadDataAsync
            // marks the preselected options.
            if (parameters.TryGetValue("ProjectCollaborators", out ObservableCollection<ProjectCollaboratorDTO> projectCollaborators))
            {
                _projectCollaborators = new ObservableCollection<ProjectCollaboratorDTO>();
                _projectCollaborators = projectCollaborators;
            }

            if (parameters.TryGetValue("ProjectId", out string currentProjectId))
            {
                _projectId = currentProjectId;
            }

            // The task is not awaited, so navigation finishes before the contacts arrive; it runs
            // last because it needs the collaborators read above.
            LoadDataAsync();
        }

        #endregion interface methods

        #endregion Methods
    }
}
