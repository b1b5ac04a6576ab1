using System.Collections.Generic;
using System.Linq;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Specific.Logic.ObvaDex;

namespace MobileApp.Logic
{
    /// <summary>
    /// State of the engine: the customer content loaded at start (InitialPage sets it) and what the
    /// menus read from it.
    /// </summary>
    public static class LogicState
    {
        /// <summary>
        /// Content in use; null until InitialPage has loaded or downloaded it.
        /// </summary>
        public static DataContent CurrentDataContent { get; set; }

        /// <summary>
        /// The content in use, or an empty one (the default design) while none is loaded.
        /// </summary>
        public static DataContent CurrentDataContentNeverNull => CurrentDataContent ?? new DataContent();

        /// <summary>
        /// Upcoming dated elements keyed "yyyyMMddHHmm.id", rebuilt by InitialPage before the main page opens.
        /// </summary>
        public static Dictionary<string, DataContentPageElement> NextEvents { get; set; } = new Dictionary<string, DataContentPageElement>();

        /// <summary>
        /// The content asks to be always online, unless the user setting forces offline use (time clock).
        /// </summary>
        public static bool AlwaysOnline => CurrentDataContent != null && CurrentDataContent.AlwaysOnline && !Settings.AlwaysOnlineForceDisabled;

        public static bool OfflineMixMode => CurrentDataContent != null && CurrentDataContent.OfflineMixMode;

        /// <summary>
        /// The element tagged "menu.bottomcenter", shown in the middle of the grid's action pane; null when none.
        /// </summary>
        public static DataContentPageElement MenuBottomCenterPage =>
            CurrentDataContent == null ? null : DataContentSearchHelper.GetDataContentPageElementFromTagName(CurrentDataContent, TagsConst.TagMenuBottomCenter)?.Element;

        /// <summary>
        /// The parameters page is reachable, except in the time clock mode, where the device is shared.
        /// </summary>
        public static bool DisplayParametersPage => !ObvaDexManager.IsTimeClockMode;

        public static bool DisplayFavoriteAction => CurrentDataContent != null && CurrentDataContent.FavoriteEnabled;

        /// <summary>
        /// The server sends a page to create notifications only to the accounts allowed to send them.
        /// </summary>
        public static bool DisplayCreateNotificationAction =>
            CurrentDataContent?.FilteredPages != null && CurrentDataContent.FilteredPages.Any(p => p.PageType == PageType.CreateNotification);

        /// <summary>
        /// The action pane holds the account icon (when logged in), favorites, the bottom-centre page and parameters.
        /// </summary>
        public static bool DisplayActionPane => Settings.IsLoggedIn || DisplayFavoriteAction || MenuBottomCenterPage != null || DisplayParametersPage;
    }
}
