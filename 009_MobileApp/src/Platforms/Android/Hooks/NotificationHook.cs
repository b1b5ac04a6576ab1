/*
 * Connects Firebase Cloud Messaging to the shared app code. Incoming messages enter through the
 * static OnMessageReceived and go to subscribers of the most recently constructed hook, or are
 * held in LaunchOptionsToProcess until AreEventsSet is set to true. InitializeNotifications caches
 * a push token in Logic.Settings, reports it through App.OnNotificationRegistered, creates the
 * notification channel and requests the notification permission. The remaining members show
 * toasts, clear notifications and open notification settings.
 */
using System;
using System.Collections.Generic;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.OS;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Firebase;
using Firebase.Iid;
using Firebase.Messaging;
using Java.Lang;
using MobileApp.Logic.Services.Notifications;
using MobileApp.PlatformsHooks;
using MobileApp.PlatformsHooks.Events;
using MobileApp.Translations;
using MobileApp.Ui.Helpers;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;

namespace MobileApp.Platforms.Android.Hooks
{
    public class NotificationHook : INotificationHook
    {
        /// <summary>
        /// Used both as the channel ID and as the channel name the user sees in system settings.
        /// </summary>
        private const string ChannelId = "telmerixnotification";

        /// <summary>
        /// Static callbacks reach the hook through this field; each constructor call replaces it,
        /// so only the last instance receives messages.
        /// </summary>
        private static NotificationHook instance;

        private bool areEventsSet;

        /// <summary>
        /// Holds a message that arrived before anything subscribed, until AreEventsSet is set to true.
        /// </summary>
        public static Dictionary<string, object> LaunchOptionsToProcess { get; set; }

        public event EventHandler<MessageEventArgs> MessageReceived;

        public bool AreEventsSet
        {
            get
            {
                return this.areEventsSet;
            }

            set
            {
                // Subscribe to MessageReceived before setting this to true. The held message is
                // replayed through OnMessageReceived, which delivers it only when a subscriber
                // exists, and the buffer is cleared either way. Setting false leaves any held
                // message in place.
                this.areEventsSet = value;
                if (this.areEventsSet)
                {
                    if (LaunchOptionsToProcess != null)
                    {
                        OnMessageReceived((string)LaunchOptionsToProcess["message"],
                            (string)LaunchOptionsToProcess["newsId"],
                            (string)LaunchOptionsToProcess["options"]);
                    }

                    LaunchOptionsToProcess = null;
                }
            }
        }

        public NotificationHook()
        {
            DeviceHook.LogInfoStatic($"NotificationHook:NotificationHook");
            instance = this;
        }

        public static void OnRegistered(string registrationId)
        {
            DeviceHook.LogInfoStatic($"NotificationHook:OnRegistered#" + registrationId);
            // The registration is reported with a null sender, tagged as Firebase, together with
            // the composite device name built below.
            App.OnNotificationRegistered(null, new RegisterEventArgs(RegisterType.Firebase, DeviceNameForNotificationRegistration(), registrationId));
        }

        public static void OnMessageReceived(string message, string newsId, string options)
        {
            if (instance?.MessageReceived != null)
            {
                // With a subscribed hook, the message goes straight to subscribers and is not held.
                instance.MessageReceived(instance, new MessageEventArgs(message, newsId, options));
            }
            else
            {
                // Only the latest message is kept; a second one before anything subscribes replaces
                // the first.
                LaunchOptionsToProcess = new Dictionary<string, object> { { "message", message }, { "newsId", newsId }, { "options", options } };
            }
        }

        public static string DeviceName()
        {
            // Brand, model and device codename joined by underscores.
            return Build.Brand + "_" + Build.Model + "_" + Build.Device;
        }

        public static string DeviceNameForNotificationRegistration()
        {
            var deviceName = DeviceName();
            var currentBuildVersion = global::Android.App.Application.Context.PackageManager.GetPackageInfo(global::Android.App.Application.Context.PackageName, 0).VersionName;
            // Produces "<versionName>_<sdk level>_<brand>_<model>_<device>", where the sdk level
            // is the integer API level, such as 34 on Android 14.
            return currentBuildVersion + "_" + ((int)Build.VERSION.SdkInt) + "_" + deviceName;
        }

        public static bool IsPlayServicesAvailable()
        {
            // Any result other than Success counts as unavailable, such as services missing,
            // disabled or needing an update, and this disables push setup.
            if (GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(global::Android.App.Application.Context) != ConnectionResult.Success)
            {
                DeviceHook.LogInfoStatic("NotificationHook:IsPlayServicesAvailable " + false);
                return false;
            }
            DeviceHook.LogInfoStatic("NotificationHook:IsPlayServicesAvailable " + true);
            return true;
        }

