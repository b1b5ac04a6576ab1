/*
 * Shows one project's details in a popup. When navigation supplies "SelectedProject", it is stored
 * in the inherited SelectedProject property for binding; otherwise the property keeps its current
 * value.
 */
using Application.MobileApp.DTOs;
using MobileApp.ViewModels;
using Prism.Navigation;

namespace MobileApp.SharedPopupsViewModels
{
    public class ProjectDetailsViewModel : BaseProjectViewModel, INavigatedAware
    {
        public ProjectDetailsViewModel(INavigationService navigationService) : base(navigationService) { }

        #region Prism

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.TryGetValue("SelectedProject", out ProjectDTO tempSelectedProject))
            {
                SelectedProject = tempSelectedProject;
            }
        }
        #endregion Prism
    }
}
