/*
 * Static entry points around one MasterDetailNavigationService kept in the SimpleIoc container.
 * SetupNavigation maps page keys to page types and registers the service. SetRootPage then hands
 * the service the master-detail root page that later navigation acts on. Most helpers look the
 * service up on every call and do nothing when the registered INavigationService is not a
 * MasterDetailNavigationService. GoBack and NavigateTo are the exceptions: they call the interface
 * directly.
 */
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Views;
using MobileApp.Services;
using MobileApp.Views;
using Xamarin.Forms;

namespace MobileApp.Helpers
{
    public class NavigationHelper
    {
        /// <summary>
        /// These keys are passed to NavigateTo and the other helpers; SetupNavigation pairs each
        /// one with a page type.
        /// </summary>
        public const string ViewLogViewKey = "viewLog";
        public const string LandingViewKey = "landingPage";
        public const string SearchViewKey = "globalSearch";
        public const string ReportsListingViewKey = "reportsListing";
        public const string FixtureScheduleViewKey = "fixtureSchedule";
        public const string ReportArchiveViewKey = "reportsArchives";
        public const string MatchReportViewKey = "matchReport";
        public const string WebViewKey = "webView";
        public const string PDFViewKey = "pdfView";
        public const string FullscreenPickerViewKey = "fullscreenPickerView";

        public static MasterDetailNavigationService SetupNavigation()
        {
            var nav = new MasterDetailNavigationService();
            nav.Configure(ViewLogViewKey, typeof(ViewLogPage));
            nav.Configure(LandingViewKey, typeof(LandingPage));
            nav.Configure(ReportsListingViewKey, typeof(MatchReportsListingPage));
            nav.Configure(FixtureScheduleViewKey, typeof(FixtureSchedulePage));
            nav.Configure(ReportArchiveViewKey, typeof(MatchReportArchivesPage));
            nav.Configure(MatchReportViewKey, typeof(MatchReportPage));
            nav.Configure(SearchViewKey, typeof(SearchPage));
            nav.Configure(WebViewKey, typeof(WebViewPage));
            nav.Configure(PDFViewKey, typeof(PdfPage));
            nav.Configure(FullscreenPickerViewKey, typeof(FullscreenPickerPage));

            // Only the first registration counts. If a service is already registered, the new
            // instance is still configured and returned, but later lookups get the earlier one.
            if (!SimpleIoc.Default.IsRegistered<INavigationService>())
                SimpleIoc.Default.Register<INavigationService>(() => nav);
            return nav;
        }

        public static void SetRootPage(MasterDetailPage rootPage)
        {
            // The type pattern turns this into a no-op when the registered service is some other
            // INavigationService.
            if (SimpleIoc.Default.GetInstance<INavigationService>() is MasterDetailNavigationService nav)
            {
                nav.Initialize(rootPage);
            }
        }

        public static void CloseMainMenuPage()
        {
            if (SimpleIoc.Default.GetInstance<INavigationService>() is MasterDetailNavigationService nav)
            {
                nav.CloseMainMenuPage();
            }
        }

        public static void GoBack()
        {
            var nav = SimpleIoc.Default.GetInstance<INavigationService>();
            nav.GoBack();
        }

        public static void NavigateTo(string pageKey, object parameter = null)
        {
            var nav = SimpleIoc.Default.GetInstance<INavigationService>();
            nav.NavigateTo(pageKey, parameter);
        }

        public static async Task SetRootPageDetail(string pageKey, object parameter = null)
        {
            if (SimpleIoc.Default.GetInstance<INavigationService>() is MasterDetailNavigationService nav)

            {
                // The true argument selects the service's own three-argument overload. That
                // overload can return null, in which case there is nothing to await.
                var action = nav.NavigateTo(pageKey, parameter, true);
                if (action != null)
                {
                    await action;
                }
            }
        }

        public static async Task ShowModalDialogPage(string pageKey, object parameter = null)
        {
            if (SimpleIoc.Default.GetInstance<INavigationService>() is MasterDetailNavigationService nav)
            {
                // The page is wrapped in a new NavigationPage so the modal has its own navigation
                // bar.
                var navigationPage = new NavigationPage(nav.GetPage(pageKey, parameter));
                await nav.Navigation.PushModalAsync(navigationPage);
            }
        }

        public static async Task ShowModalDialogPageInStack(string pageKey, object parameter = null,
            string closeButton = null)
        {
            if (SimpleIoc.Default.GetInstance<INavigationService>() is MasterDetailNavigationService nav)
            {
                var navigationPage = new NavigationPage(nav.GetPage(pageKey, parameter));
                // The close item is added only when closeButton has visible text. Its command pops
                // the modal without awaiting it.
                if (!string.IsNullOrWhiteSpace(closeButton))
                    navigationPage.ToolbarItems.Add(new ToolbarItem
                    {
                        Text = closeButton,
                        Command = new Command(() => { nav.Navigation.PopModalAsync(); })
                    });

                // Styling is applied before the push so the bar already has the app's colors when
                // it appears.
                StylingHelpers.SetupNavigationPageStyles(navigationPage);
                await nav.Navigation.PushModalAsync(navigationPage);
            }
        }
    }
}