        public void InitializeNotifications(string code)
        {
            DeviceHook.LogInfoStatic("NotificationHook:InitializeNotifications " + code);
            // Without a code or without Play Services the method does nothing at all, including
            // channel creation and the permission request.
            if (!string.IsNullOrEmpty(code) && IsPlayServicesAvailable())
            {
                DeviceHook.LogInfoStatic("NotificationHook:InitializeNotifications->FirebaseApp.InitializeApp");
                if (string.IsNullOrEmpty(Logic.Settings.NotificationPushToken))
                {
                    // Result is read only once Firebase has completed the token task; it is
                    // fetched only when none is cached in settings.
                    var tokenTask = FirebaseMessaging.Instance.GetToken();
                    Java.Lang.Object getToken = tokenTask.IsComplete && tokenTask.IsSuccessful ? tokenTask.Result : null;
                    // When the token task has not finished yet, nothing is cached here;
                    // registration below then runs only if an earlier run stored a token.
                    if (getToken != null)
                        Logic.Settings.NotificationPushToken = getToken.ToString();
                }
                // The sender ID is only logged; nothing else here uses it.
                string senderId = global::Android.App.Application.Context.GetString(Resource.String.gcm_defaultSenderId);
                DeviceHook.LogInfoStatic("NotificationHook:InitializeNotifications->gcm_defaultSenderId: " + senderId);

                try
                {
                    // Registration requires a cached token. NotificationPushVersion "1" reports
                    // that cached token, while any other value reports the legacy
                    // FirebaseInstanceId token instead, and an empty legacy token reports nothing.
                    if (!string.IsNullOrEmpty(Logic.Settings.NotificationPushToken))
                    {
                        if (Logic.Settings.NotificationPushVersion == "1")
                        {
                            DeviceHook.LogInfoStatic("NotificationHook:InitializeNotifications->OnRegistered");
                            NotificationHook.OnRegistered(Logic.Settings.NotificationPushToken);
                        }
                        else if (FirebaseInstanceId.Instance != null && !string.IsNullOrEmpty(FirebaseInstanceId.Instance.Token))
                        {
                            DeviceHook.LogInfoStatic("NotificationHook:InitializeNotifications->OnRegistered: " +
                                        FirebaseInstanceId.Instance.Token);
                            NotificationHook.OnRegistered(FirebaseInstanceId.Instance.Token);
                        }
                    }
                }
                catch
                {
                }

                // Failures during registration are swallowed above so that the channel and
                // permission steps still run.
                CreateNotificationChannel();
                if (AndroidHelper.IsAndroidSdkOver(33) && ContextCompat.CheckSelfPermission(MainActivity.Instance, Manifest.Permission.PostNotifications) != Permission.Granted)
                {
                    // The result arrives in the activity's permission result callback under
                    // request code 999.
                    ActivityCompat.RequestPermissions(MainActivity.Instance, new string[] { Manifest.Permission.PostNotifications }, 999);
                }
            }
        }

        private static void CreateNotificationChannel()
        {
            // Channels exist from API 26. Re-creating an existing channel ID updates it instead of
            // adding a duplicate, so running this on every initialization does not pile up
            // channels.
            if (AndroidHelper.IsAndroidSdkOver(26))
            {
                ICharSequence name = new Java.Lang.String(ChannelId);
                var channel = new NotificationChannel(ChannelId, name, NotificationImportance.Default);
                // Public lockscreen visibility shows the full notification content on a locked
                // screen.
                channel.LockscreenVisibility = NotificationVisibility.Public;
                (global::Android.App.Application.Context.GetSystemService(global::Android.App.Application.NotificationService) as NotificationManager).CreateNotificationChannel(channel);
            }
        }

        public void SendToast(string message)
        {
            // The toast is posted through the main-thread helper, so this method can be called
            // from background threads.
            UiHelper.BeginInvokeOnMainThreadSafe(() => Toast.MakeText(global::Android.App.Application.Context, message, ToastLength.Long).Show());
        }

        public void RemovePendingNotifications()
        {
            var notificationManager = global::Android.App.Application.Context.GetSystemService(global::Android.App.Application.NotificationService) as NotificationManager;
            if (notificationManager != null)
            {
                // Removes every notification this app currently shows, not only push
                // notifications.
                notificationManager.CancelAll();
            }
        }

        public bool IsPermissionGranted()
        {
            // Below the SDK 33 check there is no runtime notification permission, so it counts as
            // granted.
            return (!AndroidHelper.IsAndroidSdkOver(33) || ContextCompat.CheckSelfPermission(MainActivity.Instance, Manifest.Permission.PostNotifications) == Permission.Granted);
        }

        public void AskPermission()
        {
            // Below the SDK 26 check the method does nothing. Otherwise it opens the app's
            // notification settings page; if that cannot start, the general settings screen is
            // tried, and a second failure is ignored.
            if (AndroidHelper.IsAndroidSdkOver(26))
            {
                Intent settingsIntent = new Intent(global::Android.Provider.Settings.ActionAppNotificationSettings);
                settingsIntent.AddFlags(ActivityFlags.NewTask);
                settingsIntent.PutExtra(global::Android.Provider.Settings.ExtraAppPackage, MainActivity.Instance.PackageName);
                settingsIntent.PutExtra(global::Android.Provider.Settings.ExtraChannelId, MainActivity.Instance.ApplicationInfo.Uid);

                try
                {
                    MainActivity.Instance.StartActivity(settingsIntent);
                }
                catch
                {
                    try
                    {
                        MainActivity.Instance.StartActivity(new Intent(global::Android.Provider.Settings.ActionSettings));
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
        }
    }
}
