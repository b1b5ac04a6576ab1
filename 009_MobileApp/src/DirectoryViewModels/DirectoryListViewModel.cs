/*
 * Backs a contact directory screen that loads the user's personal contacts, searches other users
 * by text, and sends, cancels, accepts or rejects contact invitations and deletes contacts through
 * the contact and user repositories. Each bound command awaits a private async method that gets a
 * token, calls a repository, checks the response code in Item1 and, on success, deserializes
 * Item2, updates the bound collections and shows a toast. Contacts and UserSearchResults are the
 * two lists, and the IsContactsVisible, IsEmptyLoottieVisible and IsSearchResultsVisible flags
 * choose which one the page shows. Invitation counts arrive through aggregator events and
 * navigation parameters, and successful changes to the contact list persist an IsReload
 * preference.
 */
using Application.Shared.ContactRequests;
using Application.Shared.ContactResponses;
using Application.Shared.UserRequests;
using Application.Shared.UserResponses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Application.MobileApp.DTOs;
using Application.MobileApp.Events;
using Application.Shared.Helpers;
using Domain.Enums;
using EventAggregator = Prism.Events.IEventAggregator;
using INavigationService = Prism.Navigation.INavigationService;
using Acr.UserDialogs;
using Prism.Navigation;
using Prism.Commands;
using System.Collections.ObjectModel;
using MobileApp.ViewModels;
using System.Runtime.CompilerServices;

namespace MobileApp.DirectoryViewModels
{
    /// <summary>
    /// Implements INavigatedAware so the navigation service calls OnNavigatedFrom and OnNavigatedTo
    /// when the page is left or shown.
    /// </summary>
    internal class DirectoryListViewModel : BaseViewModel, INavigatedAware
    {
        private ObservableCollection<ContactDTO> _contacts;
        /// <summary>
        /// Pending invitation count, set only from the initial zero, UpdateInvitationsCountEvent
        /// and the InvitationsCount navigation parameter.
        /// </summary>
        private int _countInvitations;
        /// <summary>
        /// Size of the latest successful search result, copied in SearchUser; clearing the search
        /// entry does not reset it.
        /// </summary>
        private int _countResults;
        private bool _isContactsVisible;
        private bool _isEmptyLoottieVisible;
        /// <summary>
        /// Starts true in InitializeProperties and is only cleared by RefreshDataAsync, which
        /// clears it even when the load fails.
        /// </summary>
        private bool _isRefreshingData;
        private bool _isSearchResultsVisible;
        private string _searchText;
        private ObservableCollection<ContactDTO> _userSearchResults;
        /// <summary>
        /// The setter recomputes the visibility flags from the new collection's count before
        /// raising the change, so an empty collection hides the list and shows the empty animation.
        /// It compares references only, so adding to or removing from the same collection never
        /// runs this code, which is why the methods that mutate Contacts repeat the count check
        /// themselves.
        /// </summary>
        public ObservableCollection<ContactDTO> Contacts
        {
            get
            {
                return _contacts;
            }
            set
            {
                if (_contacts != value)
                {
                    _contacts = value;
                    if (this.Contacts.Count > 0)
                    {
                        this.IsContactsVisible = true;
                        this.IsEmptyLoottieVisible = false;
                    }
                    else
                    {
                        this.IsContactsVisible = false;
                        this.IsEmptyLoottieVisible = true;
                    }
                    this.RaisePropertyChanged("Contacts");
                }
            }
        }

