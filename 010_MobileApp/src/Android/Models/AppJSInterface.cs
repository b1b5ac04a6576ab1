/*
 * Object exposed to a WebView's JavaScript. The page calls Command with a command name and
 * URL-encoded data, and the method dispatches on the name to navigation, app-list upkeep,
 * notification registration, home-screen shortcuts and location reporting. Replies go back to the
 * page through ContainerHomeActivity.ClientCommand and SendGlobalProfile, so commands that use
 * them need the parent activity to be a ContainerHomeActivity. The position and reportLocation
 * fields let the position-changed handler and sendLocationToClient work together on location
 * requests.
 */
using Android.Webkit;
using Java.Interop;
using MobileApps.Common.Models.ContainerApp;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Plugin.Geolocator.Abstractions;
using MobileApp.Android.Helpers;
using MobileApps.Common;
using System.Net;
using MobileApp.Android.Activities;
using Android.App;
using Android.Content;
using Android.Content.PM;
using System.Threading.Tasks;
using System.Linq;
using MobileApp.Android.Services;
using Android.Graphics.Drawables;

namespace MobileApp.Android.Models
{
    class AppJSInterface : Java.Lang.Object
    {
        Activity parentActivity;
        /// <summary>
        /// Latest GPS fix. It is filled by the position-changed handler, or by sendLocationToClient
        /// when nothing is cached yet.
        /// </summary>
        Position position;
        /// <summary>
        /// Pending-request flag: when it is true, the next position change sends a location to the
        /// page and clears the flag.
        /// </summary>
        bool reportLocation;
        /// <summary>
        /// Makes only the first home-loaded command on this instance turn on location tracking.
        /// </summary>
        bool askedStartupLocationPermission;

        public AppJSInterface(Activity activity)
        {
            this.parentActivity = activity;
        }

