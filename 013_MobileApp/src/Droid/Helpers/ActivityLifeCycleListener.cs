/*
 * Tracks the most recently created, resumed or paused activity in one static weak reference shared
 * by every instance, so other code can reach the current activity without keeping it alive.
 * Register must be called with the application before any tracking happens. Until an activity
 * callback fires, Activity is null and Context falls back to the application context.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Application = Android.App.Application;

namespace MobileApp.Droid.Helpers
{
    public class ActivityLifeCycleListener : Java.Lang.Object, Application.IActivityLifecycleCallbacks
    {
        private static WeakReference<Activity> currentActivity = new WeakReference<Activity>(null);

        internal Context Context
        {
            get
            {
                return Activity ?? Application.Context;
            }
        }

        internal static Activity Activity
        {
            get
            {
                // TryGetTarget fails both before any activity has been set and after the tracked
                // activity has been garbage collected, and both cases give null.
                return currentActivity.TryGetTarget(out var activity) ? activity : null;
            }
            set
            {
                currentActivity.SetTarget(value);
            }
        }

        public static void Register(Application app)
        {
            app.RegisterActivityLifecycleCallbacks(new ActivityLifeCycleListener());
        }

        #region IActivityLifecycleCallbacks implementations

        void Application.IActivityLifecycleCallbacks.OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            Activity = activity;
        }

        void Application.IActivityLifecycleCallbacks.OnActivityPaused(Activity activity)
        {
            Activity = activity;
        }

        void Application.IActivityLifecycleCallbacks.OnActivityResumed(Activity activity)
        {
            Activity = activity;
        }

        /// <summary>
        /// Destroy, save-state, start and stop are ignored, so a destroyed activity stays the
        /// target until another callback replaces it or it is collected.
        /// </summary>
        void Application.IActivityLifecycleCallbacks.OnActivityDestroyed(Activity activity)
        {
        }

        void Application.IActivityLifecycleCallbacks.OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        void Application.IActivityLifecycleCallbacks.OnActivityStarted(Activity activity)
        {
        }

        void Application.IActivityLifecycleCallbacks.OnActivityStopped(Activity activity)
        {
        }

        #endregion
    }
}
