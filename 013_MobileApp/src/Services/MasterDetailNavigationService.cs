using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Views;
using MobileApp.Helpers;
using Xamarin.Forms;

namespace MobileApp.Services
{
    /// <summary>
    /// Page-key navigation inside the master-detail root: pages are pushed on the detail's
    /// navigation stack, or become the detail themselves. A page is built with the constructor
    /// that takes the navigation parameter (none when the parameter is null).
    /// </summary>
    public class MasterDetailNavigationService : INavigationService
    {
        private readonly Dictionary<string, Type> _pagesByKey = new Dictionary<string, Type>();
        private MasterDetailPage _rootPage;

        public void Configure(string pageKey, Type pageType)
        {
            lock (_pagesByKey)
            {
                _pagesByKey[pageKey] = pageType;
            }
        }

        public void Initialize(MasterDetailPage rootPage)
        {
            _rootPage = rootPage;
        }

        /// <summary>
        /// Navigation of the detail page, which also opens and closes modal pages.
        /// </summary>
        public INavigation Navigation => (_rootPage?.Detail ?? _rootPage ?? Application.Current?.MainPage)?.Navigation;

        public string CurrentPageKey
        {
            get
            {
                var navigation = Navigation;
                var page = navigation?.ModalStack.LastOrDefault() ?? navigation?.NavigationStack.LastOrDefault();
                if (page is NavigationPage navigationPage)
                {
                    page = navigationPage.CurrentPage;
                }
                lock (_pagesByKey)
                {
                    return page == null ? null : _pagesByKey.FirstOrDefault(p => p.Value == page.GetType()).Key;
                }
            }
        }

        public void CloseMainMenuPage()
        {
            if (_rootPage != null)
            {
                _rootPage.IsPresented = false;
            }
        }

        /// <summary>
        /// Closes the top modal page, or else goes back one page on the detail stack.
        /// </summary>
        public void GoBack()
        {
            var navigation = Navigation;
            if (navigation.ModalStack.Any())
            {
                navigation.PopModalAsync();
            }
            else
            {
                navigation.PopAsync();
            }
        }

        public void NavigateTo(string pageKey)
        {
            NavigateTo(pageKey, null);
        }

        public void NavigateTo(string pageKey, object parameter)
        {
            NavigateTo(pageKey, parameter, false);
        }

        /// <param name="asRootDetail">When true the page, in a new NavigationPage, replaces the
        /// detail and the menu closes; otherwise it is pushed on the detail stack.</param>
        public Task NavigateTo(string pageKey, object parameter, bool asRootDetail)
        {
            var page = GetPage(pageKey, parameter);
            if (!asRootDetail)
            {
                return Navigation.PushAsync(page);
            }

            var navigationPage = new NavigationPage(page);
            StylingHelpers.SetupNavigationPageStyles(navigationPage);
            _rootPage.Detail = navigationPage;
            _rootPage.IsPresented = false;
            return Task.CompletedTask;
        }

        public Page GetPage(string pageKey, object parameter = null)
        {
            Type pageType;
            lock (_pagesByKey)
            {
                if (!_pagesByKey.TryGetValue(pageKey, out pageType))
                {
                    throw new ArgumentException($"No page is configured for the key {pageKey}.", nameof(pageKey));
                }
            }

            var constructor = pageType.GetTypeInfo().DeclaredConstructors
                .Where(c => c.IsPublic && !c.IsStatic)
                .FirstOrDefault(c =>
                {
                    var parameters = c.GetParameters();
                    return parameter == null
                        ? parameters.Length == 0
                        : parameters.Length == 1 && parameters[0].ParameterType.IsInstanceOfType(parameter);
                });
            if (constructor == null)
            {
                throw new InvalidOperationException($"{pageType.Name} has no constructor taking {parameter?.GetType().Name ?? "no parameter"}.");
            }

            return (Page)constructor.Invoke(parameter == null ? new object[0] : new[] { parameter });
        }
    }
}
