/*
 * Declares a page type over BaseContentPage with BaseViewModel, adding no members.
 */
using Xamarin.Forms;

namespace MobileApp
{
    public class NotificationsListPageXaml : BaseContentPage<BaseViewModel>
    {
        /// <summary>
        /// Adds no setup; the parameterless base constructor still runs first.
        /// </summary>
        public NotificationsListPageXaml()
        {
        }
    }
}
