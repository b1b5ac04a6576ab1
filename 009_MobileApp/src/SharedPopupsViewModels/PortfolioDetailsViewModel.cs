/*
 * Shows one portfolio's details in a popup. On navigation it copies the "SelectedPortfolio"
 * parameter into the inherited SelectedPortfolio property for the view to bind to; when the
 * parameter is missing, the property keeps its current value.
 */
using Application.MobileApp.DTOs;
using MobileApp.ViewModels;
using Prism.Navigation;

namespace MobileApp.SharedPopupsViewModels
{
    public class PortfolioDetailsViewModel : BasePortfolioViewModel, INavigatedAware
    {
        public PortfolioDetailsViewModel(INavigationService navigationService) : base(navigationService) { }

        #region Prism

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.TryGetValue("SelectedPortfolio", out PortfolioDTO tempSelectedPortfolio))
            {
                SelectedPortfolio = tempSelectedPortfolio;
            }
        }
        #endregion Prism
    }
}
