// Stands in for Prism.Forms' page navigation service (Prism.Navigation; package Prism.Forms, not served here):
// builds the pages named in a path through the container, places them in Xamarin.Forms' own
// NavigationPage / FlyoutPage / modal stacks, and tells pages and view models where navigation went.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Common;
using Prism.Ioc;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public class PageNavigationService : INavigationService, IPageAware
    {
        // Set while this service pops a page itself, so the NavigationPage.Popped handler leaves the callbacks to it.
        private static bool _isPoppingBySelf;

        public PageNavigationService(IContainerProvider container)
        {
            Container = container;
        }

        protected IContainerProvider Container { get; }

        /// <summary>The page whose view model holds this service; null for the application's own service.</summary>
        public Page Page { get; set; }

        public Task<INavigationResult> NavigateAsync(string name) => NavigateAsync(name, null);

        public async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters)
        {
            try
            {
                // Segments are split on '/' only, so a query string such as "A?id=1" stays part of
                // the name looked up in the container; Prism.Forms parses it into navigation
                // parameters.
                var segments = (name ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (segments.Length == 0)
                    throw new ArgumentException("No page to navigate to.", nameof(name));
                var navigationParameters = Copy(parameters, NavigationMode.New);
                var from = Page ?? GetCurrentPage();
                if (name.StartsWith("/", StringComparison.Ordinal) || from == null)
                    await NavigateFromRootAsync(segments, navigationParameters);
                else
                    await NavigateFromAsync(from, segments, navigationParameters);
                return new NavigationResult { Success = true };
            }
            catch (Exception ex)
            {
                // Failures are written to standard error here as well as returned in the result;
                // Prism.Forms only returns them in the result.
                Console.Error.WriteLine($"Navigation to '{name}' failed: {ex}");
                return new NavigationResult { Exception = ex };
            }
        }

        public Task<INavigationResult> GoBackAsync() => GoBackAsync(null);

        public async Task<INavigationResult> GoBackAsync(INavigationParameters parameters)
        {
            try
            {
                var page = Page ?? GetCurrentPage();
                if (page == null || !await RemovePageAsync(page))
                    return new NavigationResult { Exception = new InvalidOperationException("There is no page to go back to.") };
                var navigationParameters = Copy(parameters, NavigationMode.Back);
                OnNavigatedFrom(page, navigationParameters);
                OnNavigatedTo(GetCurrentPage(), navigationParameters);
                return new NavigationResult { Success = true };
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"Going back failed: {ex}");
                return new NavigationResult { Exception = ex };
            }
        }

        /// <summary>"/A/B/C": A becomes the application's main page, B and C go into it.</summary>
        protected virtual async Task NavigateFromRootAsync(string[] segments, NavigationParameters parameters)
        {
            var application = Application.Current;
            var previous = GetCurrentPage();
            var root = CreatePage(segments[0]);
            var created = new List<Page> { root };
            await AddPagesAsync(root, segments.Skip(1), created);
            var mainPage = application.MainPage;
            if (mainPage != null)
            {
                while (mainPage.Navigation.ModalStack.Count > 0)
                    await mainPage.Navigation.PopModalAsync(false);
            }
            // Pages of the replaced stack are only dropped in this stub; Prism.Forms also calls
            // Destroy on those pages and view models that implement IDestructible.
            application.MainPage = root;
            if (previous != null)
                OnNavigatedFrom(previous, parameters);
            foreach (var page in created)
                OnNavigatedTo(page, parameters);
        }

        /// <summary>"A/B": A goes on from the given page (pushed, made the detail, or shown modally), then B from A.</summary>
        protected virtual async Task NavigateFromAsync(Page from, string[] segments, NavigationParameters parameters)
        {
            var previous = GetCurrentPage();
            var created = new List<Page>();
            await AddPagesAsync(from, segments, created);
            if (previous != null)
                OnNavigatedFrom(previous, parameters);
            foreach (var page in created)
                OnNavigatedTo(page, parameters);
        }

        private async Task AddPagesAsync(Page parent, IEnumerable<string> segments, List<Page> created)
        {
            foreach (var segment in segments)
            {
                var page = CreatePage(segment);
                await AddChildAsync(parent, page, false);
                created.Add(page);
                parent = page;
            }
        }

        /// <summary>A FlyoutPage takes the page as its detail, a NavigationPage pushes it; else it goes modal.</summary>
        protected virtual async Task AddChildAsync(Page parent, Page page, bool animated)
        {
            if (parent is FlyoutPage flyoutPage)
            {
                flyoutPage.Detail = page;
                if (flyoutPage.IsPresented)
                    flyoutPage.IsPresented = false;
            }
            else if (parent is NavigationPage navigationPage && !(page is NavigationPage))
                await navigationPage.PushAsync(page, animated);
            else if (!(page is NavigationPage) && parent.Parent is NavigationPage parentNavigationPage)
                await parentNavigationPage.PushAsync(page, animated);
            else
                await ModalNavigation.PushModalAsync(page, animated);
        }

        /// <summary>Takes the page off its NavigationPage, or off the modal stack when it (or its NavigationPage) is shown modally.</summary>
        protected virtual async Task<bool> RemovePageAsync(Page page)
        {
            var navigationPage = page.Parent as NavigationPage;
            if (navigationPage != null && navigationPage.Navigation.NavigationStack.Count > 1)
            {
                _isPoppingBySelf = true;
                try
                {
                    if (navigationPage.CurrentPage == page)
                        await navigationPage.PopAsync();
                    else
                        navigationPage.Navigation.RemovePage(page);
                }
                finally
                {
                    _isPoppingBySelf = false;
                }
                return true;
            }
            var shown = (Page)navigationPage ?? page;
            var modalStack = ModalNavigation.ModalStack;
            if (modalStack.Count > 0 && modalStack[modalStack.Count - 1] == shown)
            {
                await ModalNavigation.PopModalAsync();
                return true;
            }
            return false;
        }

        /// <summary>Creates the page registered under the name, with its view model wired.</summary>
        protected Page CreatePage(string segment)
        {
            var page = Container.Resolve(typeof(object), segment) as Page
                ?? throw new InvalidOperationException($"'{segment}' is not registered as a page for navigation.");
            ViewModelLocationProvider.AutoWireViewModelChanged(page, (view, viewModel) => ((Page)view).BindingContext = viewModel);
            if (page is NavigationPage navigationPage)
                navigationPage.Popped += OnSystemPopped;
            return page;
        }

        // A page taken off by the platform (the back button) is reported as a back navigation too.
        private void OnSystemPopped(object sender, NavigationEventArgs e)
        {
            if (_isPoppingBySelf)
                return;
            var parameters = Copy(null, NavigationMode.Back);
            OnNavigatedFrom(e.Page, parameters);
            OnNavigatedTo(GetCurrentPage(), parameters);
        }

        protected static INavigation ModalNavigation => Application.Current.MainPage.Navigation;

        /// <summary>The page on screen: the top modal page, else the main page, down through details and navigation stacks.</summary>
        protected virtual Page GetCurrentPage()
        {
            var mainPage = Application.Current?.MainPage;
            if (mainPage == null)
                return null;
            var page = mainPage.Navigation.ModalStack.LastOrDefault() ?? mainPage;
            while (true)
            {
                switch (page)
                {
                    case FlyoutPage flyoutPage when flyoutPage.Detail != null:
                        page = flyoutPage.Detail;
                        continue;
                    case NavigationPage navigationPage when navigationPage.CurrentPage != null:
                        page = navigationPage.CurrentPage;
                        continue;
                    case TabbedPage tabbedPage when tabbedPage.CurrentPage != null:
                        page = tabbedPage.CurrentPage;
                        continue;
                }
                return page;
            }
        }

        /// <summary>
        /// Only INavigatedAware is called in this stub; Prism.Forms also calls OnNavigatingTo on
        /// INavigatingAware pages and view models before a new page is shown.
        /// </summary>
        protected static void OnNavigatedFrom(Page page, INavigationParameters parameters)
        {
            if (page == null)
                return;
            (page as INavigatedAware)?.OnNavigatedFrom(parameters);
            (page.BindingContext as INavigatedAware)?.OnNavigatedFrom(parameters);
        }

        protected static void OnNavigatedTo(Page page, INavigationParameters parameters)
        {
            if (page == null)
                return;
            (page as INavigatedAware)?.OnNavigatedTo(parameters);
            (page.BindingContext as INavigatedAware)?.OnNavigatedTo(parameters);
        }

        private static NavigationParameters Copy(INavigationParameters parameters, NavigationMode mode)
        {
            var copy = new NavigationParameters { NavigationMode = mode };
            if (parameters != null)
            {
                foreach (var entry in parameters)
                    copy.Add(entry.Key, entry.Value);
            }
            return copy;
        }
    }
}