        public int CountInvitations
        {
            get
            {
                return _countInvitations;
            }
            set
            {
                if (_countInvitations != value)
                {
                    _countInvitations = value;
                    this.RaisePropertyChanged("CountInvitations");
                }
            }
        }
        public int CountResults
        {
            get
            {
                return _countResults;
            }
            set
            {
                if (_countResults != value)
                {
                    _countResults = value;
                    this.RaisePropertyChanged("CountResults");
                }
            }
        }
        public bool IsContactsVisible
        {
            get
            {
                return _isContactsVisible;
            }
            set
            {
                if (_isContactsVisible != value)
                {
                    _isContactsVisible = value;
                    this.RaisePropertyChanged("IsContactsVisible");
                }
            }
        }
        public bool IsEmptyLoottieVisible
        {
            get
            {
                return _isEmptyLoottieVisible;
            }
            set
            {
                if (_isEmptyLoottieVisible != value)
                {
                    _isEmptyLoottieVisible = value;
                    this.RaisePropertyChanged("IsEmptyLoottieVisible");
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
                    this.RaisePropertyChanged("IsRefreshingData");
                }
            }
        }
        public bool IsSearchResultsVisible
        {
            get
            {
                return _isSearchResultsVisible;
            }
            set
            {
                if (_isSearchResultsVisible != value)
                {
                    _isSearchResultsVisible = value;
                    this.RaisePropertyChanged("IsSearchResultsVisible");
                }
            }
        }

        /// <summary>
        /// Every change re-runs EvaluateEmptySearchEntry, so clearing the text leaves search mode
        /// at once; a non-empty change does not start a search, which only runs through
        /// SearchUserCommand.
        /// </summary>
        public string SearchText
        {
			get => _searchText;
			set
            {
                if (_searchText != value)
                {
                    _searchText = value;
				    this.RaisePropertyChanged("SearchText");
                    this.EvaluateEmptySearchEntry();
                }
            }
        }
        public ObservableCollection<ContactDTO> UserSearchResults
        {
            get
            {
                return _userSearchResults;
            }
            set
            {
                if (_userSearchResults != value)
                {
                    _userSearchResults = value;
                    this.RaisePropertyChanged("UserSearchResults");
                }
            }
        }
        public DelegateCommand<ContactDTO> AcceptInvitationAsyncCommand { get; private set; }
        public DelegateCommand<ContactDTO> CancelInvitationAsyncCommand { get; private set; }
        public DelegateCommand<ContactDTO> DeleteContactAsyncCommand { get; private set; }
        public DelegateCommand OpenDirectoryInboxAsyncCommand { get; private set; }
        public DelegateCommand<ContactDTO> RejectInvitationAsyncCommand { get; private set; }
        public DelegateCommand RefreshDataAsyncCommand { get; private set; }
        public DelegateCommand SearchUserCommand { get; private set; }
        public DelegateCommand<ContactDTO> SendInivtationAsyncCommand { get; private set; }

