/*
 * Lets the user choose one date and a time of day, then publishes the combination. The view model
 * starts at the current date with 13:00, and OnNavigatedTo can replace both from a
 * SelectedSingleDate parameter, splitting its time into two-digit hour and minute strings.
 * SaveDateAsync joins the date part of SelectedSingleDate with those two strings, publishes the
 * result as a SingleDateSelectionEvent and navigates back.
 */
namespace MobileApp.SharedPopupsViewModels
{
    #region Using
    using System;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using Application.MobileApp.Events;
    using MobileApp.ViewModels;
    using Prism.Commands;
    using Prism.Events;
    using Prism.Navigation;

    #endregion Using

    internal class DateTimePickerViewModel : BasePopupViewModel, INavigatedAware
    {
        #region attributes

        private bool _isEnablePastDays;

        private DateTime _selectedSingleDate;

        /// <summary>
        /// Holds the picked time as two items, hour at index 0 and minute at index 1, which
        /// SaveDateAsync reads.
        /// </summary>
        private ObservableCollection<object> _selectedtime;

        #endregion attributes

        #region Properties

        /// <summary>
        /// Gets or sets a value controls whether the Enable past days.
        /// </summary>
        public bool IsEnablePastDays
        {
            get => _isEnablePastDays;
            set
            {
                if (_isEnablePastDays != value)
                {
                    _isEnablePastDays = value;
                    RaisePropertyChanged(nameof(IsEnablePastDays));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Value of the single date.
        /// </summary>
        public DateTime SelectedSingleDate
        {
            get => _selectedSingleDate;
            set
            {
                if (_selectedSingleDate != value)
                {
                    _selectedSingleDate = value;
                    RaisePropertyChanged(nameof(SelectedSingleDate));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Value of the Selectedtime.
        /// </summary>
        public ObservableCollection<object> SelectedTime
        {
            get => _selectedtime;
            set
            {
                if (_selectedtime != value)
                {
                    _selectedtime = value;
                    RaisePropertyChanged(nameof(SelectedTime));
                }
            }
        }

        /// <summary>
        /// Gets the SaveDate command..
        /// </summary>
        public DelegateCommand SaveDateAsyncCommand { get; private set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DateTimePickerViewModel" /> class.
        /// </summary>
        /// <param name="eventAggregator">Event Aggregator DI.</param>
        /// <param name="navigationService">Navigation Service DI.</param>
        public DateTimePickerViewModel(
            IEventAggregator eventAggregator,
            INavigationService navigationService)
            : base(eventAggregator, navigationService)
        {
            ObservableCollection<object> timeStarting = new ObservableCollection<object>();
            // Assigned to the field directly, so no PropertyChanged is raised during construction.
            _selectedSingleDate = DateTime.Now;
            // The default time is 13:00, held as the two strings "13" and "00".
            timeStarting.Add("13");
            timeStarting.Add("00");
            SelectedTime = timeStarting;
            InitializeCommands();
        }

        private void InitializeCommands()
        {
            SaveDateAsyncCommand = new DelegateCommand(async () => await SaveDateAsync().ConfigureAwait(true));
        }

        private async Task SaveDateAsync()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            // Convert.ToInt32 turns the stored strings into numbers, so "09" becomes 9;
            // SelectedTime needs at least two items here.
            int hour = Convert.ToInt32(SelectedTime[0]);
            int minutes = Convert.ToInt32(SelectedTime[1]);
            string month = SelectedSingleDate.ToString("MM");
            string year = SelectedSingleDate.ToString("yyyy");
            string day = SelectedSingleDate.ToString("dd");
            // Rebuilding the date from its month, year and day drops the time part of
            // SelectedSingleDate, giving midnight of that day.
            var date = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
            // The picked hour and minute are added to midnight: a date selected at 18:40 with
            // SelectedTime ["09","15"] becomes that day at 09:15.
            var newDate = date.AddHours(hour).AddMinutes(minutes);

            // Subscribers receive the combined value before the popup closes.
            EventAggregator.GetEvent<SingleDateSelectionEvent>().Publish(newDate);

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
            // A call made while busy returns at once and leaves all values unchanged.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            // Without this parameter the constructor defaults remain: the current date at 13:00.
            if (parameters.TryGetValue("SelectedSingleDate", out DateTime? selectedSingleDate))
            {
                IsBusy = false;
                DateTime selectedSingleDateValue = selectedSingleDate.Value;

                SelectedSingleDate = selectedSingleDate.Value;
                ObservableCollection<object> timeStarting = new ObservableCollection<object>();
                // Hour and minute are zero-padded to two digits, matching the constructor's
                // strings, so 7:05 becomes "07" and "05".
                string hour = selectedSingleDateValue.Hour < 10 ? "0" + selectedSingleDateValue.Hour.ToString() : selectedSingleDateValue.Hour.ToString();
                string minute = selectedSingleDateValue.Minute < 10 ? "0" + selectedSingleDateValue.Minute.ToString() : selectedSingleDateValue.Minute.ToString();

                timeStarting.Add(hour);
                timeStarting.Add(minute);
                SelectedTime = timeStarting;
            }

            // Past days are enabled on every navigation that gets past the busy check.
            IsEnablePastDays = true;
            IsBusy = false;
        }
        #endregion interface methods

        #endregion Constructors
    }
}
