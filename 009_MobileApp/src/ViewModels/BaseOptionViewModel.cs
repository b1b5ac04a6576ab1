/*
 * Holds the shared display state for option-picker popups: a title and two flags that choose
 * between showing a selector or a no-results message. The constructor starts with the selector
 * shown and the message hidden, and SetResultsVisibility later sets both flags together so exactly
 * one of them is shown.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;

namespace MobileApp.ViewModels
{
    public abstract class BaseOptionViewModel : BasePopupViewModel
    {
        private bool _isNoResultTextVisible;
        private bool _isSelectorVisible;
        private string _title;

        public bool IsNoResultTextVisible
        {
            get => _isNoResultTextVisible;
            set
            {
                if (_isNoResultTextVisible != value)
                {
                    _isNoResultTextVisible = value;
                    RaisePropertyChanged(nameof(IsNoResultTextVisible));
                }
            }
        }

        public bool IsSelectorVisible
        {
            get => _isSelectorVisible;
            set
            {
                if (_isSelectorVisible != value)
                {
                    _isSelectorVisible = value;
                    RaisePropertyChanged(nameof(IsSelectorVisible));
                }
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged(nameof(Title));
                }
            }
        }

        public BaseOptionViewModel(IEventAggregator eventAggregator, INavigationService navigationService) : base(eventAggregator, navigationService)
        {
            InitializeProperties();
        }

        /// <summary>
        /// Keeps the two flags opposite; for example, passing false after an empty search sets
        /// IsNoResultTextVisible to true and IsSelectorVisible to false.
        /// </summary>
        public void SetResultsVisibility(bool isAnyResult)
        {
            IsNoResultTextVisible = !isAnyResult;
            IsSelectorVisible = isAnyResult;
        }

        private void InitializeProperties()
        {
            // False equals the field's default, so this line raises no notification; only the
            // selector assignment below changes state.
            IsNoResultTextVisible = false;
            IsSelectorVisible = true;
        }
    }
}