        /// <summary>
        /// Contacts is not created here; it is first assigned by LoadDataAsync, which only
        /// RefreshDataAsync calls.
        /// </summary>
        public DirectoryListViewModel(EventAggregator eventAggregator, INavigationService navigationService) : base(eventAggregator, navigationService)
        {
            InitializeCommands();
            InitializeEvents();
            InitializeProperties();
        }
        /// <summary>
        /// Accepts the invitation by ContactId; on success it marks the search row as accepted,
        /// adds the same DTO to Contacts and recomputes the visibility flags, since Add does not
        /// pass through the Contacts setter. After Add the count is at least one, so the first
        /// branch is the one taken.
        /// </summary>
        private async Task AcceptInvitationAsync(ContactDTO contact)
        {
            var responseToken = await GetToken().ConfigureAwait(true);

            var contactRequest = new AcceptContactInvitationByIdRequest(contact.ContactId);

            var responseAcceptInvitation = await UnitOfWork.ContactRepository.AcceptContactInvitationByIdAsync(contactRequest, responseToken).ConfigureAwait(true);

            if (!responseAcceptInvitation.Item1.Equals(APIResponseCodeType.OK))
            {
                this.ToastMessage = "Por el momento no es posible aceptar la solicitud";
                ShowDangerToast();
                return;
            }
            // UpdateButtonStatesInSearchContact looks the contact up in UserSearchResults with
            // Single, so exactly one search row must share its Id or it throws before the toast
            // and the list update.
            UpdateButtonStatesInSearchContact(contact, "accept");
            this.ToastMessage = "Solicitud aceptada";
            Preferences.Set("IsReload", true);

            Contacts.Add(contact);
            if (this.Contacts.Count > 0)
            {
                this.IsContactsVisible = true;
                this.IsEmptyLoottieVisible = false;
            }
            else
            {
                this.IsContactsVisible = false;
                this.IsEmptyLoottieVisible = true;
            }
            ShowSuccessToast();
        }
        /// <summary>
        /// Handler for ContactAdditionEvent: appends the published DTO, persists the reload flag
        /// and sets the visibility flags itself because Add bypasses the Contacts setter; after Add
        /// the count is at least one, so the early-return branch is the one taken.
        /// </summary>
        private void AddContactInPage(ContactDTO eventParameters)
        {
            Contacts.Add(eventParameters);
            Preferences.Set("IsReload", true);
            if (this.Contacts.Count > 0)
            {
                this.IsContactsVisible = true;
                this.IsEmptyLoottieVisible = false;
                return;
            }
            this.IsContactsVisible = false;
            this.IsEmptyLoottieVisible = true;
        }
        /// <summary>
        /// Cancelling a sent invitation deletes the contact record by ContactId, which
        /// SendInivtationAsync filled from the create response, then restores the Add button on the
        /// search row. Unlike deletion, it does not touch Contacts or the reload flag.
        /// </summary>
        private async Task CancelInvitationAsync(ContactDTO contact)
        {
            var responseToken = await GetToken().ConfigureAwait(true);
            var deleteContactRequest = new DeleteContactByIdRequest(contact.ContactId);

            var responseDeleteContact = await UnitOfWork.ContactRepository.DeleteByIdAsync(deleteContactRequest, responseToken).ConfigureAwait(true);

            if (!responseDeleteContact.Item1.Equals(APIResponseCodeType.OK))
            {
                this.ToastMessage = "Por el momento no es posible cancelar la solicitud";
                ShowDangerToast();
                return;
            }
            UpdateButtonStatesInSearchContact(contact, "delete");
            this.ToastMessage = "Solicitud cancelada";
            ShowSuccessToast();
        }
        /// <summary>
        /// Rejecting uses the same delete call and the same "delete" button state as cancelling;
        /// only the toast texts differ.
        /// </summary>
        private async Task RejectInvitationAsync(ContactDTO contact)
        {
            var responseToken = await GetToken().ConfigureAwait(true);

            var contactRequest = new DeleteContactByIdRequest(contact.ContactId);

            var responseDeleteInvitation = await UnitOfWork.ContactRepository.DeleteByIdAsync(contactRequest, responseToken).ConfigureAwait(true);

            if (!responseDeleteInvitation.Item1.Equals(APIResponseCodeType.OK))
            {
                this.ToastMessage = "Por el momento no es posible rechazar la solicitud";
                ShowDangerToast();
                return;
            }
            UpdateButtonStatesInSearchContact(contact, "delete");
            this.ToastMessage = "Solicitud rechazada";
            ShowSuccessToast();
        }
        /// <summary>
        /// Asks for confirmation first; declining clears IsBusy and returns before any token or
        /// network call.
        /// </summary>
        private async Task DeleteContactAsync(ContactDTO contact)
        {
            var isDeleteContact = "¿Estás seguro de querer eliminar este contacto?";
            var response = await UserDialogs.Instance.ConfirmAsync(isDeleteContact,
                "Eliminar contacto",
                "Eliminar",
                "Cancelar")
                .ConfigureAwait(true);

            if (!response)
            {
                this.IsBusy = false;
                return;
            }

            var responseToken = await GetToken().ConfigureAwait(true);
            var deleteContactRequest = new DeleteContactByIdRequest(contact.ContactId);

            var responseDeleteContact = await UnitOfWork.ContactRepository.DeleteByIdAsync(deleteContactRequest, responseToken).ConfigureAwait(true);

            if (!responseDeleteContact.Item1.Equals(APIResponseCodeType.OK))
            {
                this.ToastMessage = "Por el momento no es posible eliminar el contacto";
                ShowDangerToast();
                return;
            }
			// Remove matches through the collection's equality check, so only an entry equal to
			// the passed DTO is dropped, and the flags are then recomputed because Remove bypasses
			// the Contacts setter. For example, removing the only contact leaves a count of zero,
			// which hides the list and shows the empty animation.
			if (Contacts.Count > 0)
			{
				Contacts.Remove(contact);
			}
            if (this.Contacts.Count > 0)
            {
                this.IsContactsVisible = true;
                this.IsEmptyLoottieVisible = false;
            }
            else
            {
                this.IsContactsVisible = false;
                this.IsEmptyLoottieVisible = true;
            }

            this.ToastMessage = "Contacto eliminado";
            Preferences.Set("IsReload", true);
            ShowSuccessToast();
        }
        /// <summary>
        /// Handles only the empty case: for null or empty text it hides the search results, shows
        /// the contact list and replaces UserSearchResults with a new empty collection; any other
        /// text changes nothing.
        /// </summary>
        private void EvaluateEmptySearchEntry()
        {
            if (this.SearchText == "" || this.SearchText == null)
            {
                this.IsSearchResultsVisible = false;
                this.IsContactsVisible = true;
                this.UserSearchResults = new ObservableCollection<ContactDTO>();
                return;
            }
        }
        /// <summary>
        /// Maps each search response into a ContactDTO in input order and is used both for search
        /// results and for the personal contact list; a null input gives an empty collection rather
        /// than null.
        /// </summary>
        private ObservableCollection<ContactDTO> GetUserSearchResultsDTO(IReadOnlyCollection<GetSearchUserResponse> userSearchResults)
        {
            var results = new ObservableCollection<ContactDTO>();

            if (userSearchResults == null)
            {
                return results;
            }

            foreach (var user in userSearchResults)
            {
                var contactResult = new ContactDTO(user);
                results.Add(contactResult);
            }
            return results;
        }
        /// <summary>
        /// Each command calls the matching private method from an async lambda; the generic ones
        /// receive the ContactDTO the view supplies as command parameter.
        /// </summary>
        private void InitializeCommands()
        {
            this.AcceptInvitationAsyncCommand = new DelegateCommand<ContactDTO>(async (contact) =>
            {
            await AcceptInvitationAsync(contact).ConfigureAwait(true);
            });
            this.DeleteContactAsyncCommand = new DelegateCommand<ContactDTO>(async (contact) =>
            {
            await DeleteContactAsync(contact).ConfigureAwait(true);
            });
            this.CancelInvitationAsyncCommand = new DelegateCommand<ContactDTO>(async (contact) =>
            {
            await CancelInvitationAsync(contact).ConfigureAwait(true);
            });
            this.OpenDirectoryInboxAsyncCommand = new DelegateCommand(async () =>
            {
            await OpenDirectoryInboxAsync().ConfigureAwait(true);
            });
            this.RejectInvitationAsyncCommand = new DelegateCommand<ContactDTO>(async (contact) =>
            {
            await RejectInvitationAsync(contact).ConfigureAwait(true);
            });
            this.RefreshDataAsyncCommand = new DelegateCommand(async () =>
            {
            await RefreshDataAsync().ConfigureAwait(true);
            });
            this.SearchUserCommand = new DelegateCommand(async () =>
            {
            await SearchUser().ConfigureAwait(true);
            });
            this.SendInivtationAsyncCommand = new DelegateCommand<ContactDTO>(async (contact) =>
            {
            await SendInivtationAsync(contact).ConfigureAwait(true);
            });
        }

