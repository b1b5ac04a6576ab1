/*
 * Backs a calendar popup that works either in range mode or in single-date mode, depending on what
 * the caller passes. OnNavigatedTo loads a DateRangeSelectionDTO into SelectedDateRange, or else
 * loads a single date and an optional minimum deadline. It then sets exactly one of the two
 * calendar visibility flags. SaveDateAsync sends the user's choice back through the event
 * aggregator, as a DateRangeSelectionEvent or a SingleDateSelectionEvent, and then closes the
 * popup. Results therefore reach the caller through events, not through navigation parameters.
 */
using System;
using System.Threading.Tasks;
using MobileApp.ViewModels;
using Prism.Commands;
using Prism.Navigation;
using Syncfusion.SfCalendar.XForms;
using Prism.Events;
using Application.MobileApp.Events;

namespace MobileApp.SharedPopupsViewModels
{
    public class CalendarPickerViewModel : BasePopupViewModel, INavigatedAware
    {
        #region Fields

        /// <summary>
        /// Set to true on every arrival in OnNavigatedTo and never reset to false here.
        /// </summary>
        private bool _isEnablePastDays;
        private bool _isRangeCalendarVisible;
        private bool _isSingleCalendarVisible;
        /// <summary>
        /// Filled only in single-date mode, and only when the caller supplies "MinDeadline".
        /// </summary>
        private DateTime? _minDeadline;
        /// <summary>
        /// Copied from the initial single date on arrival; it is not updated when the selection
        /// changes later.
        /// </summary>
        private DateTime? _movetoDate;
        private SelectionRange _selectedDateRange;
        private DateTime? _selectedSingleDate;

        #endregion

        #region Constructors

        public CalendarPickerViewModel(IEventAggregator eventAggregator, INavigationService navigationService) : base(eventAggregator, navigationService)
        {
            InitializeCommands();
        }

        #endregion

        #region Properties

        public bool IsEnablePastDays
        {
            get => _isEnablePastDays;
            set
            {
                if (_isEnablePastDays != value)
                {
                    _isEnablePastDays = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsRangeCalendarVisible
        {
            get => _isRangeCalendarVisible;
            set
            {
                if (_isRangeCalendarVisible != value)
                {
                    _isRangeCalendarVisible = value;
                    RaisePropertyChanged();
                }
            }
        }
        public bool IsSingleCalendarVisible
        {
            get => _isSingleCalendarVisible;
            set
            {
                if (_isSingleCalendarVisible != value)
                {
                    _isSingleCalendarVisible = value;
                    RaisePropertyChanged();
                }
            }
        }

        public DateTime? MinDeadline
        {
            get => _minDeadline;
            set
            {
                if (_minDeadline != value)
                {
                    _minDeadline = value;
                    RaisePropertyChanged();
                }
            }
        }

        public DateTime? MovetoDate
        {
            get => _movetoDate;
            set
            {
                if (_movetoDate != value)
                {
                    _movetoDate = value;
                    RaisePropertyChanged();
                }
            }
        }

        public SelectionRange SelectedDateRange
        {
            get => _selectedDateRange;
            set
            {
                if (_selectedDateRange != value)
                {
                    _selectedDateRange = value;
                    RaisePropertyChanged();
                }
            }
        }

        public DateTime? SelectedSingleDate
        {
            get => _selectedSingleDate;
            set
            {
                if (_selectedSingleDate != value)
                {
                    _selectedSingleDate = value;
                    RaisePropertyChanged();
                }
            }
        }

        public DelegateCommand SaveDateAsyncCommand { get; private set; }

        #endregion

        #region Methods

        void InitializeCommands()
        {
            SaveDateAsyncCommand = new DelegateCommand(async () => await SaveDateAsync().ConfigureAwait(true));
        }

        async Task SaveDateAsync()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            // In range mode _selectedDateRange is non-null, because IsRangeCalendarVisible is set
            // true only when SelectedDateRange was assigned in OnNavigatedTo.
            if (_isRangeCalendarVisible)
            {
                // The range's EndDate is passed as the first constructor argument and StartDate as
                // the second.
                EventAggregator.GetEvent<DateRangeSelectionEvent>().Publish(new DateRangeSelectionDTO(_selectedDateRange.EndDate, _selectedDateRange.StartDate));
            }
            else
            {
                // IsBusy is cleared before the early return, so the user can pick a date and press
                // save again while the popup stays open.
                if (_selectedSingleDate == null)
                {
                    IsBusy = false;
                    ToastMessage = "No se ha seleccionado aún la fecha";
                    ShowWarningToast();
                    return;
                }

                // Value is read only after the null check above.
                EventAggregator.GetEvent<SingleDateSelectionEvent>().Publish(_selectedSingleDate.Value);
            }

            // The popup closes only after the event has been published, so subscribers get the
            // date before control returns to them.
            await NavigationService.GoBackAsync().ConfigureAwait(false);
            IsBusy = false;

        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // The same IsBusy flag guards navigation, so an arrival while a save is in progress is
            // ignored.
            if (IsBusy)
                return;

            IsBusy = true;

            // A range parameter takes priority; the single-date parameters are read only when no
            // range was passed.
            if (parameters.TryGetValue("SelectedDateRange", out DateRangeSelectionDTO selectedDateRange))
            {
                // The DTO's StartDate and Deadline become the start and end of the calendar
                // selection.
                SelectedDateRange = new SelectionRange(selectedDateRange.StartDate, selectedDateRange.Deadline);
            }
            else
            {
                if (parameters.TryGetValue("SelectedSingleDate", out DateTime? selectedSingleDate))
                {
                    SelectedSingleDate = selectedSingleDate;
                    MovetoDate = SelectedSingleDate;

                    if (parameters.TryGetValue("MinDeadline", out DateTime? minDeadline))
                        MinDeadline = minDeadline;
                }
            }

            // For example, when a range is passed the range calendar is shown; when none is passed
            // the single calendar is shown even if no date came in, and saving then produces the
            // warning toast.
            IsRangeCalendarVisible = SelectedDateRange != null;
            // This reads the field that the setter on the line above has just updated, so the two
            // lines must keep this order.
            IsSingleCalendarVisible = !_isRangeCalendarVisible;
            IsEnablePastDays = true;
            IsBusy = false;
        }

        #endregion
    }
}
