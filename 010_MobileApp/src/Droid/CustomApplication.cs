/*
 * Android application object that tracks whether the app as a whole is in the foreground and, once
 * beacon ranging is ready, turns beacon region enter and leave events into local notifications.
 * Foreground tracking runs on the activity lifecycle callbacks: a pause schedules a delayed check
 * on the handler and a resume cancels it. Switching from one activity to another therefore does
 * not report a background transition. Registered IForegroundListener instances hear only real
 * transitions. OnCreate sets up the RSSI filter and subscribes to the beacon hook before
 * publishing the static Instance.
 */
using AltBeaconOrg.BoundBeacon;
using AltBeaconOrg.BoundBeacon.Service;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Common.Helper;
using MobileApp.Droid.Helpers;
using MobileApp.Droid.Hook;
using MobileApp.Logic;
using Java.Lang;
using System;
using System.Collections.Generic;

namespace MobileApp.Droid
{
    [Application(ResizeableActivity = false)]
    public class CustomApplication : Android.App.Application, Android.App.Application.IActivityLifecycleCallbacks
    {
        /// <summary>
        /// Delay in milliseconds before a pause counts as going to the background; a resume
        /// arriving inside this window, such as the next activity resuming, cancels the check.
        /// </summary>
        const long CheckDelay = 500;

        const string Tag = "ForegroundDetector";

        /// <summary>
        /// Assigned at the end of OnCreate, so it is null until the application has been created.
        /// </summary>
        public static CustomApplication Instance { get; set; }

        public bool IsForeground { get; set; }

        /// <summary>
        /// Starts true so the state before the first resume counts as paused.
        /// </summary>
        public bool IsPaused { get; set; } = true;

        /// <summary>
        /// Created without a looper argument, so it posts to the looper of the thread that
        /// constructs the application.
        /// </summary>
        private Handler handler = new Handler();

        /// <summary>
        /// Listeners are notified in registration order; a listener added twice is notified twice,
        /// and RemoveListener drops only its first occurrence.
        /// </summary>
        private List<IForegroundListener> listeners = new List<IForegroundListener>();

        public CustomApplication()
        {
        }

        /// <summary>
        /// JNI constructor used when the runtime wraps an existing Java instance of this
        /// application.
        /// </summary>
        public CustomApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            // Lifecycle callbacks for every activity arrive here and drive IsPaused and
            // IsForeground.
            RegisterActivityLifecycleCallbacks(this);

            // Set the default arma speed value
            ArmaRssiFilter.SetDEFAULT_ARMA_SPEED(0.5);

            // Configure BeaconManager.
            BeaconManager.RssiFilterImplClass = Class.FromType(typeof(ArmaRssiFilter));

            // Search for beacons
            BeaconHook.SharedBeaconHook.ReadyForRanging += SharedBeaconHook_ReadyForRanging;

            Instance = this;
        }

        public void AddListener(IForegroundListener listener)
        {
            listeners.Add(listener);
        }

        public void RemoveListener(IForegroundListener listener)
        {
            listeners.Remove(listener);
        }

        public override void OnTerminate()
        {
            base.OnTerminate();

            UnregisterActivityLifecycleCallbacks(this);
        }

        private void SharedBeaconHook_ReadyForRanging(object sender, EventArgs e)
        {
            // Region notifications are wired up only when the hook is not limited to custom beacon
            // events and the current content uses Regions; otherwise nothing is subscribed.
            if (!BeaconHook.SharedBeaconHook.UseOnlyCustomBeaconEvents)
            {
                if (LogicState.CurrentDataContent != null && LogicState.CurrentDataContent.BeaconFeature == BeaconFeature.Regions)
                {
                    // Configurar BeaconManager y enviar evento.
                    BeaconHook.SharedBeaconHook.StartMonitoringBeacons();

                    BeaconHook.SharedBeaconHook.BeaconRegionLeft += BeaconRegionLeft;
                    BeaconHook.SharedBeaconHook.BeaconRegionEntered += BeaconRegionEntered;
                }
            }
        }

        private void BeaconRegionLeft(object sender, BeaconRegionEventArgs e)
        {
            // Entering and leaving use the same lookup; the region content is resolved from the
            // identifier and RegionState together with the hook's current Major and Minors.
            BeaconRegionContent region = BeaconHelper.GetRegionContent(e.Region.Identifier, e.Region.RegionState, BeaconHook.SharedBeaconHook.Major, BeaconHook.SharedBeaconHook.Minors);

            SendRegionNotification(region);
        }

        private void BeaconRegionEntered(object sender, BeaconRegionEventArgs e)
        {
            BeaconRegionContent region = BeaconHelper.GetRegionContent(e.Region.Identifier, e.Region.RegionState, BeaconHook.SharedBeaconHook.Major, BeaconHook.SharedBeaconHook.Minors);

            SendRegionNotification(region);
        }

        /// <summary>
        /// Sends a local notification from a region.
        /// </summary>
        /// <param name="region">Region</param>
        private void SendRegionNotification(BeaconRegionContent region)
        {
            // A null region or an empty message means no notification; the title and alert text
            // are not checked.
            if (string.IsNullOrEmpty(region?.NotificationMessage))
            {
                return;
            }

            NotificationHook notificationHook = new NotificationHook();
            notificationHook.SendLocalNotification(region.NotificationTitle, region.NotificationMessage, region.AlertDialogMessage, null);
        }

        #region Implementation of Android.App.Application.IActivityLifecycleCallbacks

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Android.App.Activity activity)
        {
            // The flag is set at once, but IsForeground changes only if no resume follows within
            // CheckDelay.
            IsPaused = true;

            // Only the most recent pause keeps a scheduled check.
            if (check != null)
                handler.RemoveCallbacks(check);

            check = () =>
            {
                // Both flags are re-read when the check runs; a resume in between sets IsPaused
                // false, so background is reported only after 500 ms with no resume.
                if (IsForeground && IsPaused)
                {
                    IsForeground = false;

                    foreach (var l in listeners)
                    {
                        // Each listener call is isolated so one throwing listener does not keep
                        // the rest from being notified.
                        try
                        {
                            l.OnBecameBackground();
                        }
                        catch (System.Exception exception)
                        {
                            Log.Error(Tag, "Listener threw exception!", exception);
                        }
                    }
                }
            };

            handler.PostDelayed(check, CheckDelay);
        }

        /// <summary>
        /// Pending background check, or null after a resume has cancelled it.
        /// </summary>
        private System.Action check;

        public void OnActivityResumed(Activity activity)
        {
            IsPaused = false;

            // Captured before IsForeground is set, so OnBecameForeground fires only on a
            // background-to-foreground change, including the first resume after launch, since
            // IsForeground starts false.
            bool wasBackground = !IsForeground;

            IsForeground = true;

            if (check != null)
            {
                handler.RemoveCallbacks(check);
                check = null;
            }

            if (wasBackground)
            {
                foreach (var l in listeners)
                {
                    try
                    {
                        l.OnBecameForeground();
                    }
                    catch (System.Exception ex)
                    {
                        Log.Error(Tag, "Listener threw exception!", ex);
                    }
                }
            }
            else
            {
                // Reached when a resume comes while already foreground, for example another
                // activity resuming within the 500 ms window.
                Log.Info(Tag, "still foreground");
            }
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
        }

        public void OnActivityStopped(Activity activity)
        {
        }

        #endregion
    }
}
