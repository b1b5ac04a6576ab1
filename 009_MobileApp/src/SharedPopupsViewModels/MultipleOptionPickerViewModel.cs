/*
 * Backs a searchable option picker popup. OnNavigatedTo receives a title, the option list and a
 * selection mode. It sorts the list by Value and keeps it as a fixed original, while
 * MultipleOptions holds the subset currently shown. Each change to SearchText filters the original
 * again. In multiple-selection mode the save command publishes the IDs of every selected option
 * through the event aggregator, then navigates back. Filtering never discards entries, so options
 * selected before a search still count.
 */
using Application.MobileApp.DTOs;
using Application.MobileApp.Enums;
using Application.MobileApp.Events;
using MobileApp.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace MobileApp.SharedPopupsViewModels
{
    public class MultipleOptionPickerViewModel : BaseOptionViewModel, INavigatedAware
    {
        #region ViewModel data blocks

        private string _searchText;

        private ObservableCollection<MultipleOptionDTO> _multipleOptions;

        private MultipleOptionSelectionType _multipleOptionSelectionType;

        /// <summary>
        /// Sorted snapshot of every option received; both the search filter and the save step read
        /// from it rather than from the visible list.
        /// </summary>
        private IEnumerable<MultipleOptionDTO> _originalMultipleOptions;
        #endregion ViewModel data blocks

        #region Public properties

        public string SearchText
        {
            get => _searchText;
            // Setting SearchText filters at once, so the view needs no separate search command.
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    RaisePropertyChanged(nameof(SearchText));
                    ApplyTaskSearchFilter();
                }
            }
        }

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
        #endregion Public properties

        #region DelegateCommand

        public DelegateCommand SaveMultipleOptionsAsyncCommand { get; private set; }
        #endregion DelegateCommand

        #region Constructor

        public MultipleOptionPickerViewModel(IEventAggregator eventAggregator, INavigationService navigationService) : base(eventAggregator, navigationService) => InitializeCommands();
        #endregion Constructor

        #region Private methods

        /// <summary>
        /// Blank or whitespace text restores the full list; otherwise it keeps options whose Value
        /// contains the text ignoring case, so "an" matches both "Ana" and "Juan". An empty result
        /// shows an empty list and calls SetResultsVisibility(false) so the view can show its
        /// no-results state.
        /// </summary>
        private void ApplyTaskSearchFilter()
        {
            if (string.IsNullOrWhiteSpace(_searchText))
            {
                MultipleOptions = new ObservableCollection<MultipleOptionDTO>(_originalMultipleOptions);
                SetResultsVisibility(true);
                return;
            }

            IEnumerable<MultipleOptionDTO> tempOptionsWithSearchText = _originalMultipleOptions.Where(e => e.Value.Contains(_searchText, System.StringComparison.InvariantCultureIgnoreCase));
            if (tempOptionsWithSearchText.Any())
            {
                MultipleOptions = new ObservableCollection<MultipleOptionDTO>(tempOptionsWithSearchText);
                SetResultsVisibility(true);
            }
            else
            {
                MultipleOptions = new ObservableCollection<MultipleOptionDTO>();
                SetResultsVisibility(false);
            }
        }

        private void InitializeCommands() => SaveMultipleOptionsAsyncCommand = new DelegateCommand(async () => await SaveMultipleOptionsAsync().ConfigureAwait(true));

        /// <summary>
        /// The IsBusy check drops repeated taps while a save is running.
        /// </summary>
        private async Task SaveMultipleOptionsAsync()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            // In any other selection mode nothing is published and the popup just closes.
            if (_multipleOptionSelectionType.Equals(MultipleOptionSelectionType.MultipleSelection))
            {
                // Reads the original list so that options hidden by the current search but already
                // selected are still included; the visible list is used only when no original was
                // received.
                IEnumerable<string> tempCollaboratorName = (_originalMultipleOptions ?? _multipleOptions).Where(e => e.IsSelected).Select(e => e.Id);
                EventAggregator.GetEvent<TaskCollaboratorFilterSelectionEvent>().Publish(tempCollaboratorName);
            }

            _ = await NavigationService.GoBackAsync().ConfigureAwait(false);
            IsBusy = false;
        }
        #endregion Private methods

        #region Prism

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.TryGetValue("OptionPickerPopupTitle", out string tempTitle))
            {
                Title = tempTitle;
            }

            if (parameters.TryGetValue("OptionsForPicker", out IEnumerable<MultipleOptionDTO> tempMultipleOptions))
            {
                // Sorting by Value and materialising the result as an array fixes the order once,
                // so every later filter keeps this order.
                MultipleOptionDTO[] tempArrayMultipleOptions = tempMultipleOptions.OrderBy(e => e.Value).ToArray();
                _originalMultipleOptions = tempArrayMultipleOptions;
                MultipleOptions = new ObservableCollection<MultipleOptionDTO>(_originalMultipleOptions);
            }

            if (parameters.TryGetValue("OptionSelectionType", out MultipleOptionSelectionType tempMultipleOptionSelectionType))
            {
                _multipleOptionSelectionType = tempMultipleOptionSelectionType;
            }
        }
        #endregion Prism
    }
}
