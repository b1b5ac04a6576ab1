// Stand-in for the Xamarin.Firebase.Analytics binding: the analytics of the app, keeping the events it logs with their
// parameters (no analytics service is reached).
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace Firebase.Analytics
{
    public sealed class FirebaseAnalytics : Java.Lang.Object
    {
        static readonly FirebaseAnalytics instance = new FirebaseAnalytics();

        public static FirebaseAnalytics GetInstance(Context context) => instance;

        /// <summary>The events logged, oldest first: name and parameters.</summary>
        public List<KeyValuePair<string, Bundle>> LoggedEvents { get; } = new List<KeyValuePair<string, Bundle>>();

        public void LogEvent(string name, Bundle parameters)
        {
            lock (LoggedEvents) LoggedEvents.Add(new KeyValuePair<string, Bundle>(name, parameters));
        }

        public static class Event
        {
            public const string ScreenView = "screen_view";
        }

        public static class Param
        {
            public const string ScreenName = "screen_name";
            public const string ScreenClass = "screen_class";
            public const string ItemCategory = "item_category";
            public const string ItemName = "item_name";
            public const string Content = "content";
        }
    }
}