        /// <summary>
        /// Subscribes handlers for contact additions published with a ContactDTO payload and for
        /// invitation count updates published with an int payload.
        /// </summary>
        private void InitializeEvents() 
        {
            EventAggregator.GetEvent<ContactAdditionEvent>().Subscribe(AddContactInPage);
            EventAggregator.GetEvent<UpdateInvitationsCountEvent>().Subscribe(UpdateInivtationsCount);
        }
        /// <summary>
        /// Defaults show the contact list with no search results and no empty animation. Setting
        /// SearchText to an empty string differs from the initial null field, so the setter runs
        /// and EvaluateEmptySearchEntry gives UserSearchResults an empty collection, making it
        /// non-null from construction on.
        /// </summary>
        private void InitializeProperties()
        {
            this.IsContactsVisible = true;
            this.IsEmptyLoottieVisible = false;
            this.IsSearchResultsVisible = false;
            this.CountInvitations = 0;
            this.IsRefreshingData = true;
            this.SearchText = "";
        }
        private async Task LoadDataAsync()
        {
            // Assigning an empty collection runs the Contacts setter, which turns the empty
            // animation on, so the next line turns it off and neither the list nor the animation
            // shows while the request runs. On failure the method returns with that empty
            // collection and both flags false.
            this.Contacts = new ObservableCollection<ContactDTO>();
            this.IsEmptyLoottieVisible = false;

            var responseToken = await GetToken().ConfigureAwait(true);
            var response = await UnitOfWork.ContactRepository.GetPersonalContactsAsync(responseToken).ConfigureAwait(true);

            if (!response.Item1.Equals(APIResponseCodeType.OK))
            {
                this.ToastMessage = "Por el momento no es posible cargar los contactos";
                ShowDangerToast();
                return;
            }
            var personalContacts = DeserializationHelpers.DeserializeData<IReadOnlyCollection<GetSearchUserResponse>>(response.Item2);

            // The setter already derives both flags from the count, so the check below reaches the
            // same result; IsSearchResultsVisible is cleared so a reload also leaves search mode.
            this.Contacts = GetUserSearchResultsDTO(personalContacts);
            this.IsSearchResultsVisible = false;

            if (this.Contacts.Count > 0)
            {
                this.IsContactsVisible = true;
                this.IsEmptyLoottieVisible = false;
            }
            else
            {
                this.IsEmptyLoottieVisible = true;
                this.IsContactsVisible = false;
            }
        }
        /// <summary>
        /// The IsBusy guard ignores repeated taps while navigation is in progress. Because this
        /// await uses ConfigureAwait(false), the continuation that resets IsBusy is not bound to
        /// the captured context, unlike the other awaits here.
        /// </summary>
        private async Task OpenDirectoryInboxAsync()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            await NavigationService.NavigateAsync("DirectoryInboxPage").ConfigureAwait(false);

