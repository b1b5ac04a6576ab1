/*
 * Shows the signed-in user's notification history as a list and lets the user open one entry.
 * RefreshDataAsyncCommand fetches the history with the user token and orders it newest first. It
 * wraps each response in a NotificationDTO, toggles the list and empty-animation flags, and
 * publishes the unread count through UpdateNotificationsCountEvent.
 * UpdateReviewedNotificationAsyncCommand marks an unread entry reviewed on the server, answering
 * an invitation first when the type matches, then writes redirect details to Preferences and
 * navigates back. Both commands share the IsBusy flag, so a call made while either is running is
 * ignored.
 */
using Application.MobileApp.DTOs;
using Application.MobileApp.Inbox.Events;
using Application.Shared.Helpers;
using Acr.UserDialogs;
using Application.Shared.NotificationHistoryResponses;
using Application.Shared.ProjectCollaboratorRequests;
using Application.Shared.UpdateNotificationHistoryRequests;
using Domain.Enums;
using MobileApp.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MobileApp.NotificationsViewModels
{
    internal partial class NotificationsListViewModel : BaseViewModel, INavigatedAware
    {
        private ObservableCollection<NotificationDTO> _notifications;
        /// <summary>
        /// Compared verbatim with NotificationDTO.TypeId, braces included, to decide whether
        /// opening a notification first asks the user to accept or reject an invitation.
        /// </summary>
        private const string InvitationReceivedTypeId = "{c27beb4f-d782-4495-a2f5-d36a4a70631a}";

        public DelegateCommand<NotificationDTO> UpdateReviewedNotificationAsyncCommand { get; private set; }


        /// <summary>
        /// Backing fields for the bound flags below; each setter raises PropertyChanged only when
        /// the value actually changes.
        /// </summary>
        private bool _isEmptyLoottieVisible;
        private bool _isNotificationsVisible;
        /// <summary>
        /// Starts true from the constructor and is cleared when a refresh finishes, whether the
        /// load succeeded or not.
        /// </summary>
        private bool _isRefreshingData;

        public bool IsEmptyLoottieVisible
        {
            get { return _isEmptyLoottieVisible; }
            set
            {
                if (_isEmptyLoottieVisible != value)
                {
                    _isEmptyLoottieVisible = value;
                    RaisePropertyChanged(nameof(IsEmptyLoottieVisible));
                }
            }
        }
        public bool IsNotificationsVisible
        {
            get { return _isNotificationsVisible; }
            set
            {
                if (_isNotificationsVisible != value)
                {
                    _isNotificationsVisible = value;
                    RaisePropertyChanged(nameof(IsNotificationsVisible));
                }
            }
        }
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
        public ObservableCollection<NotificationDTO> Notifications
        {
            get => _notifications;
            set
            {
                if (_notifications != value)
                {
                    _notifications = value;
                    RaisePropertyChanged(nameof(Notifications));
                }
            }
        }
        public DelegateCommand RefreshDataAsyncCommand { get; private set; }


        /// <summary>
        /// Commands are created before anything can bind to them, and IsRefreshingData starts true
        /// until RefreshDataAsync completes.
        /// </summary>
        public NotificationsListViewModel(IEventAggregator eventAggregator, INavigationService navigationService) : base(eventAggregator, navigationService)
        {
            InitializeCommands();
            IsRefreshingData = true;
        }


        #region -- Private helpers --
        /// <summary>
        /// Maps each response to a NotificationDTO in input order; a null input yields an empty
        /// collection rather than null, so callers can read Count directly.
        /// </summary>
        private ObservableCollection<NotificationDTO> GetNotificationsDTO(IEnumerable<NotificationHistoriesResponse> notificationsResults)
        {
            ObservableCollection<NotificationDTO> notificationsDTO = new ObservableCollection<NotificationDTO>();

            if (notificationsResults == null)
                return notificationsDTO;

            foreach (NotificationHistoriesResponse notificationResult in notificationsResults)
            {
                NotificationDTO notificationDTO = new NotificationDTO(notificationResult);
                notificationsDTO.Add(notificationDTO);
            }

            return notificationsDTO;
        }
        private void InitializeCommands()
        {
            // ConfigureAwait(true) keeps the continuations on the captured context, where the
            // bound properties are updated.
            RefreshDataAsyncCommand = new DelegateCommand(async () => await RefreshDataAsync().ConfigureAwait(true));
            UpdateReviewedNotificationAsyncCommand = new DelegateCommand<NotificationDTO>(async (NotificationDTO notification) =>
                                                await UpdateReviewedNotificationAsync(notification).ConfigureAwait(true));
        }
        private async Task LoadDataAsync()
        {
            // The old list is replaced and the empty animation hidden before the request, so a
            // failed load leaves an empty list rather than stale entries.
            Notifications = new ObservableCollection<NotificationDTO>();
            IsEmptyLoottieVisible = false;

            var userToken = await GetToken().ConfigureAwait(true);

            var (apiStatusCode, contactsResult) = await UnitOfWork.NotificationHistoryRepository.GetPersonalNotificationHistoriesAsync(userToken).ConfigureAwait(true);

            // On any non-Ok status a toast is shown and the visibility flags keep their previous
            // values.
            if (!apiStatusCode.Equals(APIResponseCodeType.Ok))
            {
                ToastMessage = "Por el momento no es posible cargar los contactos";
                ShowDangerToast();
                return;
            }

            // Newest entries come first, ordered by Created descending.
            var sortedNotifications = DeserializationHelpers.DeserializeData<IReadOnlyCollection<NotificationHistoriesResponse>>(contactsResult)
                                                            .OrderByDescending(e => e.Created);

            Notifications = GetNotificationsDTO(sortedNotifications);

            // Exactly one of the list and the empty animation is made visible.
            if (Notifications.Count > 0)
            {
                IsNotificationsVisible = true;
                IsEmptyLoottieVisible = false;
            }
            else
            {
                IsEmptyLoottieVisible = true;
                IsNotificationsVisible = false;
            }
        }
        private async Task RefreshDataAsync()
        {
            // A refresh requested while this or UpdateReviewedNotificationAsync is running returns
            // at once, leaving IsRefreshingData unchanged.
            if (IsBusy) return;
            IsBusy = true;

            await LoadDataAsync().ConfigureAwait(true);
            // Cleared even when loading failed, which ends the refresh indicator.
            IsRefreshingData = false;

            // Unread entries are those with IsReviwed false; for example, five loaded with two
            // reviewed publishes 3. After a failed load the list is empty and 0 is published.
            var notificationCount = Notifications.Where(e => !e.IsReviwed).Count();

            EventAggregator.GetEvent<UpdateNotificationsCountEvent>().Publish(notificationCount);
            IsBusy = false;
        }
        /// <summary>
        /// Updates the local copy without reloading. The entry with the same Id is shown as
        /// reviewed with its action button hidden, and the recomputed unread count is published, so
        /// 3 unread becomes 2.
        /// </summary>
        private void UpdateNotificatoinInPage(NotificationDTO notification)
        {
            // SingleOrDefault throws if two entries share the Id.
            var notificationToUpdate = Notifications.SingleOrDefault(e => e.Id.Equals(notification.Id));

            notificationToUpdate.IsReviwed = true;
            notificationToUpdate.BackgroundColorNotificaion = NotificationDTO.IsReviwedNotification;
            notificationToUpdate.IsActionButtonVisible = false;
            var notificationCount = Notifications.Where(e => !e.IsReviwed).Count();

            EventAggregator.GetEvent<UpdateNotificationsCountEvent>().Publish(notificationCount);
        }
        /// <summary>
        /// Opens a notification. An unread one is first marked reviewed on the server, and for an
        /// invitation the user's answer is sent before that. An already reviewed one goes straight
        /// to storing the redirect data and navigating back.
        /// </summary>
        private async Task UpdateReviewedNotificationAsync(NotificationDTO notification)
        {
            // Every early return below resets IsBusy so later commands are not blocked.
            if (IsBusy)
                return;
            IsBusy = true;

            // Defaults to the notification type; only a rejected invitation clears it.
            var redirectTo = notification.TypeId;
            if (!notification.IsReviwed)
            {
                string token = await GetToken().ConfigureAwait(true);

                // An invitation to a subfolder is answered from its notification; only an accepted one opens the subfolder.
                if (notification.TypeId == InvitationReceivedTypeId)
                {
                    var invitation = new AcceptOrRejectProjectInvitationByIdRequest(notification.ResourceId);
                    // ConfirmAsync returns true for the accept button and false for reject, and
                    // the dialog shows the notification content.
                    var accept = await UserDialogs.Instance.ConfirmAsync(notification.Content, "Invitación a subcarpeta", "Aceptar", "Rechazar").ConfigureAwait(true);
                    // The ternary picks which call to await; both take the same request built from
                    // ResourceId.
                    var (answerCode, _) = await (accept ? UnitOfWork.ProjectCollaboratorRepository.AcceptProjectInvitationByIdAsync(invitation, token)
                        : UnitOfWork.ProjectCollaboratorRepository.RejectProjectInvitationByIdAsync(invitation, token)).ConfigureAwait(true);
                    // If sending the answer fails, the notification stays unread and no navigation
                    // happens.
                    if (!answerCode.Equals(APIResponseCodeType.Ok))
                    {
                        IsBusy = false;
                        ToastMessage = "Por el momento no es posible responder la invitación";
                        ShowDangerToast();
                        return;
                    }
                    // A rejected invitation stores null under RedirectTo instead of the type id.
                    redirectTo = accept ? redirectTo : null;
                }
                var request = new UpdateNotificationHistoryRequest(notification.Id);

                var (apiStatusCode, _) = await UnitOfWork.NotificationHistoryRepository
                                                .UpdateStatusAsync(request, token).ConfigureAwait(true);

                // For an invitation, the answer has already been sent at this point; if this
                // update fails, the entry still stays unread locally.
                if (!apiStatusCode.Equals(APIResponseCodeType.Ok))
                {
                    IsBusy = false;
                    ToastMessage = "Por el momento no es posible actualizar esta notificación";
                    ShowDangerToast();
                    return;
                }

                // The local entry changes only after the server confirms the update.
                UpdateNotificatoinInPage(notification);
            }

            // Four keys are written before going back; ResourceId, ContentType and ParentId come
            // straight from the notification in every case.
            Preferences.Set("RedirectTo", redirectTo);
            Preferences.Set("ResourceId", notification.ResourceId);
            Preferences.Set("ContentType", notification.ContentType);
            Preferences.Set("ParentId", notification.ParentId);

            // With ConfigureAwait(false), the final IsBusy reset may run off the captured context.
            await NavigationService.GoBackAsync().ConfigureAwait(false);

            IsBusy = false;
        }
        #endregion


        #region -- INavigationAware implementation --
        /// <summary>
        /// Both navigation hooks are empty, so navigating to or from the page loads nothing here.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters) { }
        public void OnNavigatedTo(INavigationParameters parameters) { }
        #endregion
    }
}
