using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Xamarin.Essentials;
using Application.Shared.Extensions;
using MobileApp.ViewModels;
using Application.MobileApp.DTOs;
using Application.MobileApp.Enums;
using Application.MobileApp.Events;
using Application.Platform.Enums;
using Application.Platform.Extensions;

namespace MobileApp.TaskViewModels
{
    /// <summary>
    /// Class for use as a view model in TaskFiltersPopup.
    /// </summary>
    public class TaskFiltersViewModel : BasePopupViewModel, INavigatedAware
    {
        #region Private fields

        private string _collaboratorsFilterText;
        private Collection<MultipleOptionDTO> _collaboratorsForSelect;
        /// <summary>
        /// The order of this list matters: index 0 is the default filter; a restored enum value is
        /// looked up by its key.
        /// </summary>
        public Collection<TaskTimeFilterDTO> _timeFilters = new ()
        {
             new (TimeFilterType.Past, EnumExtensions.GetDescription(TimeFilterType.Past)),
             new (TimeFilterType.ThisWeek, EnumExtensions.GetDescription(TimeFilterType.ThisWeek)),
             new (TimeFilterType.NextWeek, EnumExtensions.GetDescription(TimeFilterType.NextWeek)),
             new (TimeFilterType.ThisMonth, EnumExtensions.GetDescription(TimeFilterType.ThisMonth)),
             new (TimeFilterType.NextMonth, EnumExtensions.GetDescription(TimeFilterType.NextMonth)),
             new (TimeFilterType.Other, EnumExtensions.GetDescription(TimeFilterType.Other)),
        };

        private bool _isClearFiltersButtonVisible;
        private bool _isCollaboratorsFilterVisible;
        private bool _isDeadlineChecked;
        private bool _isEdited;
        private bool _isSelectDateButtonVisible;
        private bool _isStartDateChecked;
        private bool _isTimeFilterVisible;
        private Collection<CollaboratorDTO> _selectedCollaborators = new ();
        private DateTime _selectedDeadline;
        private DateTime _selectedStartDate;
        private TaskTimeFilterDTO _selectedTimeFilter;

        #endregion Private fields

        #region Public properties