        /// <summary>
        /// [JavascriptInterface] makes the method callable from page script, and [Export] registers
        /// it on the Java side under its name.
        /// </summary>
        [JavascriptInterface]
        [Export]
        public async void Command(string command, string data)
        {
            // Data arrives URL-encoded, so decoding and trimming it here lets each branch below
            // parse plain JSON. Null or empty data is left as it is.
            if (!String.IsNullOrEmpty(data))
                data = WebUtility.UrlDecode(data).Trim();

            if (command == "wca-home")
            {
                MobileAppHelper.GotoHome(parentActivity);
            }
            else if (command == "back")
            {
                MobileAppHelper.GotoContainerHome(parentActivity);
            }
            else if (command == "comment-login-auth")
            {
                MobileAppHelper.CommentPage(parentActivity);
            }
            else if (command == "launch-app")
            {
                var dataObj = JsonConvert.DeserializeObject<ContainerClientRequest>(data);
                // On success, LoginSuccess caches the branding images and opens the login screen.
                MobileAppHelper.LaunchApp(parentActivity, dataObj.ApplicationKey, () =>
                {
                    LoginSuccess();
                });
            }
            else if (command == "home-loaded")
            {
                // The data for home-loaded is optional. Without it the app list and preferences
                // are left alone, but location setup and the profile send still run.
                if (!String.IsNullOrEmpty(data))
                {
                    var dashboard = JsonConvert.DeserializeObject<ContainerDashboard>(data);
                    // Brings the stored app list in line with the dashboard's app keys and never
                    // removes the container app itself. E.g. stored {container, A, B} and
                    // dashboard [B, D]: A is removed and D added, leaving {container, B, D}. B and
                    // D are then registered for notifications and A unregistered. Nothing is
                    // reconciled while the stored list is empty.
                    if (SharedMobileHelper.ALL_APPS_SETTINGS.Any())
                    {
                        //remove app
                        var removeItems = SharedMobileHelper.ALL_APPS_SETTINGS.Where(x => x.ApplicationKey != SharedMobileHelper.CONTAINER_APPLICATION_KEY && dashboard.Apps.All(y => x.ApplicationKey != y)).ToList();
                        foreach (var removeItem in removeItems)
                            SharedMobileHelper.ALL_APPS_SETTINGS.Remove(removeItem);

                        //add app
                        var missingApps = dashboard.Apps.Where(x => SharedMobileHelper.ALL_APPS_SETTINGS.All(x2 => x != x2.ApplicationKey));
                        foreach (var missingAppUID in missingApps)
                        {
                            SharedMobileHelper.ALL_APPS_SETTINGS.Add(new MobileApps.Common.Models.AppSetting(missingAppUID, true));
                        }

                        // Called after the list is rebuilt, so registration also covers the newly
                        // added apps.
                        SyncPushNotificationApps(removeItems);
                    }

                    // Saves the app settings even when the reconciliation above was skipped.
                    MobileAppHelper.UpdateAppSettingPrefs();
                }

                if (!askedStartupLocationPermission) //keep it on the first time and default to true
                {
                    askedStartupLocationPermission = true;
                    enableLocationUpdates();
                }

                ((ContainerHomeActivity)parentActivity).SendGlobalProfile();
            }
            else if (command == "get-global-profile")
            {
                ((ContainerHomeActivity)parentActivity).SendGlobalProfile();
            }
            else if (command == "remove-data-access")
            {
                // Nothing happens until the user confirms the dialog. Then the member is logged
                // out of that app, the server is asked to remove data access, and the refreshed
                // profile is sent to the page.
                var dataObj = JsonConvert.DeserializeObject<ContainerRemoveDataAccess>(data);
                MobileAppHelper.ConfirmDialog(parentActivity, "Confirm", dataObj.Message, () =>
                {
                    MobileAppHelper.LogoutMemberByApplicationKey(parentActivity, dataObj.ApplicationKey);

                    var response = Services.ApiHelper.ContainerAppApiService.RemoveDataAccess(new MobileApps.Common.Models.ContainerApp.RemoveDataAccessApiRequest(dataObj.ApplicationKey));
                    
                    ((ContainerHomeActivity)parentActivity).SendGlobalProfile();
                });
            }
            else if (command == "add-app")
            {
                var dataObj = JsonConvert.DeserializeObject<ContainerClientRequest>(data);

                // These preloads are not awaited, so image caching goes on while the app is added
                // to the settings.
                CacheHelper.PreloadImageFromUrlAsync(dataObj.VendorLogoImageUrl);
                CacheHelper.PreloadImageFromUrlAsync(dataObj.VendorLoginBackdropImageUrl);
                SharedMobileHelper.ALL_APPS_SETTINGS.Add(new MobileApps.Common.Models.AppSetting(dataObj.ApplicationKey, true));
                // new Guid throws FormatException when ApplicationKey is not GUID text; the same
                // holds in the notification branches below.
                MobileAppHelper.RegisterForContainerAppNotifications(new Guid(dataObj.ApplicationKey));
            }
            else if (command == "enable-location")
            {
                // Marks the page as waiting for a location. If tracking is already on, the
                // location is sent now; otherwise tracking starts and the first position change
                // sends it.
                reportLocation = true;
                if (LocationHelper.TrackingEnabled)
                    sendLocationToClient();
                else
                    enableLocationUpdates();
            }
            else if (command == "get-nearby")
            {
                // Sends the cached position, first fetching one if none is cached.
                sendLocationToClient();
            }
            else if (command == "add-home-screen")
            {
                var dataObj = JsonConvert.DeserializeObject<ContainerClientRequest>(data);
                // The loading indicator shown here is hidden again in both the success and the
                // failure callback.
                MobileAppHelper.ShowLoading(parentActivity, true);
                var applicationKey = dataObj.ApplicationKey;
                var appName = WebUtility.UrlDecode(dataObj.AppTitle);
                var appIcon = dataObj.AppIcon;
                CacheHelper.LoadBitmapFromUrlOrCachedAsync(null, appIcon,
                    image =>
                    {
                        MobileAppHelper.ShowLoading(parentActivity, false);

                        // Pinned shortcuts need API level 26. Older devices, and launchers without
                        // pin support, get the same error dialog.
                        if ((int)global::Android.OS.Build.VERSION.SdkInt >= 26)
                        {
                            ShortcutManager shortcutManager = (ShortcutManager)parentActivity.GetSystemService(global::Android.Content.Context.ShortcutService);
                            if (shortcutManager.IsRequestPinShortcutSupported)
                            {
                                // The application key is the shortcut id, so pinning the same app
                                // again reuses that id.
                                ShortcutInfo.Builder sib = new ShortcutInfo.Builder(parentActivity, applicationKey);

                                // short name is required but can be null
                                sib.SetShortLabel(appName);
                                sib.SetLongLabel(appName);
                                sib.SetIcon(global::Android.Graphics.Drawables.Icon.CreateWithBitmap(image.Bitmap));
                                // Tapping the shortcut starts SplashActivity with the application
                                // key in the "applicationKey" extra.
                                Intent intent = new Intent(parentActivity, typeof(Activities.SplashActivity));
                                intent.PutExtra("applicationKey", applicationKey);
                                intent.SetAction("android.intent.action.CREATE_SHORTCUT");
                                sib.SetIntent(intent);
                                ShortcutInfo shortcutInfo = sib.Build();
                                shortcutManager.RequestPinShortcut(shortcutInfo, null);
                            }
                            else
                                MobileAppHelper.ErrorDialog(parentActivity, SharedMobileHelper.AlertMessage.OperationUnsuccessful, null, "Your phone does not support pinning to home screen.");
                        }
                        else
                            MobileAppHelper.ErrorDialog(parentActivity,SharedMobileHelper.AlertMessage.OperationUnsuccessful, null, "Your phone does not support pinning to home screen.");
                    },
                    () =>
                    {
                        // Failure path taken when the icon bitmap cannot be loaded.
                        MobileAppHelper.ShowLoading(parentActivity, false);
                        MobileAppHelper.ErrorDialog(parentActivity, SharedMobileHelper.AlertMessage.OperationUnsuccessful, null, "Could not add to home screen at this time.");
                    });
            }
            else if (command == "enable-notifications")
            {
                var dataObj = JsonConvert.DeserializeObject<ContainerClientRequest>(data);
                MobileAppHelper.RegisterForContainerAppNotifications(new Guid(dataObj.ApplicationKey));
            }
            else if (command == "disable-notifications")
            {
                var dataObj = JsonConvert.DeserializeObject<ContainerClientRequest>(data);
                AppFirebaseIIDService.UnregisterRemoteNotifications(new Guid(dataObj.ApplicationKey));
            }
            else if (command == "delete-app" || command == "app-deleted-alert")
            {
                // Both commands share deleteApp. It logs out, drops the app from the settings,
                // refreshes the page profile and removes the app's notification registration and
                // channel.
                var dataObj = JsonConvert.DeserializeObject<MobileApps.Common.Models.ContainerApp.AppDeleteRequest>(data);
                Action deleteApp = () =>
                {
                    //unregister upon deletion of app
                    MobileAppHelper.LogoutMemberByApplicationKey(parentActivity, dataObj.ApplicationKey);

                    SharedMobileHelper.ALL_APPS_SETTINGS.RemoveAll(x=> x.ApplicationKey == dataObj.ApplicationKey);
                    ((ContainerHomeActivity)parentActivity).SendGlobalProfile();

                    AppFirebaseIIDService.UnregisterRemoteNotifications(new Guid(dataObj.ApplicationKey));
                    MobileAppHelper.DeleteNotificationChannel(parentActivity, dataObj.ApplicationKey);
                };

                // The alert variant first shows the payload's message. Once that is dismissed, it
                // deletes both locally and on the server, whereas delete-app removes only local
                // state.
                if (command == "app-deleted-alert")
                {
                    MobileAppHelper.AlertDialog(parentActivity, dataObj.AppDeletedMessage, null, SharedMobileHelper.AlertType.None, () =>
                    {
                        deleteApp();

                        //remove it on the server as well
                        ((ContainerHomeActivity)parentActivity).DeleteAppOnServer(dataObj);
                    });
                }
                else
                    deleteApp();
            }
            else if (command == "wca-logout")
            {
                // Unregisters the admin topic before returning to the container home.
                AppFirebaseIIDService.UnregisterRemoteNotifications(SharedMobileHelper.AMAZON_SNS_TOPIC_ARN_ADMIN);
                MobileAppHelper.GotoContainerHome(parentActivity);
            }
        }

