/*
 * Hosts a JavaScript-enabled WebView that loads the container shell page with the access token in
 * its query string, and lets the page and native code talk both ways. Native code sends messages
 * through ClientCommand, which runs a javascript: URL calling commandFromNative(command, data) on
 * the UI thread. The page calls back through an AppJSInterface registered under the name
 * "MobileApp". On every resume the page is told to reload and is sent the global profile. While
 * the activity is between OnResume and OnPause, a local "home_reload_data" broadcast triggers the
 * same refresh. Without an access token the user is sent to the splash screen instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Support.V7.Widget;
using MobileApp.Android.Adapters;
using Android.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Graphics.Drawables;
using MobileApp.Android.Helpers;

using Plugin.Geolocator;
using MobileApps.Common.Models;
using static MobileApps.Common.SharedMobileHelper;
using Newtonsoft.Json;
using MobileApps.Common.Models.ContainerApp;
using MobileApp.Android.Models;
using System.Net;
using MobileApps.Common;
using MobileApps.Common.Models.Notification;
using MobileApp.Android.Services;

namespace MobileApp.Android.Activities
{
    /// <summary>
    /// Handling orientation and screen-size changes here keeps the activity, and the WebView's
    /// loaded page, alive across rotation instead of recreating them.
    /// </summary>
    [Activity(Label = "Admin", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenLayout | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ContainerHomeActivity : BaseLaunchActivity
    {
        public WebView webView;
        /// <summary>
        /// Static so the nested SpinnerWebViewClient can reach it without an activity reference; it
        /// points at the spinner of whichever instance ran OnCreate last.
        /// </summary>
        protected static ProgressBar loadingSpinner;
        /// <summary>
        /// Set to the current time whenever a permission result arrives.
        /// </summary>
        private DateTime timeAskedForPermission;

        protected override int? LayoutResource
        {
            get
            {
                return Resource.Layout.activityContainerHome;
            }
        }
        
      
        /// <summary>
        /// True from OnResume until OnStop; OnPause does not clear it.
        /// </summary>
        public bool IsActive { get; private set; }

        /// <summary>
        /// Both receivers are created anew on every OnResume and unregistered in OnPause, so each
        /// resume/pause pair owns exactly one registration of each.
        /// </summary>
        private AppBroadcastReceiver reloadBroadcastReceiver;
        private AppBroadcastReceiver notifBroadcastReceiver;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_left);

            // API level 21 is the first level where Window.SetStatusBarColor exists, so older
            // devices keep their default status bar.
            if ((int)Build.VERSION.SdkInt >= 21)//LOLLIPOP
            {
                Window.SetStatusBarColor(Color.Black);
            }
            loadingSpinner = FindViewById<ProgressBar>(Resource.Id.loadingSpinner);
            // Multiply tints the spinner's indeterminate drawable with the given colour rather
            // than replacing it.
            loadingSpinner.IndeterminateDrawable.SetColorFilter(Color.ParseColor("#5C9BD1"), PorterDuff.Mode.Multiply);

            var i = this.Intent.Extras;

            if (i != null)
            {
                // Only an intent whose extras carry "initialise" = true subscribes to push
                // notifications for the container topic as a Customer session; missing extras or a
                // false flag skip this.
                if (i.GetBoolean("initialise", false))
                {
                    MobileApp.Android.Helpers.MobileAppHelper.SetupPushNotifications(null, SharedMobileHelper.AMAZON_SNS_TOPIC_ARN_CONTAINER, SessionTopicType.Customer);
                }
            }
            
            webView = FindViewById<WebView>(Resource.Id.webView1);
            // Shows the spinner when each page starts loading and hides it when the page finishes.
            webView.SetWebViewClient(new SpinnerWebViewClient());
            
            webView.Settings.JavaScriptEnabled = true;
            var jsInterface = new AppJSInterface(this);
            // Page script reaches native methods through the global object named "MobileApp", so
            // this name must match what the shell page calls.
            webView.AddJavascriptInterface(jsInterface, "MobileApp");
            LoadScreen();
        }


        /// <summary>
        /// The token is URL-encoded so characters such as '+', '&amp;' or '=' arrive as part of the
        /// single "at" value. The headers dictionary is sent empty.
        /// </summary>
        public void LoadScreen()
        {
            var headers = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(SharedMobileHelper.ACCESS_TOKEN))
            {

                webView.LoadUrl(SharedMobileHelper.ContainerShellUrl + "?at=" +
                    WebUtility.UrlEncode(SharedMobileHelper.ACCESS_TOKEN), headers);

            }
            else
            {
                // With no access token the shell page is never loaded, and the user goes to the
                // splash screen.
                MobileAppHelper.GotoSplash(this);
            }
        }

        /// <summary>
        /// Any child activity returning here refreshes the page, whatever the request code or
        /// result, before the base class handles the result.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            ReloadDashboard();
            base.OnActivityResult(requestCode, resultCode, data);
        }

        


        protected override void OnPause()
        {
            // These calls undo the registrations made in OnResume, so no reload broadcast reaches
            // a paused activity.
            LocalBroadcastManager.GetInstance(this).UnregisterReceiver(reloadBroadcastReceiver);
            LocalBroadcastManager.GetInstance(this).UnregisterReceiver(notifBroadcastReceiver);
            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();
            IsActive = true;
            
            // This also runs on the first resume right after OnCreate, so the freshly loaded page
            // receives "reload" and the profile at once.
            ReloadDashboard();

            IsActive = true;

            // Local function adapted to the receiver's Intent callback; it ignores the intent's
            // content.
            void onReload(Intent intent)
            {
                ReloadDashboard();
            }

            this.reloadBroadcastReceiver = new AppBroadcastReceiver(onReload);

            //receive amazon notifications
            this.notifBroadcastReceiver = new AppBroadcastReceiver(intent =>
            {
            });

            try
            {
                // The action names must match what senders broadcast; WebChatPageActivity sends
                // "home_reload_data" when it stops.
                LocalBroadcastManager.GetInstance(this).RegisterReceiver(reloadBroadcastReceiver, new IntentFilter("home_reload_data"));
                LocalBroadcastManager.GetInstance(this).RegisterReceiver(notifBroadcastReceiver, new IntentFilter("notif_received"));
            }
            catch (Exception)
            {
            }

        }

        protected override void OnStop()
        {
            IsActive = false;

            base.OnStop();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            // Forwarding to the Permissions plugin is what completes any pending permission
            // request awaited through it.
            timeAskedForPermission = DateTime.Now;
            Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public void ClientCommand(string command, string data)
        {
            // Builds a call such as javascript:commandFromNative('reload', ''). A null or empty
            // data becomes an empty string in concatenation. Single quotes in data are
            // backslash-escaped so JSON stays inside the quoted literal, e.g. it's becomes it\'s.
            this.RunOnUiThread(() => webView.LoadUrl("javascript:commandFromNative('" + command + "', '" + (!string.IsNullOrEmpty(data) ? data.Replace("'", @"\'") : null) + "');"));
        }

        public void ReloadDashboard()
        {
            // The page gets "reload" first, then "global-profile", both queued on the UI thread in
            // that order.
            ClientCommand("reload", null);
            SendGlobalProfile();
        }

        public void SendGlobalProfile()
        {
            // Sends the member's first and last names plus the logged-in apps, excluding the
            // container itself, as Key/Title pairs. Apostrophes become spaces, so O'Neil is sent
            // as O Neil. A null profile sends "{}".
            var gp = SharedMobileHelper.GLOBAL_PROFILE;
            if (gp != null)
            {
                ClientCommand("global-profile", JsonConvert.SerializeObject(new
                {
                    FirstName = gp.MemberFirstName.Replace("'", " "),
                    LastName = gp.MemberLastName.Replace("'", " "),
                    Apps = SharedMobileHelper.ALL_APPS_SETTINGS.Where(x => x.IsLoggedIn && x.ApplicationKey != SharedMobileHelper.CONTAINER_APPLICATION_KEY).Select(x => new { Key = x.ApplicationKey, Title = x.AppTitle.Replace("'", " ") })
                }));
            }
            else
                ClientCommand("global-profile", "{}");
        }

        public void DeleteAppOnServer(MobileApps.Common.Models.ContainerApp.AppDeleteRequest request)
        {
            // Passes the request's UniqueID as Code and its ApplicationKey as Key to the page's
            // "delete-app" handler.
            ClientCommand("delete-app", JsonConvert.SerializeObject(new { Code = request.UniqueID, Key = request.ApplicationKey }));
        }

        public override void OnBackPressed()
        {
            // Back first walks the WebView's history. At the first page, it sends the task to the
            // background and ends the whole process instead of finishing the activity.
            if (webView.CanGoBack())
            {
                webView.GoBack();
            }
            else
            {
                this.MoveTaskToBack(true);
                global::Android.OS.Process.KillProcess(global::Android.OS.Process.MyPid());
                System.Environment.Exit(1);
            }
        }

        /// <summary>
        /// Toggles the static loadingSpinner around each page load and logs load errors with their
        /// code and description.
        /// </summary>
        class SpinnerWebViewClient : WebViewClient
        {
            public override void OnPageStarted(WebView view, string url, Bitmap favicon)
            {
                base.OnPageStarted(view, url, favicon);
                ContainerHomeActivity.loadingSpinner.Visibility = ViewStates.Visible;
            }

            public override void OnPageFinished(WebView view, string url)
            {
                base.OnPageFinished(view, url);
                ContainerHomeActivity.loadingSpinner.Visibility = ViewStates.Gone;
            }

            public override void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
            {
                Log.Error("OnReceivedError in WebPageActivity", "Error " + errorCode + ": " + description);
                base.OnReceivedError(view, errorCode, description, failingUrl);

            }
        }

    }

}