        /// <summary>
        /// Gets the text of the collaborators filter that will be presented to the user.
        /// </summary>
        public string CollaboratorsFilterText
        {
            get => _collaboratorsFilterText;

            set
            {
                if (_collaboratorsFilterText != value)
                {
                    _collaboratorsFilterText = value;
                    RaisePropertyChanged(nameof(CollaboratorsFilterText));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the button to clear the filters should be present.
        /// </summary>
        public bool IsClearFiltersButtonVisible
        {
            get => _isClearFiltersButtonVisible;

            set
            {
                if (_isClearFiltersButtonVisible != value)
                {
                    _isClearFiltersButtonVisible = value;
                    RaisePropertyChanged(nameof(IsClearFiltersButtonVisible));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the collaborators filter should be visible.
        /// </summary>
        public bool IsCollaboratorsFilterVisible
        {
            get => _isCollaboratorsFilterVisible;

            set
            {
                if (_isCollaboratorsFilterVisible != value)
                {
                    _isCollaboratorsFilterVisible = value;
                    RaisePropertyChanged(nameof(IsCollaboratorsFilterVisible));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the deadline filter is checked.
        /// </summary>
        public bool IsDeadlineChecked
        {
            get => _isDeadlineChecked;

            set
            {
                if (_isDeadlineChecked != value)
                {
                    _isDeadlineChecked = value;
                    RaisePropertyChanged(nameof(IsDeadlineChecked));
                    SetClearFiltersButtonVisibility();
                    IsTimeFilterVisible = value || _isStartDateChecked;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the button to select a date should be visible.
        /// </summary>
        public bool IsSelectDateButtonVisible
        {
            get => _isSelectDateButtonVisible;

            set
            {
                if (_isSelectDateButtonVisible != value)
                {
                    _isSelectDateButtonVisible = value;
                    RaisePropertyChanged(nameof(IsSelectDateButtonVisible));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the start date filter is checked.
        /// </summary>
        public bool IsStartDateChecked
        {
            get => _isStartDateChecked;

            set
            {
                if (_isStartDateChecked != value)
                {
                    _isStartDateChecked = value;
                    RaisePropertyChanged(nameof(IsStartDateChecked));
                    // Toggling either date check refreshes the clear button and shows the timing
                    // filter while at least one of the two checks is on.
                    SetClearFiltersButtonVisibility();
                    IsTimeFilterVisible = value || _isDeadlineChecked;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the timing filter should be visible.
        /// </summary>
        public bool IsTimeFilterVisible
        {
            get => _isTimeFilterVisible;

            set
            {
                if (_isTimeFilterVisible != value)
                {
                    _isTimeFilterVisible = value;
                    RaisePropertyChanged(nameof(IsTimeFilterVisible));
                    // Every change of visibility, showing or hiding, resets the timing choice to
                    // the first entry, which in turn resets both dates through the
                    // SelectedTimeFilter setter.
                    SelectedTimeFilter = _timeFilters[0];
                }
            }
        }

        /// <summary>
        /// Gets the date that will be presented to the user.
        /// </summary>
        public string? SelectedDate
        {
            get
            {
                // Return a range of dates.
                if (!_selectedStartDate.Equals(_selectedDeadline))
                {
                    return $"Desde {_selectedStartDate:yyyy-MM-dd} hasta {_selectedDeadline:yyyy-MM-dd}";
                }

                // Return a selected day.
                return _selectedStartDate.ToString("dddd dd 'de' MMMM 'de' yyyy").FirstCharToUpper();
            }
        }

        /// <summary>
        /// Gets or sets the selected time filter.
        /// </summary>
        public TaskTimeFilterDTO? SelectedTimeFilter
        {
            get => _selectedTimeFilter;

            set
            {
                if (_selectedTimeFilter != value)
                {
                    _selectedTimeFilter = value!;
                    RaisePropertyChanged(nameof(SelectedTimeFilter));
                    // The setter assumes a non-null value; assigning null throws here after the
                    // field is already changed and the property change already raised.
                    IsSelectDateButtonVisible = value!.Key.Equals(TimeFilterType.Other);
                    // Choosing any time filter, including reselecting through the picker, replaces
                    // both dates with a default two-day span around today, e.g. on the 10th: start
                    // the 9th, deadline the 11th. Any custom range picked earlier is discarded.
                    _selectedDeadline = DateTime.Now.AddDays(1).Date;
                    _selectedStartDate = DateTime.Now.AddDays(-1).Date;
                    RaisePropertyChanged(nameof(SelectedDate));
                }
            }
        }

        #endregion Public properties

        #region Delegate commands

        /// <summary>
        /// Gets the command to apply the selected filters.
        /// </summary>
        public DelegateCommand ApplyFiltersAsyncCommand { get; private set; }

        /// <summary>
        /// Gets the command to clear the applied filters.
        /// </summary>
        public DelegateCommand ClearFiltersAsyncCommand { get; private set; }

        /// <summary>
        /// Gets the command to open the calendar picker popup.
        /// </summary>
        public DelegateCommand OpenCalendarPickerPopupAsyncCommand { get; private set; }

        /// <summary>
        /// Gets the command to open the collaborators picker popup.
        /// </summary>
        public DelegateCommand OpenCollaboratorsPickerPopupAsyncCommand { get; private set; }

        /// <summary>
        /// Gets the command to open the timing filter picker popup.
        /// </summary>
        public DelegateCommand OpenTimingOptionPickerAsyncCommand { get; private set; }

        #endregion Delegate commands

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskFiltersViewModel"/> class.
        /// </summary>
        /// <param name="eventAggregator">The instance of the aggregator for events.</param>
        /// <param name="navigationService">The instance of the service for page browsing.</param>
        public TaskFiltersViewModel(IEventAggregator eventAggregator, INavigationService navigationService)
            : base(eventAggregator, navigationService)
        {
            InitializeCommands();
            InitializeProperties();
        }

        #endregion Constructors

        #region Command functionalities

        /// <summary>
        /// Notifies which filters should be applied in the task view.
        /// </summary>
        /// <returns>A task to be executed.</returns>
        private async Task ApplyFiltersAsync()
        {
            // Notify which filters should be applied.
            var eventParameters = new TaskFilterApplicationDTO(_selectedCollaborators, _selectedDeadline, _isDeadlineChecked, _isStartDateChecked, _selectedStartDate, _selectedTimeFilter.Key);
            // Subscribers receive the dates even when their checks are off; the two flags tell
            // them which dates apply.
            EventAggregator.GetEvent<TaskFilterApplicationEvent>().Publish(eventParameters);
            // ConfigureAwait(false) means anything after this await may run off the UI thread.
            await NavigationService.GoBackAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Clears the collaborator filter selection and the time filter application.
        /// </summary>
        /// <returns>A task to be executed.</returns>
        private async Task ClearFiltersAsync()
        {
            // Clears the selected collaborators.
            _selectedCollaborators = new Collection<CollaboratorDTO>();

            // Uncheck date filters.
            IsDeadlineChecked = false;
            // Unchecking both hides the timing filter, which resets the time filter and dates to
            // defaults before they are published.
            IsStartDateChecked = false;

            // Returns to TasksView loading without filters.
            await ApplyFiltersAsync().ConfigureAwait(true);
        }

        #endregion Command functionalities

        #region Initialization methods

        /// <summary>
        /// Initializes the ViewModel's delegate commands.
        /// </summary>
        private void InitializeCommands()
        {
            // The commands have no CanExecute condition; the picker commands guard against
            // repeated taps with IsBusy.
            ApplyFiltersAsyncCommand = new DelegateCommand(async () => { await ApplyFiltersAsync().ConfigureAwait(true); });
            ClearFiltersAsyncCommand = new DelegateCommand(async () => { await ClearFiltersAsync().ConfigureAwait(true); });
            OpenCalendarPickerPopupAsyncCommand = new DelegateCommand(async () => { await OpenCalendarPickerPopupAsync().ConfigureAwait(true);  });
            OpenCollaboratorsPickerPopupAsyncCommand = new DelegateCommand(async () => { await OpenCollaboratorsPickerPopupAsync().ConfigureAwait(true);  });
            OpenTimingOptionPickerAsyncCommand = new DelegateCommand(async () => { await OpenTimingOptionPickerAsync().ConfigureAwait(true);  });
        }

        /// <summary>
        /// Initializes the ViewModel's properties.
        /// </summary>
        private void InitializeProperties()
        {
            CollaboratorsFilterText = "Seleccionar integrantes";
            IsCollaboratorsFilterVisible = false;
            // Setting the first time filter here also sets the default dates, so SelectedDate has
            // values before any navigation.
            SelectedTimeFilter = _timeFilters[0];
        }

        #endregion Initialization methods

        #region Pickers

        /// <summary>
        /// Opens the calendar picker popup.
        /// </summary>
        /// <returns>A task to be executed.</returns>
        private async Task OpenCalendarPickerPopupAsync()
        {
            // Avoid spam event.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            // Opens calendar picker popup.
            var navigationParameters = new NavigationParameters
            {
                { "SelectedDateRange", new DateRangeSelectionDTO(_selectedDeadline, _selectedStartDate) },
            };

            // Starts waiting for the calendar picker's response.
            EventAggregator.GetEvent<DateRangeSelectionEvent>().Subscribe(SetSelectedDates);
            await NavigationService.NavigateAsync("CalendarPickerPopup", navigationParameters).ConfigureAwait(false);
            IsBusy = false;
        }

        /// <summary>
        /// Opens the collaborators picker popup.
        /// </summary>
        /// <returns>A task to be executed.</returns>
        private async Task OpenCollaboratorsPickerPopupAsync()
        {
            // Avoid spam event.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            // Opens multiple option picker popup.
            var options = new Collection<MultipleOptionDTO>();

            // Requires that the Collaborators navigation parameter was supplied; otherwise this
            // field is null and the loop throws. The command is only reachable when the
            // collaborators filter is visible.
            foreach (var collaboratorForSelect in _collaboratorsForSelect!)
            {
                // Each option is marked selected when its Id is already in the current selection,
                // so the picker opens with earlier choices checked.
                bool isCollaboratorSelected = _selectedCollaborators.Any(e => e.Id.Equals(collaboratorForSelect.Id));
                var optionSelectable = new MultipleOptionDTO(collaboratorForSelect.Id, isCollaboratorSelected, collaboratorForSelect.Value);
                options.Add(optionSelectable);
            }

            var navigationParameters = new NavigationParameters
            {
                { "OptionPickerPopupTitle", "Integrantes" },
                { "OptionSelectionType", MultipleOptionSelectionType.Collaborator },
                { "OptionsForPicker", options },
            };

            // Starts waiting for the picker's response.
            EventAggregator.GetEvent<TaskCollaboratorFilterSelectionEvent>().Subscribe(SetSelectedCollaboratorOptions);
            await NavigationService.NavigateAsync("MultipleOptionPickerPopup", navigationParameters).ConfigureAwait(false);
            IsBusy = false;
        }

        /// <summary>
        /// Opens the single option picker popup.
        /// </summary>
        /// <returns>A task to be executed.</returns>
        private async Task OpenTimingOptionPickerAsync()
        {
            // Avoid spam event.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            var options = new Collection<SingleOptionDTO>();

            foreach (var timeFilter in _timeFilters)
            {
                var optionSelectable = new SingleOptionDTO(timeFilter.Key.ToString(), timeFilter.Value);
                options.Add(optionSelectable);
            }

            var currentTimeFilter = new SingleOptionDTO(_selectedTimeFilter.Key.ToString(), _selectedTimeFilter.Value);
            // Options are ordered by their display text, not by enum order.
            var optionsForPicker = options.OrderBy(e => e.Value).ToArray();

            var navigationParameters = new NavigationParameters
            {
                { "OptionPickerPopupTitle", "Tiempo" },
                { "SelectedOption", currentTimeFilter },
                { "OptionSelectionType", SingleOptionSelectionType.TimeFilter },
                { "OptionsForPicker", optionsForPicker },
            };

            // Starts waiting for the picker's response.
            EventAggregator.GetEvent<TaskTimeFilterSelectionEvent>().Subscribe(SetSelectedTimingOption);
            await NavigationService.NavigateAsync("SingleOptionPickerPopup", navigationParameters).ConfigureAwait(false);
            IsBusy = false;
        }

        #endregion Pickers

        #region Business logic

        /// <summary>
        /// Sets the visibility of the button to clear applied filters.
        /// </summary>
        private void SetClearFiltersButtonVisibility()
        {
            // The button reflects date checks and collaborator selection only, not the time
            // filter.
            IsClearFiltersButtonVisible = _isDeadlineChecked || _isStartDateChecked || _selectedCollaborators.Any();
        }

        /// <summary>
        /// Sets the indicator text for the selected collaborators.
        /// </summary>
        private void SetCollaboratorsFilterText()
        {
            // No collaborators.
            if (!_selectedCollaborators.Any())
            {
                CollaboratorsFilterText = "Seleccionar integrantes";
                return;
            }

            // One collaborator.
            int selectedCollaboratorsCount = _selectedCollaborators.Count();

            if (selectedCollaboratorsCount.Equals(1))
            {
                CollaboratorsFilterText = "1 integrante seleccionado";
                return;
            }

            CollaboratorsFilterText = $"{selectedCollaboratorsCount} integrantes seleccionados";
        }

        #endregion Business logic

        #region Events

        /// <summary>
        /// Handles selection events for dates.
        /// </summary>
        private void SetSelectedDates(DateRangeSelectionDTO eventParameters)
        {
            _selectedDeadline = eventParameters.Deadline;
            _selectedStartDate = eventParameters.StartDate;
            RaisePropertyChanged(nameof(SelectedDate));
        }

        /// <summary>
        /// Handles the selection of collaborator filter options.
        /// </summary>
        /// <param name="eventParameters">The parameters sent by the event.</param>
        private void SetSelectedCollaboratorOptions(IEnumerable<string> eventParameters)
        {
            // The selection is replaced, not merged, so an empty result clears all collaborators.
            _selectedCollaborators = new Collection<CollaboratorDTO>();

            foreach (string id in eventParameters)
            {
                // First throws if an Id returned by the picker is not among the offered
                // collaborators.
                var selectedCollaborator = _collaboratorsForSelect.First(e => e.Id.Equals(id));
                var collaborator = new CollaboratorDTO(selectedCollaborator.Value, selectedCollaborator.Id);
                _selectedCollaborators.Add(collaborator);
            }

            // Update the visibility of the clear filters button.
            SetClearFiltersButtonVisibility();

            // Update the indicator text filter only at this point.
            SetCollaboratorsFilterText();
        }

        /// <summary>
        /// Handles the selection of time filter option.
        /// </summary>
        /// <param name="eventParameters">The parameters sent by the event.</param>
        private void SetSelectedTimingOption(string eventParameters)
        {
            // Enum key to select option.
            SelectedTimeFilter = _timeFilters.First(e => e.Key.ToString().Equals(eventParameters));
        }

        #endregion Events

        #region Navigation

        /// <summary>
        /// Runs when the object is no longer the current view during the navigation process.
        /// </summary>
        /// <param name="parameters">The navigation parameters.</param>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Do nothing.
        }

        /// <summary>
        /// Runs when the object becomes the current view during the navigation process.
        /// </summary>
        /// <param name="parameters">The sent to object.</param>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // In order to know if the view has been loaded or if it has already been visited.
            Preferences.Set("IsComeFromPopup", true);

            // View already visited.
            if (_isEdited)
            {
                // Unsubscribe calendar picker events.
                EventAggregator.GetEvent<DateRangeSelectionEvent>().Unsubscribe(SetSelectedDates);

                // Unsubscribe timing picker events.
                EventAggregator.GetEvent<TaskTimeFilterSelectionEvent>().Unsubscribe(SetSelectedTimingOption);

                return;
            }

            // Set before reading parameters so later returns from child popups skip this
            // initialisation.
            _isEdited = true;

            // Add collaborators to MultipleOptionPicker control.
            if (parameters.TryGetValue("Collaborators", out Collection<CollaboratorDTO> collaborators))
            {
                // Every option starts unselected; the current selection is applied when the picker
                // is opened.
                _collaboratorsForSelect = new Collection<MultipleOptionDTO>();

                foreach (var collaborator in collaborators)
                {
                    var collaboratorSelectable = new MultipleOptionDTO(collaborator.Id, false, collaborator.FullName);
                    _collaboratorsForSelect.Add(collaboratorSelectable);
                }

                // The collaborators filter is shown only when a collaborator list was passed in.
                IsCollaboratorsFilterVisible = true;
            }

            // Already selected filters.
            if (parameters.TryGetValue("TaskFiltersApplied", out TaskFilterApplicationDTO lastSelectedOptions))
            {
                // Recover collaborators.
                _selectedCollaborators = new Collection<CollaboratorDTO>();

                // The stored entries are copied into a new collection rather than reusing the
                // published one.
                foreach (var collaborator in lastSelectedOptions.Collaborators)
                {
                    _selectedCollaborators.Add(collaborator);
                }

                SetCollaboratorsFilterText();

                // Recover checked filters state.
                IsStartDateChecked = lastSelectedOptions.IsStartDateChecked;
                // IsDeadlineChecked is restored after IsStartDateChecked, and either change can
                // flip IsTimeFilterVisible, whose setter resets SelectedTimeFilter to the first
                // entry; the stored time filter is therefore reapplied afterwards on the next
                // line, or it would be lost.
                IsDeadlineChecked = lastSelectedOptions.IsDeadlineChecked;

                // Recover selected timing option.
                SelectedTimeFilter = _timeFilters.First(e => e.Key.Equals(lastSelectedOptions.TimeFilter));

                // Update the visibility of the button to clear applied filters.
                SetClearFiltersButtonVisibility();

                // Recover dates if exists.
                if (lastSelectedOptions.Deadline.HasValue)
                {
                    // No stop event to set dates because equals to look today.
                    _selectedDeadline = lastSelectedOptions.Deadline.Value;
                }

                if (lastSelectedOptions.StartDate.HasValue)
                {
                    // No stop event to set dates because equals to look today.
                    _selectedStartDate = lastSelectedOptions.StartDate.Value;
                }

                // The dates were written to the fields directly, so SelectedDate must be refreshed
                // by hand here.
                RaisePropertyChanged(nameof(SelectedDate));
            }
        }

        #endregion Navigation
    }
}