        /// <summary>
        /// Sends the distance unit and then the position to the page, as "dist-units" followed by
        /// "location" with "lat,lon" text.
        /// </summary>
        async void sendLocationToClient()
        {
            if (this.position == null)
            {
                // The flag is set before the fetch, so a later position change also reports to the
                // page. If no fix can be obtained, the method returns without sending anything.
                this.reportLocation = true;
                this.position = await MobileAppHelper.GetCurrentGPSPosition(parentActivity, true);
                if (this.position == null)
                    return;
            }

            string countryCode = null;
            try
            {
                Address location = await MobileAppHelper.GetCurrentAddressForPosition(parentActivity);
                countryCode = location.CountryCode;
            }
            catch (Exception exp)
            {
                Log.Error("Could not fetch CountryCode via sendLocationToClient.GetCurrentAddressForPosition()");
            }

            // Only a "US" country code gives miles. Any other code, or a failed lookup that leaves
            // null, gives kilometres.
            string units = countryCode == "US" ? "mi" : "km";
            ((ContainerHomeActivity)parentActivity).ClientCommand("dist-units", units);
            ((ContainerHomeActivity)parentActivity).ClientCommand("location", position.Latitude + "," + position.Longitude);
        }

        void enableLocationUpdates()
        {
            // Does nothing when tracking is already on. Task.Run moves the toggle off the calling
            // thread, and the status callback sends the permission result to the page as lowercase
            // text under "location-permission".
            if (!LocationHelper.TrackingEnabled)
            {
                Task.Run(async () => 
                {
                    MobileAppHelper.ToggleLocationTracking(parentActivity, true, CrossGeolocator_Current_PositionChanged, CrossGeolocator_Current_PositionError, (status) =>
                    {
                        ((ContainerHomeActivity)parentActivity).ClientCommand("location-permission", status.ToString().ToLower());
                    });
                });
            }
        }

