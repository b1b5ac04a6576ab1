/*
 * Supplies the side menu with a fixed list of entries and the footer texts. Five entries carry a
 * page key to navigate to, while Sign Out carries App.GoToLogin as its action. The banner values
 * come from Constants, so they are fixed for a build.
 */
using System.Collections.Generic;
using MobileApp.Helpers;
using MobileApp.Models;
using MobileApp.ViewModels.Base;
using Xamarin.Forms;
using MenuItem = MobileApp.Models.MenuItem;

namespace MobileApp.ViewModels
{
    /// <summary>
    /// The side menu: the main pages, sign-out, the version and the optional build banner.
    /// </summary>
    public class MenuViewModel : AppViewModelBase
    {
        public List<MenuItem> MenuItems { get; } = new List<MenuItem>
        {
            new MenuItem { DisplayName = "Dashboard", NavigationPageKey = NavigationHelper.LandingViewKey },
            new MenuItem { DisplayName = "Submit Match Report", NavigationPageKey = NavigationHelper.ReportsListingViewKey },
            new MenuItem { DisplayName = "Fixtures Schedule", NavigationPageKey = NavigationHelper.FixtureScheduleViewKey },
            new MenuItem { DisplayName = "Match Reports Archive", NavigationPageKey = NavigationHelper.ReportArchiveViewKey },
            new MenuItem { DisplayName = "Search", NavigationPageKey = NavigationHelper.SearchViewKey },
            new MenuItem { DisplayName = "Sign Out", NavigationAction = App.GoToLogin }
        };

        /// <summary>
        /// Built on each read from the version of the assembly that holds App.
        /// </summary>
        public string AppVersionNumberText => "Version " + typeof(App).Assembly.GetName().Version;

        public bool ShowBuildBanner => Constants.SHOW_VERSION_BANNER;

        public string BuildBannerText => Constants.VERSION_BANNER_TEXT;

        public Color BuildBannerColor => Constants.VERSION_BANNER_COLOUR;
    }
}
