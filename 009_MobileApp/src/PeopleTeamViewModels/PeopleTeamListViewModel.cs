/*
 * Declares a view model whose only member is an empty constructor.
 */
using MobileApp.ViewModels;
using Prism.Navigation;

namespace MobileApp.PeopleTeamViewModels
{
    public class PeopleTeamListViewModel:BaseViewModel
    {
        /// <summary>
        /// Takes no arguments and sets no state of its own.
        /// </summary>
        public PeopleTeamListViewModel()
        {
        }
    }
}