        /// <summary>
        /// Runs as the launch-app success callback. The two images load one after the other, and
        /// only then is the loading indicator hidden and LoginActivity started.
        /// </summary>
        async void LoginSuccess()
        {
            await CacheHelper.PreloadImageFromUrlAsync(SharedMobileHelper.VENDOR_LOGO_IMAGE_URL);
            await CacheHelper.PreloadImageFromUrlAsync(SharedMobileHelper.LOGIN_BACKDROP_IMAGE_URL);

            MobileAppHelper.ShowLoading(parentActivity, false);
            var startIntent = new global::Android.Content.Intent(parentActivity, typeof(LoginActivity));
            // Request code 1 marks this launch when its result comes back to the parent activity.
            parentActivity.StartActivityForResult(startIntent, 1);
        }

        /// <summary>
        /// Registers notifications for every stored app except the container app, then unregisters
        /// each removed app. removeItems may be null when nothing was removed.
        /// </summary>
        void SyncPushNotificationApps(IEnumerable<MobileApps.Common.Models.AppSetting> removeItems = null)
        {
            foreach(var app in SharedMobileHelper.ALL_APPS_SETTINGS.Where(x => x.ApplicationKey != SharedMobileHelper.CONTAINER_APPLICATION_KEY))
            {
                MobileAppHelper.RegisterForContainerAppNotifications(new Guid(app.ApplicationKey));
            }

            if (removeItems != null)
            {
                foreach (var app in removeItems)
                {
                    AppFirebaseIIDService.UnregisterRemoteNotifications(new Guid(app.ApplicationKey));
                }
            }
        }

        void CrossGeolocator_Current_PositionError(object sender, PositionErrorEventArgs e)
        {
        }

        void CrossGeolocator_Current_PositionChanged(object sender, PositionEventArgs e)
        {
            // Each fix replaces the cached one. The flag is cleared before sending, so each
            // pending request is answered only once.
            position = e.Position;
            // Coordinates are logged with six decimal places.
            Log.Debug("NORVINOR", String.Format("** [AppJSInterface] GPS ADDRESS RETRIEVED ** {0}", String.Format("{0:f6},{1:f6}", e.Position.Latitude, e.Position.Longitude)));
            if (reportLocation)
            {
                reportLocation = false;
                sendLocationToClient();
            }
        }
    }
}
