/*
 * Adds a bindable selected portfolio to the popup base for popups that work on one portfolio. Both
 * constructors only pass their services on to BasePopupViewModel.
 */
using Application.MobileApp.DTOs;
using Prism.Events;
using Prism.Navigation;

namespace MobileApp.ViewModels
{
    public abstract class BasePortfolioViewModel : BasePopupViewModel
    {
        private PortfolioDTO _selectedPortfolio;

        public PortfolioDTO SelectedPortfolio
        {
            get => _selectedPortfolio;
            set
            {
                // Notifies only when the new value differs under the != operator, so assigning the
                // same object again raises nothing.
                if (_selectedPortfolio != value)
                {
                    _selectedPortfolio = value;
                    RaisePropertyChanged(nameof(SelectedPortfolio));
                }
            }
        }

        public BasePortfolioViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public BasePortfolioViewModel(IEventAggregator eventAggregator, INavigationService navigationService) : base(eventAggregator, navigationService)
        {
        }
    }
}
