// Stands in for Prism.Plugin.Popups' popup navigation (package Prism.Plugin.Popups, not served here).
using System.Linq;
using System.Threading.Tasks;
using Prism.Ioc;
using Prism.Navigation;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Prism.Plugin.Popups
{
    public static class PopupRegistrationExtensions
    {
        /// <summary>Makes every navigation service able to open popup pages by name and close them with GoBackAsync.</summary>
        public static IContainerRegistry RegisterPopupNavigationService(this IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance(typeof(IPopupNavigation), PopupNavigation.Instance);
            containerRegistry.Register(typeof(INavigationService), typeof(PopupPageNavigationService));
            return containerRegistry;
        }
    }

    /// <summary>
    /// A PopupPage goes on the popup stack; any other page first closes every open popup and then goes on from
    /// the page under them. Going back from a popup closes it, and the page below is told it was navigated to.
    /// </summary>
    public class PopupPageNavigationService : PageNavigationService
    {
        private readonly IPopupNavigation _popupNavigation;

        public PopupPageNavigationService(IContainerProvider container, IPopupNavigation popupNavigation) : base(container)
        {
            _popupNavigation = popupNavigation;
        }

        protected override async Task NavigateFromRootAsync(string[] segments, NavigationParameters parameters)
        {
            await CloseAllPopupsAsync();
            await base.NavigateFromRootAsync(segments, parameters);
        }

        protected override async Task AddChildAsync(Page parent, Page page, bool animated)
        {
            if (page is PopupPage popupPage)
            {
                await _popupNavigation.PushAsync(popupPage, animated);
                return;
            }
            if (parent is PopupPage || _popupNavigation.PopupStack.Count > 0)
            {
                await CloseAllPopupsAsync();
                parent = GetCurrentPage();
            }
            await base.AddChildAsync(parent, page, animated);
        }

        protected override async Task<bool> RemovePageAsync(Page page)
        {
            if (page is PopupPage popupPage)
            {
                if (_popupNavigation.PopupStack.LastOrDefault() != popupPage)
                    return false;
                await _popupNavigation.PopAsync();
                return true;
            }
            return await base.RemovePageAsync(page);
        }

        /// <summary>The top popup while one is shown: it is over every page.</summary>
        protected override Page GetCurrentPage()
        {
            return _popupNavigation.PopupStack.LastOrDefault() ?? base.GetCurrentPage();
        }

        private async Task CloseAllPopupsAsync()
        {
            while (_popupNavigation.PopupStack.Count > 0)
                await _popupNavigation.PopAsync(false);
        }
    }
}
