/*
 * Names the in-app events the UI exchanges, and carries one of them together with an optional
 * payload.
 */
namespace MobileApp.Ui.Navigation
{
    public class InternalEvent
    {
        /// <summary>
        /// Each constant is built with nameof, so its value is the identifier text itself, e.g.
        /// "MenuEntrySelected"; renaming a constant also changes the message string that senders
        /// and receivers compare.
        /// </summary>
        public const string MenuEntrySelected = nameof(MenuEntrySelected);

        public const string ShowMenu = nameof(ShowMenu);

        public const string MenuPresentedChanged = nameof(MenuPresentedChanged);

        public const string ShowNewsPage = nameof(ShowNewsPage);

        public const string OrientationChanged = nameof(OrientationChanged);

        public const string WebShouldGoBack = nameof(WebShouldGoBack);

        public const string ShowBottomInformation = nameof(ShowBottomInformation);

        public const string ReloadWebUrl = nameof(ReloadWebUrl);

        public const string EnqueueApiCall = nameof(EnqueueApiCall);

        public const string SelectionInListChanged = nameof(SelectionInListChanged);

        public const string CalendarToolbarSelected = nameof(CalendarToolbarSelected);

        public const string MenuTabsGoToTab = nameof(MenuTabsGoToTab);

        public const string MenuTabsBannerIconPressed = nameof(MenuTabsBannerIconPressed);

        public const string MenuTabsOpenOutFromMenuView = nameof(MenuTabsOpenOutFromMenuView);

        public const string MenuTabsCloseOutFromMenuView = nameof(MenuTabsCloseOutFromMenuView);

        /// <summary>
        /// Payload of the event, typed as object, so a receiver has to cast it to whatever the
        /// sender put in.
        /// </summary>
        public object Parameter { get; set; }

        /// <summary>
        /// The event's name: one of the names above, or another the sender and its receivers agree on.
        /// </summary>
        public string Message { get; set; }
    }
}
