/// <summary>
/// <see cref="DirectoryInboxViewModel"/> class.
/// Has commands and properties for processing the visualization of inbox requests of contact.
/// </summary>
namespace MobileApp.DirectoryViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Prism.Commands;
    using Prism.Events;
    using Prism.Navigation;
    using Application.MobileApp.DTOs;
    using Application.MobileApp.Events;
    using Application.Shared.ContactRequests;
    using Application.Shared.Helpers;
    using Application.Shared.UserResponses;
    using Domain.Enums;
    using ViewModels;

    internal class DirectoryInboxViewModel : BaseViewModel, INavigatedAware
    {
        private bool _isEmptyLoottieVisible;
        private bool _isRecivedRequestsVisible;
        private bool _isRefreshingData;
        private bool _isSentRequestsVisible;
        private ObservableCollection<ContactDTO> _recivedInvitations;
        private int _selectedIndex;
        private ObservableCollection<ContactDTO> _sentInvitations;

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectoryInboxViewModel"/> class.
        /// </summary>
        /// <param name="eventAggregator">Manager of app events.</param>
        /// <param name="navigationService">Manager of navigation between pages.</param>
        public DirectoryInboxViewModel(IEventAggregator eventAggregator, INavigationService navigationService)
            : base(eventAggregator, navigationService)
        {
            InitializeCommands();
            InitializeProperties();
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether lotty view is visible.
        /// </summary>
        public bool IsEmptyLoottieVisible
        {
            get => _isEmptyLoottieVisible;
            
            set
            {
                // Each setter raises PropertyChanged only when the value actually changes.
                // Assigning the same value therefore never refreshes bindings.
                if (_isEmptyLoottieVisible == value)
                {
                    return;
                }
                
                _isEmptyLoottieVisible = value;
                RaisePropertyChanged(nameof(IsEmptyLoottieVisible));
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether list of recived requests view is visible.
        /// </summary>
        public bool IsRecivedRequestsVisible
        {
            get => _isRecivedRequestsVisible;

            set
            {
                if (_isRecivedRequestsVisible == value)
                {
                    return;
                }
                
                _isRecivedRequestsVisible = value;
                RaisePropertyChanged(nameof(IsRecivedRequestsVisible));
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether is refreshing data.
        /// </summary>
        public bool IsRefreshingData
        {
            get => _isRefreshingData;
            
            set
            {
                if (_isRefreshingData == value)
                {
                    return;
                }
                
                _isRefreshingData = value;
                RaisePropertyChanged(nameof(IsRefreshingData));
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether list of sent requests view is visible.
        /// </summary>
        public bool IsSentRequestsVisible
        {
            get => _isSentRequestsVisible;

            set
            {
                if (_isSentRequestsVisible == value)
                {
                    return;
                }
                
                _isSentRequestsVisible = value;
                RaisePropertyChanged(nameof(IsSentRequestsVisible));
            }
        }

        /// <summary>
        /// Gets or sets a collection of incoming requests.
        /// </summary>
        public ObservableCollection<ContactDTO> RecivedInvitations
        {
            get => _recivedInvitations;
            
            set
            {
                // Reference comparison: only assigning a new collection instance notifies the
                // view. Changes inside the collection are reported by ObservableCollection itself.
                if (_recivedInvitations == value)
                {
                    return;
                }
                
                _recivedInvitations = value;
                RaisePropertyChanged(nameof(RecivedInvitations));
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating the selected view index.
        /// </summary>
        public int SelectedIndex
        {
            get => _selectedIndex;
            
            set
            {
                if (_selectedIndex == value)
                {
                    return;
                }
                
                _selectedIndex = value;
                RaisePropertyChanged(nameof(SelectedIndex));
            }
        }
        
        /// <summary>
        /// Gets or sets a collection of sent requests.
        /// </summary>
        public ObservableCollection<ContactDTO> SentInvitations
        {
            get => _sentInvitations;
            
            set
            {
                if (_sentInvitations == value)
                {
                    return;
                }
                
                _sentInvitations = value;
                RaisePropertyChanged(nameof(SentInvitations));
            }
        }

        /// <summary>
        /// Gets a commands the accepting invitation to a user's contact base.
        /// </summary>
        public DelegateCommand<ContactDTO> AcceptInvitationAsyncCommand { get; private set; }

        /// <summary>
        /// Gets a commands the going back to the directory page.
        /// </summary>
        public DelegateCommand BackToDirectoryAsyncCommand { get; private set; }

        /// <summary>
        /// Gets a command to canceling sending contact invitation.
        /// </summary>
        public DelegateCommand<ContactDTO> CancelInvitationAsyncCommand { get; private set; }

        /// <summary>
        /// Gets a commands the rejecting contact invitation.
        /// </summary>
        public DelegateCommand<ContactDTO> RejectInvitationAsyncCommand { get; private set; }

        /// <summary>
        /// Gets a commands the changing information page view (between list of sent or recived requests).
        /// </summary>
        public DelegateCommand ChangeViewCommand { get; private set; }

        /// <summary>
        /// Gets a commands the refreshing the information on the screen.
        /// </summary>
        public DelegateCommand RefreshDataAsyncCommand { get; private set; }

        /// <summary>
        /// The accepting a user's invitation to add someone to their contacts.
        /// </summary>
        /// <param name="contact">The DTO object requested contact information.</param>
        private async Task AcceptInvitationAsync(ContactDTO contact)
        {
            string token = await GetToken().ConfigureAwait(true);
            var request = new AcceptContactInvitationByIdRequest(contact.ContactId);
            (APIResponseCodeType, object) response =
                await UnitOfWork.ContactRepository.AcceptContactInvitationByIdAsync(request, token).ConfigureAwait(true);
            
            if (response.Item1 != APIResponseCodeType.Success)
            {
                ToastMessage = "Por el momento no es posible aceptar la solicitud";
                ShowDangerToast();
                return;
            }

            ToastMessage = "Solicitud aceptada";
            // Remove compares by reference, so it only takes out the same ContactDTO instance that
            // the list holds. The success toast is shown last, after the count has been published.
            RecivedInvitations.Remove(contact);
            if (RecivedInvitations.Count == 0)
            {
                IsEmptyLoottieVisible = true;
                IsRecivedRequestsVisible = false;
            }
            // The accepted contact is handed to subscribers so other screens can add it. Listeners
            // to the count event receive the number left after the removal, for example 3 pending
            // becomes 2.
            EventAggregator.GetEvent<ContactAdditionEvent>().Publish(contact);
            EventAggregator.GetEvent<UpdateInvitationsCountEvent>().Publish(RecivedInvitations.Count);
            
            ShowSuccessToast();
        }

        /// <summary>
        /// The going back to the directory page.
        /// </summary>
        private async Task BackToDirectoryAsync()
        {
            // The busy flag ignores repeated taps while the navigation is still in progress.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            // ConfigureAwait(false) means IsBusy may be reset on a thread other than the UI
            // thread.
            await NavigationService.GoBackAsync().ConfigureAwait(false);

            IsBusy = false;
        }

        /// <summary>
        /// The canceling sending contact invitation.
        /// </summary>
        /// <param name="contact">The DTO object requested contact information.</param>
        private async Task CancelInvitationAsync(ContactDTO contact)
        {
            string token = await GetToken().ConfigureAwait(true);
            var request = new DeleteContactByIdRequest(contact.ContactId);
            (APIResponseCodeType, object) response =
                await UnitOfWork.ContactRepository.DeleteByIdAsync(request, token).ConfigureAwait(true);

            if (response.Item1 != APIResponseCodeType.Success)
            {
                ToastMessage = "Por el momento no es posible cancelar la solicitud";
                ShowDangerToast();
                return;
            }
            
            ToastMessage = "Solicitud cancelada";
            // A cancelled invitation was a sent one, so no pending-count event is published. That
            // count only tracks received invitations.
            SentInvitations.Remove(contact);
            if (SentInvitations.Count == 0)
            {
                IsEmptyLoottieVisible = true;
                IsSentRequestsVisible = false;
            }
            
            ShowSuccessToast();
        }

        /// <summary>
        /// The changing information page view (between list of sent or recived requests).
        /// </summary>
        private void ChangeView()
        {
            // Index 1 is the sent tab and any other index is the received tab. The empty-state
            // animation is shared, so it must be recomputed from the list that is now shown.
            if (SelectedIndex == 1)
            {
                IsEmptyLoottieVisible = SentInvitations.Count == 0;
                // Exactly one of the animation and the selected list is visible. The other list is
                // always hidden.
                IsSentRequestsVisible = !IsEmptyLoottieVisible;
                IsRecivedRequestsVisible = false;
                return;
            }
            
            IsEmptyLoottieVisible = RecivedInvitations.Count == 0;
            IsRecivedRequestsVisible = !IsEmptyLoottieVisible;
            IsSentRequestsVisible = false;
        }

        /// <summary>
        /// The getting invitations from API.
        /// </summary>
        private async Task<(APIResponseCodeType, object)[]> GetInvitationsAsync()
        {
            // The token is fetched once and shared by both requests, which then run at the same
            // time rather than one after the other.
            string token = await GetToken().ConfigureAwait(true);

            (APIResponseCodeType, object)[] responses = await Task.WhenAll(new Collection<Task<(APIResponseCodeType, object)>>
            {
                UnitOfWork.ContactRepository.GetReceivedContactInvitationsByStatusAsync(token),
                UnitOfWork.ContactRepository.GetSentContactInvitationsByStatusAsync(token)
            }).ConfigureAwait(true);

            return responses;
        }

        /// <summary>
        /// The converting API responses into collection of DTO contact.
        /// </summary>
        /// <param name="userSearchResults">Users informations from API response.</param>
        private ObservableCollection<ContactDTO> GetInvitationsResultsDTO(
            System.Collections.Generic.IReadOnlyCollection<GetSearchUserResponse> userSearchResults)
        {
            var usersDTO = new ObservableCollection<ContactDTO>();

            // A null deserialization result gives an empty list rather than null. The Count checks
            // in the callers can then treat "no data" the same as "no invitations".
            if (userSearchResults is null)
            {
                return usersDTO;
            }
            
            foreach (GetSearchUserResponse user in userSearchResults)
            {
                var userDTO = new ContactDTO(user);
                usersDTO.Add(userDTO);
            }

            return usersDTO;
        }

        /// <summary>
        /// The initialising event handlers and commands.
        /// </summary>
        private void InitializeCommands()
        {
            // The commands are async void lambdas. An exception thrown by the handler is not
            // returned to the command, and concurrent taps on accept, reject or cancel are not
            // blocked by IsBusy.
            AcceptInvitationAsyncCommand = new DelegateCommand<ContactDTO>(async (contact) =>
                await AcceptInvitationAsync(contact).ConfigureAwait(true));
            
            CancelInvitationAsyncCommand = new DelegateCommand<ContactDTO>(async (contact) =>
                await CancelInvitationAsync(contact).ConfigureAwait(true));
            
            ChangeViewCommand = new DelegateCommand(ChangeView);
            
            BackToDirectoryAsyncCommand = new DelegateCommand(async () =>
                await BackToDirectoryAsync().ConfigureAwait(true));
            
            RefreshDataAsyncCommand = new DelegateCommand(async () =>
                await RefreshDataAsync().ConfigureAwait(true));
            
            RejectInvitationAsyncCommand = new DelegateCommand<ContactDTO>(async (contact) =>
                await RejectInvitationAsync(contact).ConfigureAwait(true));
        }

        /// <summary>
        /// The initialising class properties.
        /// </summary>
        private void InitializeProperties()
        {
            IsRecivedRequestsVisible = true;
            IsSentRequestsVisible = false;
            // The screen starts in the refreshing state, so the first load is shown as in progress
            // until RefreshDataAsync clears the flag.
            IsRefreshingData = true;
            SelectedIndex = 0;
        }

        /// <summary>
        /// The loading information from API and updating localy.
        /// </summary>
        private async Task LoadDataAsync()
        {
            // Both lists are replaced before any request is sent. This way ChangeView and the
            // accept, reject and cancel handlers never see a null collection, even when the load
            // fails.
            SentInvitations = new ObservableCollection<ContactDTO>();
            RecivedInvitations = new ObservableCollection<ContactDTO>();
            
            await GetToken().ConfigureAwait(true);
            (APIResponseCodeType, object)[] responses = await GetInvitationsAsync().ConfigureAwait(true);

            // Both requests must succeed before either list is shown. If one fails, the method
            // returns with the two empty collections created above, and the visibility flags and
            // the published invitation count keep their earlier values.
            if (!responses.All(response => response.Item1 == APIResponseCodeType.Success))
            {
                ToastMessage = "Por el momento no es posible cargar las invitaciones";
                ShowDangerToast();
                return;
            }
            
            // The results of Task.WhenAll come back in the order the tasks were added in
            // GetInvitationsAsync. Index 0 is therefore the received list and index 1 the sent
            // list, and reordering the tasks there would swap the two lists.
            var recivedContactDataResponse =
                DeserializationHelpers
                    .DeserializeData<System.Collections.Generic.IReadOnlyCollection<GetSearchUserResponse>>(
                        responses[0].Item2);
            var sentContactDataResponse =
                DeserializationHelpers
                    .DeserializeData<System.Collections.Generic.IReadOnlyCollection<GetSearchUserResponse>>(
                        responses[1].Item2);
            
            RecivedInvitations = GetInvitationsResultsDTO(recivedContactDataResponse);
            SentInvitations = GetInvitationsResultsDTO(sentContactDataResponse);
            // Only the received list is checked because the view is reset to index 0 below. A sent
            // list that is empty is handled when ChangeView switches to it.
            IsEmptyLoottieVisible = RecivedInvitations.Count == 0;
            IsRecivedRequestsVisible = !IsEmptyLoottieVisible;

            // The received tab is reselected after every load. If the index was already 0, the
            // setter raises no change, so the visibility flags are left exactly as set above.
            SelectedIndex = 0; // For reset native view.
            
            EventAggregator.GetEvent<UpdateInvitationsCountEvent>().Publish(RecivedInvitations.Count);
        }

        /// <summary>
        /// The refreshing the information on the screen.
        /// </summary>
        private async Task RefreshDataAsync()
        {
            // A refresh that starts while another operation has set IsBusy is dropped. The
            // pull-to-refresh indicator then keeps spinning until a later refresh finishes.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            await LoadDataAsync().ConfigureAwait(true);

            // This runs after both a successful load and a failed one, so the refresh indicator
            // always stops.
            IsRefreshingData = false;

            IsBusy = false;
        }

        /// <summary>
        /// The rejecting contact invitation.
        /// </summary>
        /// <param name="contact">The DTO object requested contact information.</param>
        private async Task RejectInvitationAsync(ContactDTO contact)
        {
            string token = await GetToken().ConfigureAwait(true);
            // Rejecting a received invitation uses the same delete-by-id call as cancelling a sent
            // one.
            var request = new DeleteContactByIdRequest(contact.ContactId);
            (APIResponseCodeType, object) response =
                await UnitOfWork.ContactRepository.DeleteByIdAsync(request, token).ConfigureAwait(true);
            
            if (response.Item1 != APIResponseCodeType.Success)
            {
                ToastMessage = "Por el momento no es posible rechazar la solicitud";
                ShowDangerToast();
                return;
            }

            RecivedInvitations.Remove(contact);
            if (RecivedInvitations.Count == 0)
            {
                IsEmptyLoottieVisible = true;
                IsRecivedRequestsVisible = false;
            }
            // A rejected invitation leaves the received list, so the pending count is published
            // again, just as it is after accepting.
            EventAggregator.GetEvent<UpdateInvitationsCountEvent>().Publish(RecivedInvitations.Count);
            
            ToastMessage = "Solicitud rechazada";
            ShowSuccessToast();
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }
    }
}
