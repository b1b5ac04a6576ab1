/*
 * Shows a searchable list of options in a popup and reports the one the user picks. OnNavigatedTo
 * loads the title, the option list, the selection type and an optional preselected option from
 * navigation parameters, and keeps the unfiltered list in _originalSingleOptions. Each change to
 * SearchText rebuilds SingleOptions from that list, picks a default selection and requeries the
 * select command. Running the command publishes the selected option's Id on the event that matches
 * the selection type, then navigates back.
 */
using Application.MobileApp.DTOs;
using Application.MobileApp.Enums;
using Application.MobileApp.Events;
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

namespace MobileApp.SharedPopupsViewModels
{
    public class SingleOptionPickerViewModel : BaseOptionViewModel, INavigatedAware
    {
        private string _searchText;
        private ObservableCollection<SingleOptionDTO> _singleOptions;
        private SingleOptionDTO _selectedSingleOption;

        private string _selectedTime;
        /// <summary>
        /// Set from the navigation parameters; it decides which event SelectSingleOptionAsync
        /// publishes on.
        /// </summary>
        private SingleOptionSelectionType _singleOptionSelectionType;

        /// <summary>
        /// The full option list received on navigation. Every filter pass starts from it, so
        /// widening a search brings back options that an earlier, narrower search removed.
        /// </summary>
        private IEnumerable<SingleOptionDTO> _originalSingleOptions;

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // An unchanged value does nothing, so reassigning the same text neither notifies
                // nor refilters.
                if (_searchText != value)
                {
                    _searchText = value;
                    RaisePropertyChanged("SearchText");

                    // Filtering reads _searchText, so it has to run after the field is assigned.
                    ApplyTaskSearchFilter();
                }
            }
        }

        public ObservableCollection<SingleOptionDTO> SingleOptions
        {
            get { return _singleOptions; }
            set
            {
                if (_singleOptions != value)
                {
                    _singleOptions = value;
                    RaisePropertyChanged("SingleOptions");
                }
            }
        }

        public SingleOptionDTO SelectedSingleOption
        {
            get { return _selectedSingleOption; }
            set
            {
                if (_selectedSingleOption != value)
                {
                    _selectedSingleOption = value;
                    RaisePropertyChanged("SelectedSingleOption");
                }
            }
        }

        public DelegateCommand SelectSingleOptionAsyncCommand { get; private set; }

        #region Constructor

        public SingleOptionPickerViewModel(IEventAggregator eventAggregator, INavigationService navigationService) : base(eventAggregator, navigationService)
        {
            InitializeCommands();
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Rebuilds SingleOptions from _originalSingleOptions for the current search text, then
        /// updates result visibility, the default selection and the select command's availability.
        /// </summary>
        private void ApplyTaskSearchFilter()
        {
            if (string.IsNullOrWhiteSpace(_searchText))
            {
                // A new collection is assigned instead of clearing the old one, so the setter
                // raises SingleOptions and the view rebinds to the fresh list.
                SingleOptions = new ObservableCollection<SingleOptionDTO>();

                foreach (var option in _originalSingleOptions)
                {
                    SingleOptions.Add(option);
                }

                SetResultsVisibility(true);
                SetDefaultSelection();
                SelectSingleOptionAsyncCommand.RaiseCanExecuteChanged();
            }
            else
            {
                // Keeps options whose Value contains the search text, ignoring case with invariant
                // culture; for example, "pro" keeps "Project A" and drops "Role". ToArray runs the
                // query once, so Any and the loop below don't filter twice.
                var filteredSingleOption = _originalSingleOptions.Where(e => e.Value.Contains(_searchText, StringComparison.InvariantCultureIgnoreCase)).ToArray();

                if (filteredSingleOption.Any())
                {
                    SingleOptions = new ObservableCollection<SingleOptionDTO>();

                    foreach (var e in filteredSingleOption)
                    {
                        SingleOptions.Add(e);
                    }

                    SetResultsVisibility(true);
                    SetDefaultSelection();
                    SelectSingleOptionAsyncCommand.RaiseCanExecuteChanged();
                }
                else
                {
                    // With no match the list is emptied and the results hidden.
                    // SetDefaultSelection is not called, so SelectedSingleOption keeps whatever it
                    // held before.
                    SingleOptions = new ObservableCollection<SingleOptionDTO>();
                    SetResultsVisibility(false);
                    SelectSingleOptionAsyncCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// The select command is available only while IsSelectorVisible is true. The filter raises
        /// CanExecuteChanged after each pass so that bound controls requery it.
        /// </summary>
        private bool CanExecuteSelectOptionCommand()
        {
            return IsSelectorVisible;
        }

        private void InitializeCommands()
        {
            SelectSingleOptionAsyncCommand = new DelegateCommand(async () => await SelectSingleOptionAsync().ConfigureAwait(true), CanExecuteSelectOptionCommand);
        }

        private async Task SelectSingleOptionAsync()
        {
            // IsBusy stops a second tap from starting another publish and back navigation while
            // the first is still awaiting GoBackAsync.
            if (IsBusy)
                return;

            IsBusy = true;

            // Each selection type publishes the selected Id on its own event, so only subscribers
            // of that event receive it. A type not listed here publishes nothing but still
            // navigates back.
            switch (_singleOptionSelectionType)
            {
                case SingleOptionSelectionType.FolderListSelected:
                    EventAggregator.GetEvent<FolderForProjectSelectionEvent>().Publish(_selectedSingleOption.Id);

                    break;

                case SingleOptionSelectionType.FolderOnSelectedProjectSelected:
                    EventAggregator.GetEvent<FolderForTaskSelectionEvent>().Publish(_selectedSingleOption.Id);
                    break;

                case SingleOptionSelectionType.RepetitionSelected:
                    EventAggregator.GetEvent<RepetitionSelectionEvent>().Publish(_selectedSingleOption.Id);
                    break;

                case SingleOptionSelectionType.ResponsableSelected:
                    EventAggregator.GetEvent<ResponsableSelectionEvent>().Publish(_selectedSingleOption.Id);
                    break;

                case SingleOptionSelectionType.RoleSelected:
                    EventAggregator.GetEvent<RoleSelectionEvent>().Publish(_selectedSingleOption.Id);
                    break;

                case SingleOptionSelectionType.TimeFilterSelected:
                    EventAggregator.GetEvent<TaskTimeFilterSelectionEvent>().Publish(_selectedSingleOption.Id);
                    break;

                case SingleOptionSelectionType.FirstHourSelected:
                    EventAggregator.GetEvent<FirstHourSelectionEvent>().Publish(_selectedSingleOption.Id);
                    break;

                case SingleOptionSelectionType.SecondHourSelected:
                    EventAggregator.GetEvent<SecondHourSelectionEvent>().Publish(_selectedSingleOption.Id);
                    break;
            }

            await NavigationService.GoBackAsync().ConfigureAwait(false);

            IsBusy = false;
        }

        private void SetDefaultSelection()
        {
            // Picks the third item when there are more than four options, the second when there
            // are three or four, and otherwise the first: 5 options give index 2, 3 give index 1,
            // 2 give index 0. An empty list clears the selection instead of indexing into it.
            var defaultSelectionIndex = _singleOptions.Count > 4 ? 2 : _singleOptions.Count > 2 ? 1 : 0;
            SelectedSingleOption = _singleOptions.Count > 0 ? _singleOptions[defaultSelectionIndex] : null;
        }

        #region INavigatedAware

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Stores true under IsComeFromPopup in the app preferences each time the popup is
            // shown.
            Preferences.Set("IsComeFromPopup", true);

            if (parameters.TryGetValue("OptionPickerPopupTitle", out string popupTitle))
            {
                Title = popupTitle;
            }

            if (parameters.TryGetValue("OptionsForPicker", out IEnumerable<SingleOptionDTO> taskSingleOptions))
            {
                // The received sequence is kept as it is for filtering, while SingleOptions gets
                // its own ObservableCollection for the view.
                _originalSingleOptions = taskSingleOptions;
                SingleOptions = new ObservableCollection<SingleOptionDTO>(_originalSingleOptions);
            }

            if (parameters.TryGetValue("OptionSelectionType", out SingleOptionSelectionType singleOptionSelectionType))
            {
                _singleOptionSelectionType = singleOptionSelectionType;
            }

            if (parameters.TryGetValue("SelectedOption", out SingleOptionDTO selectedOption))
            {
                // The preselected option is matched by Id against the loaded list. First throws if
                // no option has that Id, so the caller must pass one taken from OptionsForPicker.
                SelectedSingleOption = _singleOptions.First(e => e.Id.Equals(selectedOption.Id));
            }

            // With a SelectedOption parameter, the option with the same Id is selected; without
            // it, SetDefaultSelection chooses one from the list size.
            if (parameters.TryGetValue("SelectedOption", out SingleOptionDTO timeSelected))
            {
                SelectedSingleOption = _singleOptions.First(e => e.Id.Equals(timeSelected.Id));
            }
            else
            {
                SetDefaultSelection();
            }
        }

        #endregion INavigatedAware

        #endregion Methods
    }
}