            IsBusy = false;
        }
        /// <summary>
        /// Skips the reload if another guarded operation holds IsBusy. IsRefreshingData is cleared
        /// whether or not LoadDataAsync succeeded, since a failed load only shows a toast and
        /// returns.
        /// </summary>
        private async Task RefreshDataAsync()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            await LoadDataAsync().ConfigureAwait(true);
            IsRefreshingData = false;
            IsBusy = false;
        }
        /// <summary>
        /// Validates the text before fetching a token, so a short query sends no request. On
        /// success it switches the page to search mode: results shown, CountResults taken from the
        /// mapped list, and both the contact list and the empty animation hidden.
        /// </summary>
        private async Task SearchUser()
        {
            if (!ValidateSearchCriteria(SearchText))
            {
                this.ToastMessage = "El criterio de búsqueda debe tener al menos 3 caracteres";
                ShowWarningToast();
                return;
            }
            var responseToken = await GetToken().ConfigureAwait(true);
            var userSearched = new GetUsersBySearchParameterRequest(this.SearchText);

            var response = await UnitOfWork.UserRepository.GetUsersBySearchParameterAsync(userSearched, responseToken).ConfigureAwait(true);

            if (!response.Item1.Equals(APIResponseCodeType.OK))
            {
                this.ToastMessage = "Por el momento no es posible realizar la búsqueda";
                ShowDangerToast();
                return;
            }

            var userSearchResults = DeserializationHelpers.DeserializeData<IReadOnlyCollection<GetSearchUserResponse>>(response.Item2);
            this.UserSearchResults = GetUserSearchResultsDTO(userSearchResults);


            this.IsSearchResultsVisible = true;
            this.CountResults = UserSearchResults.Count;
            this.IsContactsVisible = false;
            this.IsEmptyLoottieVisible = false;
        }
        /// <summary>
        /// The create request takes the user's Id, while later cancel and reject calls use
        /// ContactId; storing the created record's Id in contact.ContactId links the two, so the
        /// same DTO can be cancelled afterwards.
        /// </summary>
        private async Task SendInivtationAsync(ContactDTO contact)
        {
            var responseToken = await GetToken().ConfigureAwait(true);

            var contactRequest = new CreateContactRequest(contact.Id);

            var responseAddContact = await UnitOfWork.ContactRepository.CreateAsync(contactRequest, responseToken).ConfigureAwait(true);

            if (!responseAddContact.Item1.Equals(APIResponseCodeType.OK))
            {
                this.ToastMessage = "Por el momento no es posible enviar la solicitud";
                ShowDangerToast();
                return;
            }

            var contactCreated = DeserializationHelpers.DeserializeData<CreateContactResponse>(responseAddContact.Item2);

            this.ToastMessage = "Solicitud enviada";
            ShowSuccessToast();

            contact.ContactId = contactCreated.Id;

            UpdateButtonStatesInSearchContact(contact, "add");
        }
        /// <summary>
        /// Sets button visibility on the search row whose Id matches the passed contact, which need
        /// not be the same instance as the one in UserSearchResults. "add" swaps Add for Cancel and
        /// hides the status text, "delete" brings Add back and hides Cancel and Reject, "accept"
        /// hides Cancel and Reject and shows the status text; any other action string changes
        /// nothing.
        /// </summary>
        private void UpdateButtonStatesInSearchContact(ContactDTO contact, string action)
        {
            var existingContact = UserSearchResults.Single(e => e.Id.Equals(contact.Id));

            switch (action)
            {
                case "add":
                    existingContact.IsAddButtonVisible = false;
                    existingContact.IsCancelButtonVisible = true;
                    existingContact.IsTextStatusVisible = false;
                    break;
                case "delete":
                    existingContact.IsAddButtonVisible = true;
                    existingContact.IsCancelButtonVisible = false;
                    existingContact.IsRejectButtonVisible = false;
                    break;
                case "accept":
                    existingContact.IsCancelButtonVisible = false;
                    existingContact.IsRejectButtonVisible = false;
                    existingContact.IsTextStatusVisible = true;
                    break;
            }
            return;
        }
        /// <summary>
        /// Handler for UpdateInvitationsCountEvent; the published int replaces the count outright.
        /// </summary>
        private void UpdateInivtationsCount(int eventParameters)
        {
            this.CountInvitations = eventParameters;
        }
        /// <summary>
        /// Counts characters after removing plain spaces only, e.g. " a b " becomes "ab" with
        /// length 2 and fails, while "ab c" becomes "abc" and passes; tabs and other whitespace
        /// still count.
        /// </summary>
        private bool ValidateSearchCriteria(string serachText)
        {
            if (serachText.Replace(" ", string.Empty).Length >= 3)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Nothing is saved or released when the page is left.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Reads InvitationsCount only when present as an int; otherwise the current count,
        /// possibly set by the event, is kept.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.TryGetValue<int>("InvitationsCount", out int invitationsCount))
            {
                this.CountInvitations = invitationsCount;
            }
        }
    }
}
