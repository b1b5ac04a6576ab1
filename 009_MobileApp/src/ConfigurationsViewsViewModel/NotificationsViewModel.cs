/*
 * Backs a notification settings screen in which each checkbox property stands for one fixed
 * notification id. Checking a box creates a server record for the current user through the user
 * notification repository, and unchecking it deletes that record. LoadDataAsync fetches the user's
 * existing records, caches them in _getUserNotificationResponses and ticks the matching boxes
 * while _isLoading is true, so those setters send nothing back. The pending-task notification also
 * carries up to two daily reminder hours, chosen in a popup whose result returns through
 * FirstHourSelectionEvent or SecondHourSelectionEvent and is sent as an update to the cached
 * record. Every create, delete and update request sets _isLoading and disables the checkboxes
 * while it runs.
 */
using Application.MobileApp.DTOs;
using Application.MobileApp.Enums;
using Application.MobileApp.Events;
using MobileApp.ViewModels;
using Application.Platform.Colors;
using Application.Shared.BaseResponses;
using Application.Shared.Helpers;
using Application.Shared.UserNotificationRequests;
using Application.Shared.UserNotificationResponses;
using Domain.Enums;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

namespace MobileApp.ConfigurationsViewsViewModel
{
    /// <summary>
    /// UnitOfWork, GetToken, EventAggregator, NavigationService, IsBusy, ToastMessage and the toast
    /// methods are not declared here, so they come from BaseViewModel; the page is INavigationAware
    /// so that OnNavigatedTo can drop the picker event subscriptions.
    /// </summary>
    public class NotificationsViewModel : BaseViewModel, INavigationAware
    {
        #region -- Private attributes --
        /// <summary>
        /// Text shown for the first reminder hour: the chosen Hours.Hour label, or the placeholder
        /// string while no hour is chosen.
        /// </summary>
        private string _firstReminderHourLabel;
        private Color _firstReminderHourDescriptionColor;
        private Color _firstReminderHourLabelColor;
        /// <summary>
        /// Local cache of the user's server records, each pairing a server record Id with the
        /// notification id it belongs to; delete and update look records up here by notification
        /// id.
        /// </summary>
        private List<GetUserNotificationResponse> _getUserNotificationResponses;
        /// <summary>
        /// Backing fields for the checkbox properties; each setter compares against its field, so
        /// assigning the current value again sends no request.
        /// </summary>
        private bool _isAcceptInvitationChecked;
        private bool _isAcceptTaskChecked;
        /// <summary>
        /// Bound to whether the checkboxes accept input; it is false while a create, delete or
        /// update request is running.
        /// </summary>
        private bool _isEnableCheckbox;
        /// <summary>
        /// Mirrors whether SelectedFirstHour is non-null; the setter of SelectedFirstHour keeps the
        /// two in step.
        /// </summary>
        private bool _isFirstHourSelected;
        private bool _isFriendRequestChecekd;
        private bool _isFriendRequestAcceptedChecekd;
        /// <summary>
        /// False while LoadDataAsync is fetching the records and set to true once they have been
        /// applied.
        /// </summary>
        private bool _isFinishLoading;
        /// <summary>
        /// While true, checkbox setters change only local state and send no request; LoadDataAsync
        /// and each request method set it for their duration.
        /// </summary>
        private bool _isLoading;
        private bool _isPendingTaskChecked;
        private bool _isRejectInvitationChecked;
        private bool _isRejectTaskChecked;
        private bool _isRecivedInvitationChecked;
        private bool _isRecivedTaskChecked;
        private bool _isSecondHourSelected;
        private string _secondReminderHourLabel;
        private Color _secondReminderHourDescriptionColor;
        private Color _secondReminderHourLabelColor;
        /// <summary>
        /// Null means no first reminder is set; otherwise it holds an entry from NotificationHours
        /// or an instance built from a stored reminder.
        /// </summary>
        private Hours _selectedFirstHour;
        private Hours _selectedSecondHour;

        #endregion -- Private attributes --
        #region -- Public properties --
        /// <summary>
        /// One selectable reminder hour: Id is the two-digit hour and Hour is the label that is
        /// shown and sent to the server, for example "09" and "09:00H".
        /// </summary>
        public class Hours
        {
            /// <summary>
            /// Compared in IsValidHour and matched by SetSelectedFirstHourOption and
            /// SetSelectedSecondHourOption against the id the picker publishes.
            /// </summary>
            public string Id { get; private set; }
            public string Hour { get; private set; }

