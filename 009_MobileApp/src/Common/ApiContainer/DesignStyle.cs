/*
 * Root design settings, mapped from short JSON keys to separate style objects for the default
 * page, the menu banner, common menu parts, grid and list menus, and the bar. Default supplies a
 * full fallback: white menu backgrounds, grey disabled items, black text, a two-column grid with
 * 10-unit padding and 6-unit spacing, and a 100-unit list row. It also hides the banner, uses the
 * platform status-bar color, and takes DesignStylePage.Default for pages.
 */
using MobileApp.Specific.Ui;
using Newtonsoft.Json;

namespace MobileApp.Common.ApiContainer
{
    public class DesignStyle
    {
        [JsonProperty("f")]
        public string Font { get; set; }
        [JsonProperty("pd")]
        public DesignStylePage PageDefault { get; set; }
        [JsonProperty("mb")]
        public DesignStyleMenuBanner MenuBanner { get; set; }
        [JsonProperty("mc")]
        public DesignStyleMenuCommon MenuCommon { get; set; }
        [JsonProperty("mg")]
        public DesignStyleMenuGrid MenuGrid { get; set; }
        [JsonProperty("ml")]
        public DesignStyleMenuList MenuList { get; set; }
        [JsonProperty("bar")]
        public DesignStyleBar Bar { get; set; }

        /// <summary>
        /// Expression-bodied, so every read builds a new DesignStyle with new menu and bar objects.
        /// Changing one result does not alter those parts of the next; PageDefault still comes from
        /// DesignStylePage.Default.
        /// </summary>
        static public DesignStyle Default => new DesignStyle
        {
            MenuCommon = new DesignStyleMenuCommon
            {
                ItemBackgroundColor = "#FFFFFF",
                BackgroundColor = "#FFFFFF",
				ItemSelectedBackgroundColor = "#FFFFFF",
				ItemDisabledBackgroundColor = "#AAAAAA",
				ItemIconDisabledBackgroundColor = "#AAAAAA",
				ItemIconSelectedBackgroundColor = "#FFFFFF",
				ItemIconBackgroundColor = "#FFFFFF",
                ItemTitleTextColor = "#000000",
                ItemSubtitleTextColor = "#000000",
                ParametersIconPath = "data/tabIcons/books.png",
                AccountIconPath = "data/tabIcons/account.png",
                FavoritesIconPath = "data/tabIcons/favorites.png",
                NotificationIconPath = "data/tabIcons/notification.png"
            },
            MenuGrid = new DesignStyleMenuGrid
            {
                ColumnCount = 2,
                ItemPadding = new DesignStylePadding
                {
                    Left = 10,
                    Top = 10,
                    Right = 10,
                    Bottom = 10
                },
                RowSpacing = 6,
                ColumnSpacing = 6
            },
            MenuList = new DesignStyleMenuList
            {
                RowHeight = 100
            },
            MenuBanner = new DesignStyleMenuBanner
            {
                IsVisible = false
            },
            Bar = new DesignStyleBar
            {
                StatusBarColor = SpecificUiConstants.DefaultStatusbarColor
            },
			PageDefault = DesignStylePage.Default
		};
    }
}
