/*
 * Groups the fixed strings for analytics categories and event names into nested structs, so
 * callers write paths such as AnalyticsEvent.EventName.Beacon.EnterRegion. Each value is a static
 * read-only property that returns the same literal on every call, and none of the structs holds
 * instance data. The returned text differs from the property name in spacing and wording, so
 * renaming a property leaves the text unchanged and editing a literal changes only the text.
 */
using System;
namespace MobileApp.Common.Enums
{
    public struct AnalyticsEvent
    {
        /// <summary>
        /// Category names; several contain spaces, such as "User Action", although the property
        /// names do not.
        /// </summary>
        public struct Category
        {
            public static string Beacon { get { return "Beacon"; } }

            public static string UserAction { get { return "User Action"; } }

            public static string AppAction { get { return "App Action"; } }

            public static string NavigationBarAction { get { return "NavigationBar Action"; } }

            public static string Notification { get { return "Notification"; } }
        }

        /// <summary>
        /// Event names grouped under the category they share a name with; Category.AppAction has no
        /// matching group here.
        /// </summary>
        public struct EventName
        {
            public struct Beacon
            {
                public static string EnterRegion { get { return "Enter Region"; } }

                public static string ExitRegion { get { return "Exit Region"; } }

                public static string RangeNewActiveBeacon { get { return "Range New Active Beacon"; } }

                public static string PagePushed { get { return "Page Pushed"; } }
            }

            public struct UserAction
            {
                public static string AcceptAppRating { get { return "Accept App Rating"; } }

                public static string PagePushedOnMapPinTap { get { return "Page Pushed on Map Pin Tap"; } }

                public static string ShareApplication { get { return "Share Application"; } }
            }

            public struct Notification
            {
                public static string LinkedPagePushed { get { return "Linked Page Pushed"; } }

                public static string NewsPagePushed { get { return "News Page Pushed"; } }
            }

            public struct NavigationBarAction
            {
                /// <summary>
                /// Note the wording "Add event(s) to Calendar", which differs from the property
                /// name.
                /// </summary>
                public static string AddToCalendar { get { return "Add event(s) to Calendar"; } }

                public static string AddToFavorite { get { return "Add to Favorite"; } }

                public static string OpenBrowser { get { return "Open Browser"; } }

                public static string RemoveFromFavorite { get { return "Remove from Favorite"; } }

                public static string SharePage { get { return "Share Page"; } }
            }
        }
    }
}