            public Hours(string id, string hour)
            {
                Id = id;
                Hour = hour;
            }
        }
        public string FirstReminderHourLabel
        {
            get => _firstReminderHourLabel;

            set
            {
                // The inequality check keeps a repeated assignment from raising PropertyChanged;
                // the other properties follow the same pattern.
                if (_firstReminderHourLabel != value)
                {
                    _firstReminderHourLabel = value;
                    RaisePropertyChanged(nameof(FirstReminderHourLabel));
                }
            }
        }
        public Color FirstReminderHourDescriptionColor
        {
            get => _firstReminderHourDescriptionColor;
            set
            {
                // Color comparison is by value, so assigning the same color again raises nothing.
                if (_firstReminderHourDescriptionColor != value)
                {
                    _firstReminderHourDescriptionColor = value;
                    RaisePropertyChanged(nameof(FirstReminderHourDescriptionColor));
                }
            }
        }
        public Color FirstReminderHourLabelColor
        {
            get => _firstReminderHourLabelColor;

            set
            {
                if (_firstReminderHourLabelColor != value)
                {
                    _firstReminderHourLabelColor = value;
                    RaisePropertyChanged(nameof(FirstReminderHourLabelColor));
                }
            }
        }
        public bool IsAcceptInvitationChecked
        {
            get => _isAcceptInvitationChecked;
            set
            {
                if (_isAcceptInvitationChecked != value)
                {
                    _isAcceptInvitationChecked = value;
                    RaisePropertyChanged(nameof(IsAcceptInvitationChecked));
                    // While _isLoading is true, for example when LoadDataAsync ticks this box,
                    // only the UI changes; otherwise checking creates the record for this
                    // notification id and unchecking deletes it, both fire-and-forget.
                    if (!_isLoading)
                    {
                        if (value)
                            _ = CreateUserNotificactionAsync(firstHour: null, secondHour: null, id: "{f1135612-6cd6-4813-b565-075da8f94aeb}");
                        else
                            _ = DeleteUserNotificationAsync(id: "{f1135612-6cd6-4813-b565-075da8f94aeb}");
                    }
                }
            }
        }
        public bool IsAcceptTaskChecked
        {
            get => _isAcceptTaskChecked;
            set
            {
                if (_isAcceptTaskChecked != value)
                {
                    _isAcceptTaskChecked = value;
                    RaisePropertyChanged(nameof(IsAcceptTaskChecked));
                    // Same create-or-delete pattern as IsAcceptInvitationChecked, keyed by this
                    // checkbox's own notification id.
                    if (!_isLoading)
                    {
                        if (value)
                            _ = CreateUserNotificactionAsync(firstHour: null, secondHour: null, id: "{8c9546aa-7508-4f5c-9fc5-05977b45325b}");
                        else
                            _ = DeleteUserNotificationAsync(id: "{8c9546aa-7508-4f5c-9fc5-05977b45325b}");
                    }
                }
            }
        }
        /// <summary>
        /// Set to !_isLoading by each request method, so the boxes are disabled from the start of a
        /// request until it returns.
        /// </summary>
        public bool IsEnableCheckbox
        {
            get => _isEnableCheckbox;
            set
            {
                if (_isEnableCheckbox != value)
                {
                    _isEnableCheckbox = value;
                    RaisePropertyChanged(nameof(IsEnableCheckbox));
                }
            }
        }
        public bool IsFirstHourSelected
        {
            get => _isFirstHourSelected;
            set
            {
                if (_isFirstHourSelected != value)
                {
                    _isFirstHourSelected = value;
                    RaisePropertyChanged(nameof(IsFirstHourSelected));
                    // Once neither reminder hour is set, the pending-task box is unchecked; when
                    // not loading, that clears the inputs and deletes the pending-task record. For
                    // example, clearing the first hour while the second is already null ends with
                    // the record deleted.
                    if (!value && !IsSecondHourSelected)
                    {
                        IsPendingTaskChecked = false;
                    }
                }
            }
        }
        public bool IsFriendRequestChecekd
        {
            get => _isFriendRequestChecekd;
            set
            {
                if (_isFriendRequestChecekd != value)
                {
                    _isFriendRequestChecekd = value;
                    RaisePropertyChanged(nameof(IsFriendRequestChecekd));
                    // Same create-or-delete pattern, keyed by this checkbox's notification id.
                    if (!_isLoading)
                    {
                        if (value)
                            _ = CreateUserNotificactionAsync(firstHour: null, secondHour: null, id: "{b043999c-b98e-4188-aeb1-812aa9e37445}");
                        else
                            _ = DeleteUserNotificationAsync(id: "{b043999c-b98e-4188-aeb1-812aa9e37445}");
                    }
                }
            }
        }
        public bool IsFriendRequestAcceptedChecekd
        {
            get => _isFriendRequestAcceptedChecekd;
            set
            {
                if (_isFriendRequestAcceptedChecekd != value)
                {
                    _isFriendRequestAcceptedChecekd = value;
                    RaisePropertyChanged(nameof(IsFriendRequestAcceptedChecekd));
                    // Same create-or-delete pattern, keyed by this checkbox's notification id.
                    if (!_isLoading)
                    {
                        if (value)
                            _ = CreateUserNotificactionAsync(firstHour: null, secondHour: null, id: "{6ed4a408-6a3e-4ed0-8875-d41799b63c26}");
                        else
                            _ = DeleteUserNotificationAsync(id: "{6ed4a408-6a3e-4ed0-8875-d41799b63c26}");
                    }
                }
            }
        }
        /// <summary>
        /// Bound so the view can tell whether the initial fetch has been applied.
        /// </summary>
        public bool IsFinishLoading
        {
            get => _isFinishLoading;
            set
            {
                if (_isFinishLoading != value)
                {
                    _isFinishLoading = value;
                    RaisePropertyChanged(nameof(IsFinishLoading));
                }
            }
        }
        /// <summary>
        /// The pending-task checkbox, which also owns the two daily reminder hours and the
        /// description colors.
        /// </summary>
        public bool IsPendingTaskChecked
        {
            get => _isPendingTaskChecked;

            set
            {
                if (_isPendingTaskChecked != value)
                {
                    _isPendingTaskChecked = value;
                    RaisePropertyChanged(nameof(IsPendingTaskChecked));
                    // During LoadDataAsync this branch is skipped, which is why LoadDataAsync sets
                    // the description colors and hours itself before ticking the box.
                    if (!_isLoading)
                    {
                        // Checking starts with a default first reminder of "09:00H" and creates
                        // the record with that as the first reminder and no second one.
                        if (value)
                        {
                            SelectedFirstHour = new Hours("09", "09:00H");
                            FirstReminderHourDescriptionColor = TextColors.PrimaryTextColor;
                            SecondReminderHourDescriptionColor = TextColors.PrimaryTextColor;
                            FirstReminderHourLabel = SelectedFirstHour.Hour;
                            _ = CreateUserNotificactionAsync(firstHour: SelectedFirstHour.Hour, secondHour: null, id: "{10279d29-b69c-45ad-8450-a7ab9e730713}");
                        }
                        else
                        {
                            // Unchecking greys the descriptions, clears both hours and deletes the
                            // record. CleanInputs re-enters this setter through the hour flags,
                            // but by then the field is already false, so the inequality check
                            // stops the recursion.
                            FirstReminderHourDescriptionColor = TextColors.SecondaryTextColor;
                            SecondReminderHourDescriptionColor = TextColors.SecondaryTextColor;
                            CleanInputs();
                            _ = DeleteUserNotificationAsync(id: "{10279d29-b69c-45ad-8450-a7ab9e730713}"); 
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same create-or-delete pattern, keyed by this checkbox's notification id.
        /// </summary>
        public bool IsRejectInvitationChecked
        {
            get => _isRejectInvitationChecked;
            set
            {
                if (_isRejectInvitationChecked != value)
                {
                    _isRejectInvitationChecked = value;
                    RaisePropertyChanged(nameof(IsRejectInvitationChecked));
                    if (!_isLoading)
                    {
                        if (value)
                            _ = CreateUserNotificactionAsync(firstHour: null, secondHour: null, id: "{8d21d35d-5197-42c9-977a-90b02993a485}");
                        else
                            _ = DeleteUserNotificationAsync(id: "{8d21d35d-5197-42c9-977a-90b02993a485}");
                    }
                }
            }
        }
        public bool IsRejectTaskChecked
        {
            get => _isRejectTaskChecked;
            set
            {
                if (_isRejectTaskChecked != value)
                {
                    _isRejectTaskChecked = value;
                    RaisePropertyChanged(nameof(IsRejectTaskChecked));
                    // Same create-or-delete pattern, keyed by this checkbox's notification id.
                    if (!_isLoading)
                    {
                        if (value)
                            _ = CreateUserNotificactionAsync(firstHour: null, secondHour: null, id: "{fdf2c0f1-9e60-406a-a7cd-88476d8d0ae2}");
                        else
                            _ = DeleteUserNotificationAsync(id: "{fdf2c0f1-9e60-406a-a7cd-88476d8d0ae2}");
                    }
                }
            }
        }
        public bool IsRecivedInvitationChecked
        {
            get => _isRecivedInvitationChecked;
            set
            {
                if (_isRecivedInvitationChecked != value)
                {
                    _isRecivedInvitationChecked = value;
                    RaisePropertyChanged(nameof(IsRecivedInvitationChecked));
                    // Same create-or-delete pattern, keyed by this checkbox's notification id.
                    if (!_isLoading)
                    {
                        if (value)
                            _ = CreateUserNotificactionAsync(firstHour: null, secondHour: null, id: "{c27beb4f-d782-4495-a2f5-d36a4a70631a}");
                        else
                            _ = DeleteUserNotificationAsync(id: "{c27beb4f-d782-4495-a2f5-d36a4a70631a}");
                    }
                }
            }
        }
        public bool IsRecivedTaskChecked
        {
            get => _isRecivedTaskChecked;
            set
            {
                if (_isRecivedTaskChecked != value)
                {
                    _isRecivedTaskChecked = value;
                    RaisePropertyChanged(nameof(IsRecivedTaskChecked));
                    // Same create-or-delete pattern, keyed by this checkbox's notification id.
                    if (!_isLoading)
                    {
                        if (value)
                            _ = CreateUserNotificactionAsync(firstHour: null, secondHour: null, id: "{f77fbba6-a8ce-490f-9cec-220cde44bcc0}");
                        else
                            _ = DeleteUserNotificationAsync(id: "{f77fbba6-a8ce-490f-9cec-220cde44bcc0}");
                    }
                }
            }
        }
        public bool IsSecondHourSelected
        {
            get => _isSecondHourSelected;
            set
            {
                if (_isSecondHourSelected != value)
                {
                    _isSecondHourSelected = value;
                    RaisePropertyChanged(nameof(IsSecondHourSelected));
                    // Mirror of IsFirstHourSelected: once both hours are unset, the pending-task
                    // box is unchecked.
                    if (!value && !IsFirstHourSelected)
                    {
                        IsPendingTaskChecked = false;
                    }
                }
            }
        }
        /// <summary>
        /// The 24 whole hours built in the constructor; they supply the picker options and the
        /// instance chosen after a picker selection.
        /// </summary>
        public Collection<Hours> NotificationHours { get; set; }
        public string SecondReminderHourLabel
        {
            get => _secondReminderHourLabel;
            set
            {
                if (_secondReminderHourLabel != value)
                {
                    _secondReminderHourLabel = value;
                    RaisePropertyChanged(nameof(SecondReminderHourLabel));
                }
            }
        }
        /// <summary>
        /// Hours does not override equality, so the comparison is by reference; a new Hours with
        /// the same values still counts as a change.
        /// </summary>
        public Hours SelectedFirstHour
        {
            get => _selectedFirstHour;
            set
            {
                if (_selectedFirstHour != value)
                {
                    _selectedFirstHour = value;
                    RaisePropertyChanged(nameof(SelectedFirstHour));
                    // Clearing the hour restores the placeholder label and grey color and clears
                    // IsFirstHourSelected, which may uncheck the pending-task box when the second
                    // hour is also unset.
                    if (value == null)
                    {
                        FirstReminderHourLabel = "Sin Establecer";
                        FirstReminderHourLabelColor = TextColors.SecondaryTextColor;
                        IsFirstHourSelected = false;
                        return;
                    }
                    // A non-null hour shows its label in the primary color and marks the first
                    // hour as selected.
                    FirstReminderHourLabel = value.Hour;
                    FirstReminderHourLabelColor = TextColors.PrimaryTextColor;
                    IsFirstHourSelected = true;
                }
            }
        }
        public Hours SelectedSecondHour
        {
            get => _selectedSecondHour;
            set
            {
                // Same reference comparison as SelectedFirstHour.
                if (_selectedSecondHour != value)
                {
                    _selectedSecondHour = value;
                    RaisePropertyChanged(nameof(SelectedSecondHour));
                    // Clearing sets IsSecondHourSelected to false first, so the pending-task check
                    // in that setter runs before the label is reset.
                    if (value == null)
                    {
                        IsSecondHourSelected = false;
                        SecondReminderHourLabel = "Sin Establecer";
                        SecondReminderHourLabelColor = TextColors.SecondaryTextColor;
                        return;
                    }
                    IsSecondHourSelected = true;
                    SecondReminderHourLabel = value.Hour;
                    SecondReminderHourLabelColor = TextColors.PrimaryTextColor;
                }
            }
        }
        public Color SecondReminderHourDescriptionColor
        {
            get => _secondReminderHourDescriptionColor;
            set
            {
                if (_secondReminderHourDescriptionColor != value)
                {
                    _secondReminderHourDescriptionColor = value;
                    RaisePropertyChanged(nameof(SecondReminderHourDescriptionColor));
                }
            }
        }
        public Color SecondReminderHourLabelColor
        {
            get => _secondReminderHourLabelColor;
            set
            {
                if (_secondReminderHourLabelColor != value)
                {
                    _secondReminderHourLabelColor = value;
                    RaisePropertyChanged(nameof(SecondReminderHourLabelColor));
                }
            }
        }
        #endregion -- Public properties --

        #region -- Commands --
        /// <summary>
        /// Each clear command drops one reminder hour and, if the other hour is still set, updates
        /// the server record.
        /// </summary>
        public DelegateCommand CleanFirstHourCommand { get; private set; }
        public DelegateCommand CleanSecondHourCommand { get; private set; }
        /// <summary>
        /// Each open command shows the single-option picker for its reminder hour; the wiring is in
        /// InitializeCommands.
        /// </summary>
        public DelegateCommand OpenNotificationFirstHourAsyncCommand { get; private set; }
        public DelegateCommand OpenNotificationSecondHourAsyncCommand { get; private set; }
        #endregion -- Commands --
        #region -- Constructors --
        public NotificationsViewModel(IEventAggregator eventAggregator, INavigationService navigationService) : base(eventAggregator, navigationService)
        {
            // Commands are created before anything else, so the bindings find them non-null.
            InitializeCommands();
            // The fetch is started without being awaited; the remaining constructor lines set the
            // placeholder labels, grey colors and the hour list.
            _ = LoadDataAsync();
            _getUserNotificationResponses = new List<GetUserNotificationResponse>();
            FirstReminderHourLabel = "Sin Establecer";
            FirstReminderHourLabelColor = TextColors.SecondaryTextColor;
            FirstReminderHourDescriptionColor = TextColors.SecondaryTextColor;
            SecondReminderHourLabel = "Sin Establecer";
            SecondReminderHourLabelColor = TextColors.SecondaryTextColor;
            SecondReminderHourDescriptionColor = TextColors.SecondaryTextColor;
            // Checkboxes start enabled and are disabled only while a request runs.
            IsEnableCheckbox = true;
            // Ids run from "00" to "23" and labels from "00:00H" to "23:00H", matching the
            // two-character prefix LoadDataAsync takes from stored reminders.
            this.NotificationHours = new Collection<Hours>()
            {
            new Hours("00","00:00H"),
            new Hours("01","01:00H"),
            new Hours("02","02:00H"),
            new Hours("03","03:00H"),
            new Hours("04","04:00H"),
            new Hours("05","05:00H"),
            new Hours("06","06:00H"),
            new Hours("07","07:00H"),
            new Hours("08","08:00H"),
            new Hours("09","09:00H"),
            new Hours("10","10:00H"),
            new Hours("11","11:00H"),
            new Hours("12","12:00H"),
            new Hours("13","13:00H"),
            new Hours("14","14:00H"),
            new Hours("15","15:00H"),
            new Hours("16","16:00H"),
            new Hours("17","17:00H"),
            new Hours("18","18:00H"),
            new Hours("19","19:00H"),
            new Hours("20","20:00H"),
            new Hours("21","21:00H"),
            new Hours("22","22:00H"),
            new Hours("23","23:00H")
            };
        }
        #endregion -- Constructors --

        #region -- private helpers --
        /// <summary>
        /// Clears the second hour before the first. When the first is cleared, both flags are false
        /// and the pending-task box is set to false, which is already its state when called from
        /// that setter.
        /// </summary>
        private void CleanInputs()
        {
            SelectedSecondHour = null;
            SelectedFirstHour = null;
        }
        /// <summary>
        /// Clearing the first hour with a second hour set sends an update with a null first
        /// reminder and the second reminder unchanged. With no second hour set, the setter chain
        /// unchecks the pending-task box and deletes the record instead, so no update is sent.
        /// </summary>
        private void CleanUpdateFirstRemainderHour()
        {
            SelectedFirstHour = null;
            if (SelectedSecondHour is not null)
            {
                _ = UpdateUserNotificactionAsync(id: "{10279d29-b69c-45ad-8450-a7ab9e730713}");
            }
        }
        /// <summary>
        /// Mirror of CleanUpdateFirstRemainderHour for the second hour.
        /// </summary>
        private void CleanUpdateSecondRemainderHour()
        {
            SelectedSecondHour = null;
            if (SelectedFirstHour is not null)
            {
                _ = UpdateUserNotificactionAsync(id: "{10279d29-b69c-45ad-8450-a7ab9e730713}");
            }
        }
        /// <summary>
        /// Creates the server record for one notification id with optional reminder labels; on
        /// success the returned record Id is cached so later deletes and updates can find it.
        /// </summary>
        private async Task CreateUserNotificactionAsync(string firstHour, string secondHour, string id)
        {
            // _isLoading is set before the first await, so checkbox changes made while this
            // request runs change only local state.
            _isLoading = true;
            IsEnableCheckbox = !_isLoading;
            var token = await GetToken();
            var createUserNotificationRequest = new CreateUserNotificationRequest(firstDailyReminder: firstHour, secondDailyReminder: secondHour, id: id);
            // Item1 carries the response status and Item2 the payload that is deserialized on
            // success.
            var task = await UnitOfWork.UserNotificationRepository.CreateUserNotificationAsync(request: createUserNotificationRequest, token: token);
            if (task.Item1.Equals(APIResponseCodeType.IsSuccessStatusCode))
            {
                var createUserNotificationResponse = DeserializationHelpers.DeserializeData<CreateUserNotificationResponse>(task.Item2);
                // Only the server Id and the notification id are cached; the reminder hours remain
                // in the selected-hour properties.
                var userNotification = new GetUserNotificationResponse()
                {
                    Id = createUserNotificationResponse.Id,
                    NotificationId = id
                };
                _getUserNotificationResponses.Add(userNotification);
            }
            else
            {
                // On failure the checkbox is enabled again and the local checked state stays as
                // the user set it; nothing here reverts it.
                ToastMessage = "Por el momento no es posible marcar en la lista de notificaciones";
                ShowDangerToast();
                _isLoading = false;
                IsEnableCheckbox = !_isLoading;
                return;
            }
            _isLoading = false;
            IsEnableCheckbox = !_isLoading;
        }
        private async Task DeleteUserNotificationAsync(string id)
        {
            // Deletion needs the server record id, which is found by notification id in the cached
            // list filled by LoadDataAsync or CreateUserNotificactionAsync. Nothing is sent if no
            // record with this notification id is cached, for example when an earlier create for
            // it failed.
            var userNotification = _getUserNotificationResponses.FirstOrDefault(e => e.NotificationId.Equals(id));
            if (userNotification is null)
                return;
            // Set only after the cache lookup succeeds, so a missing record leaves the checkboxes
            // enabled.
            _isLoading = true;
            IsEnableCheckbox = !_isLoading;
            var token = await GetToken();
            var deleteTaskByIdRequest = new DeleteUserNotificationByIdRequest(userNotification.Id);
            var task = await UnitOfWork.UserNotificationRepository.DeleteUserNotificationAsync(request: deleteTaskByIdRequest, token: token);
            if (task.Item1.Equals(APIResponseCodeType.IsSuccessStatusCode))
            {
                // Removing the entry means a later create for the same notification id adds a
                // fresh entry, and a repeated delete finds nothing to send.
                _getUserNotificationResponses.Remove(userNotification);
            }
            else
            {
                ToastMessage = "Por el momento no es posible desmarcar en la lista de notificaciones";
                ShowDangerToast();
                _isLoading = false;
                IsEnableCheckbox = !_isLoading;
                return;
            }
            _isLoading = false;
            IsEnableCheckbox = !_isLoading;
        }
        /// <summary>
        /// The open commands wrap the async picker methods in lambdas awaited with
        /// ConfigureAwait(true), so their continuations return to the captured context.
        /// </summary>
        private void InitializeCommands()
        {
            CleanFirstHourCommand = new DelegateCommand(CleanUpdateFirstRemainderHour);
            CleanSecondHourCommand = new DelegateCommand(CleanUpdateSecondRemainderHour);
            OpenNotificationFirstHourAsyncCommand = new DelegateCommand(async () => await OpenNotificationFirsHourPickerAsync().ConfigureAwait(true));
            OpenNotificationSecondHourAsyncCommand = new DelegateCommand(async () => await OpenNotificationSecondHourPickerAsync().ConfigureAwait(true));
        }
        /// <summary>
        /// Both selected hours must be non-null: each caller checks the other hour and has just set
        /// its own. Two equal ids, for example "09" and "09", show a warning toast and return
        /// false.
        /// </summary>
        private bool IsValidHour()
        {
            if (SelectedFirstHour.Id.Equals(SelectedSecondHour.Id) || SelectedSecondHour.Id.Equals(SelectedFirstHour.Id))
            {
                ToastMessage = "Las horas de recordatorio deben ser diferentes";
                ShowWarningToast();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Fetches all records for the user, replaces the cache with them and ticks the matching
        /// checkboxes; _isLoading stays true throughout, so none of those setters sends a request.
        /// </summary>
        private async Task LoadDataAsync()
        {
            _isLoading = true;
            IsFinishLoading = !_isLoading;
            var token = await GetToken();
            var task =  await UnitOfWork.UserNotificationRepository.GetUserNotificationAsync(token);
            if (task.Item1.Equals(APIResponseCodeType.IsSuccessStatusCode))
            {
                // The deserialized list replaces the cache entirely, including entries for ids
                // that no case below handles.
                _getUserNotificationResponses = DeserializationHelpers.DeserializeData<List<GetUserNotificationResponse>>(task.Item2);
                foreach (var item in _getUserNotificationResponses)
                {
                    switch (item.NotificationId)
                    {
                        case "{f1135612-6cd6-4813-b565-075da8f94aeb}":
                            IsAcceptInvitationChecked = true;
                            break;
                        case "{8c9546aa-7508-4f5c-9fc5-05977b45325b}":
                            IsAcceptTaskChecked = true;
                            break;
                        // The pending-task record restores both reminder hours before the box is
                        // ticked, because the setter's own branch is skipped while loading.
                        case "{10279d29-b69c-45ad-8450-a7ab9e730713}":
                            FirstReminderHourDescriptionColor = TextColors.PrimaryTextColor;
                            SecondReminderHourDescriptionColor = TextColors.PrimaryTextColor;
                            if (item.FirstDailyReminder is not null)
                            {
                                var firstHourLabel = item.FirstDailyReminder;
                                // The Id is the first two characters of the stored label, so
                                // "14:00H" gives Id "14" and label "14:00H", which IsValidHour can
                                // compare with a NotificationHours entry.
                                var firstHour = item.FirstDailyReminder.Substring(0, 2);
                                SelectedFirstHour= new Hours(firstHour, firstHourLabel);
                            }
                            else SelectedFirstHour = null;
                            if (item.SecondDailyReminder is not null)
                            {
                                var secondHourLabel = item.SecondDailyReminder;
                                var secondHour = item.SecondDailyReminder.Substring(0, 2);
                                SelectedSecondHour= new Hours(secondHour, secondHourLabel);
                            }
                            else SelectedSecondHour = null;
                            // While loading, this only ticks the box; it does not apply the
                            // default "09:00H" or create a record.
                            IsPendingTaskChecked = true;
                            break;
                        case "{8d21d35d-5197-42c9-977a-90b02993a485}":
                            IsRejectInvitationChecked = true;
                            break;
                        case "{fdf2c0f1-9e60-406a-a7cd-88476d8d0ae2}":
                            IsRejectTaskChecked = true;
                            break;
                        case "{c27beb4f-d782-4495-a2f5-d36a4a70631a}":
                            IsRecivedInvitationChecked = true;
                            break;
                        case "{f77fbba6-a8ce-490f-9cec-220cde44bcc0}":
                            IsRecivedTaskChecked = true;
                            break;
                        case "{6ed4a408-6a3e-4ed0-8875-d41799b63c26}":
                            IsFriendRequestAcceptedChecekd = true;
                            break;
                        case "{b043999c-b98e-4188-aeb1-812aa9e37445}":
                            IsFriendRequestChecekd = true;
                            break;
                        // Records with any other notification id stay in the cache but set no
                        // checkbox.
                        default:
                            break;
                    }
                }
            }
            else
            {
                // On a failed fetch a danger toast is shown, the cache keeps its previous contents
                // and _isLoading is reset so later toggles send requests.
                ToastMessage = "Por el momento no es posible recuperar la lista de notificaciones";
                ShowDangerToast();
                _isLoading = false;
                return;
            }
            _isLoading = false;
            IsFinishLoading = !_isLoading;
        }
        /// <summary>
        /// Opens the single-option picker for the first reminder and subscribes
        /// SetSelectedFirstHourOption, which receives the id the picker publishes.
        /// </summary>
        private async Task OpenNotificationFirsHourPickerAsync()
        {
            var selectedHour = SelectedFirstHour;
            // IsBusy blocks a second picker from opening while one is being shown.
            if (IsBusy)
                return;
            IsBusy = true;
            // Each option carries the Hours Id as its id and the label as its value, so the id
            // published back can be matched to NotificationHours.
            var singleOptiionDTOCollection = new Collection<SingleOptionDTO>();
            foreach (var item in NotificationHours)
            {
                var singleOptionDTO = new SingleOptionDTO(id: item.Id, value: item.Hour);
                singleOptiionDTOCollection.Add(singleOptionDTO);
            }
            // Preselects the current first hour, or "12:00H" when none is set.
            if (SelectedFirstHour is not null) selectedHour = SelectedFirstHour;
            else selectedHour = new Hours("12", "12:00H");
            var setSingleOptionDTO = new SingleOptionDTO(id: selectedHour.Id, value: selectedHour.Hour);
            singleOptiionDTOCollection.OrderBy(e => e.Value).ToArray();
            // These keys and values are what the popup reads; SelectingFirstHour identifies which
            // reminder the choice is for.
            var navigationParameters = new NavigationParameters
            {
                { "OptionPickerPopupTitle", "Primer Recordatorio"},
                { "SelectedOption", setSingleOptionDTO},
                { "OptionSelectionType", SingleOptionSelectionType.SelectingFirstHour },
                { "OptionsForPicker", singleOptiionDTOCollection }
            };
            // The handler is unsubscribed again in OnNavigatedTo.
            _ = EventAggregator.GetEvent<FirstHourSelectionEvent>().Subscribe(SetSelectedFirstHourOption);
            await NavigationService.NavigateAsync("SingleOptionPickerPopup", navigationParameters).ConfigureAwait(false);
            IsBusy = false;
        }
        /// <summary>
        /// Mirror of OpenNotificationFirsHourPickerAsync for the second reminder, using
        /// SecondHourSelectionEvent and SelectingSecondHour.
        /// </summary>
        private async Task OpenNotificationSecondHourPickerAsync()
        {
            var selectedHour = SelectedSecondHour;
            if (IsBusy)
                return;
            IsBusy = true;
            var singleOptiionDTOCollection = new Collection<SingleOptionDTO>();
            foreach (var item in NotificationHours)
            {
                var singleOptionDTO = new SingleOptionDTO(id: item.Id, value: item.Hour);
                singleOptiionDTOCollection.Add(singleOptionDTO);
            }
            // Preselects the current second hour, or "12:00H" when none is set.
            if (SelectedSecondHour is not null) selectedHour = SelectedSecondHour;
            else selectedHour = new Hours("12", "12:00H");
            var setSingleOptionDTO = new SingleOptionDTO(id: selectedHour.Id, value: selectedHour.Hour);
            singleOptiionDTOCollection.OrderBy(e => e.Value).ToArray();
            var navigationParameters = new NavigationParameters
            {
                { "OptionPickerPopupTitle", "Segundo Recordatorio"},
                { "SelectedOption", setSingleOptionDTO},
                { "OptionSelectionType", SingleOptionSelectionType.SelectingSecondHour },
                { "OptionsForPicker", singleOptiionDTOCollection }
            };
            // The handler is unsubscribed again in OnNavigatedTo.
            _ = EventAggregator.GetEvent<SecondHourSelectionEvent>().Subscribe(SetSelectedSecondHourOption);
            await NavigationService.NavigateAsync("SingleOptionPickerPopup", navigationParameters).ConfigureAwait(false);
            IsBusy = false;
        }
        /// <summary>
        /// Receives the chosen Hours Id from the picker. First throws if the id is not in
        /// NotificationHours.
        /// </summary>
        private void SetSelectedFirstHourOption(string eventParameters)
        {
            var previousHour = SelectedFirstHour;
            SelectedFirstHour = NotificationHours.First(e => e.Id.Equals(eventParameters));
            // Validation is needed only when the second hour is set. For example, first "09"
            // against second "09" fails, and the previous first hour is restored with no update
            // sent.
            if (SelectedSecondHour is not null)
            {
                if (IsValidHour())
                {
                    _ = UpdateUserNotificactionAsync(id: "{10279d29-b69c-45ad-8450-a7ab9e730713}");
                }
                else
                {
                    // Restoring a null previous hour brings back the placeholder, but the
                    // pending-task box stays checked because the second hour is still set.
                    SelectedFirstHour = previousHour;
                }
            }
            else
            {
                _ = UpdateUserNotificactionAsync(id: "{10279d29-b69c-45ad-8450-a7ab9e730713}");
            }
        }
        /// <summary>
        /// Mirror of SetSelectedFirstHourOption: selects the second hour, validates it against the
        /// first and updates or reverts.
        /// </summary>
        private void SetSelectedSecondHourOption(string eventParameters)
        {
            var previousHour = SelectedSecondHour;
            SelectedSecondHour = NotificationHours.First(e => e.Id.Equals(eventParameters));
            if (SelectedFirstHour is not null)
            {
                if (IsValidHour())
                {
                    _ = UpdateUserNotificactionAsync(id: "{10279d29-b69c-45ad-8450-a7ab9e730713}");
                }
                else SelectedSecondHour = previousHour;
            }
            else
            {
                _ = UpdateUserNotificactionAsync(id: "{10279d29-b69c-45ad-8450-a7ab9e730713}");
            }
        }
        /// <summary>
        /// Sends both current hours, with null for an unset one, to the record cached for the
        /// pending-task notification; nothing is sent if that record is not in the cached list.
        /// </summary>
        private async Task UpdateUserNotificactionAsync(string id)
        {
            // Labels are read before any await, so the request carries the hours as they were when
            // it was started.
            var firstHour = SelectedFirstHour?.Hour;
            var secondHour = SelectedSecondHour?.Hour;
            var userNotification = _getUserNotificationResponses.FirstOrDefault(e => e.NotificationId.Equals(id));
            if (userNotification is null)
                return;
            _isLoading = true;
            IsEnableCheckbox = !_isLoading;
            var token = await GetToken();
            var updateDailyRemindersOfUserNotificationRequest = new UpdateDailyRemindersOfUserNotificationRequest(firstDailyReminder: firstHour, secondDailyReminder: secondHour, id: userNotification.Id);
            var task = await UnitOfWork.UserNotificationRepository.UpdateDailyRemindersOfUserNotificationAsync(request: updateDailyRemindersOfUserNotificationRequest, token: token);
            // On failure a danger toast is shown and the selected hours stay as changed locally;
            // nothing reverts them.
            if (!task.Item1.Equals(APIResponseCodeType.IsSuccessStatusCode))
            {
                ToastMessage = "Por el momento no es posible actulizar en la hora de notificaciones";
                ShowDangerToast();
                _isLoading = false;
                IsEnableCheckbox = !_isLoading;
                return;
            }
            _isLoading = false;
            IsEnableCheckbox = !_isLoading;
        }
        #endregion -- private helpers --
        #region -- INavigationAware implementation --
        /// <summary>
        /// Nothing is released on leaving; the subscriptions are dropped in OnNavigatedTo.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Removes the picker handlers whenever this view model is navigated to, so each picker
        /// opening starts from one fresh subscription.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            EventAggregator.GetEvent<FirstHourSelectionEvent>().Unsubscribe(SetSelectedFirstHourOption);
            EventAggregator.GetEvent<SecondHourSelectionEvent>().Unsubscribe(SetSelectedSecondHourOption);
        }
        #endregion -- INavigationAware implementation --
    }
}
