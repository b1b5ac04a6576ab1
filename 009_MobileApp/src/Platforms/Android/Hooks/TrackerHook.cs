/*
 * Sends screen views and custom events to Firebase Analytics through one lazily created instance;
 * the two Initialize methods do nothing on Android.
 */
using Firebase.Analytics;
using MobileApp.PlatformsHooks;

namespace MobileApp.Platforms.Android.Hooks;

public class TrackerHook : ITrackerHook
{
    private static FirebaseAnalytics firebaseAnalyticsInstance;
    /// <summary>
    /// Created on first use from the application context and reused afterwards.
    /// </summary>
    public static FirebaseAnalytics FirebaseAnalyticsInstance
    {
        get
        {
            if (firebaseAnalyticsInstance == null)
            {
                firebaseAnalyticsInstance = FirebaseAnalytics.GetInstance(global::Android.App.Application.Context);
            }
            return firebaseAnalyticsInstance;
        }
    }

    public void InitializeInsights(string trackingId)
    {
    }

    public void InitializeAnalytics(string trackingId)
    {

    }

    public void TrackViewDisplay(string screenName)
    {
        if (FirebaseAnalyticsInstance != null)
        {
            var bundle = new global::Android.OS.Bundle();
            bundle.PutString(FirebaseAnalytics.Param.ScreenName, screenName);
            // Every screen view is reported with the screen class "MainActivity", so screens are
            // told apart only by name.
            bundle.PutString(FirebaseAnalytics.Param.ScreenClass, "MainActivity");

            FirebaseAnalyticsInstance.LogEvent(FirebaseAnalytics.Event.ScreenView, bundle);
        }

    }

    public void TrackEvent(string eventCategory, string eventName, string eventDetail)
    {
        if (FirebaseAnalyticsInstance != null)
        {
            var bundle = new global::Android.OS.Bundle();
            bundle.PutString(FirebaseAnalytics.Param.ItemCategory, eventCategory);
            bundle.PutString(FirebaseAnalytics.Param.ItemName, eventName);
            bundle.PutString(FirebaseAnalytics.Param.Content, eventDetail);

            // The category becomes the Firebase event name, while the name and detail travel as
            // parameters. Firebase accepts only event names made of letters, digits and
            // underscores that start with a letter.
            FirebaseAnalyticsInstance.LogEvent(eventCategory, bundle);
        }
    }
}
