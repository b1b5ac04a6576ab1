/*
 * Adds a bindable selected project to the popup base for popups that work on one project. Both
 * constructors only pass their services on to BasePopupViewModel.
 */
using Application.MobileApp.DTOs;
using Prism.Events;
using Prism.Navigation;

namespace MobileApp.ViewModels
{
    public abstract class BaseProjectViewModel : BasePopupViewModel
    {
        private ProjectDTO _selectedProject;

        public ProjectDTO SelectedProject
        {
            get => _selectedProject;
            set
            {
                // Notifies only when the new value differs under the != operator, so assigning the
                // same object again raises nothing.
                if (_selectedProject != value)
                {
                    _selectedProject = value;
                    RaisePropertyChanged(nameof(SelectedProject));
                }
            }
        }

        public BaseProjectViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public BaseProjectViewModel(IEventAggregator eventAggregator, INavigationService navigationService) : base(eventAggregator, navigationService)
        {
        }
    }
}
