/*
 * Shows a web page whose title and url come from intent extras, in a JavaScript-enabled WebView
 * with caching off and the "MobileApp" bridge. Extras can hide the up button, ignore the hardware
 * back key, or suppress the native spinner. A layout listener hides the bottom bar when the
 * keyboard seems to take more than 200 dp. When the activity stops, it blanks and destroys its
 * WebView, broadcasts "home_reload_data" so the container home refreshes, and finishes. This means
 * it never returns from the background.
 */
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using MobileApp.Android.Models;
using MobileApps.Common;

using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using MobileApp.Android.Services;
using static MobileApps.Common.SharedMobileHelper;
using Android.Util;
using Log = MobileApps.Common.Log;


namespace MobileApp.Android.Activities
{
    [Activity(Label = "Detail", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenLayout | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class WebChatPageActivity : BaseNavigationActivity
	{
        private string url;
        private string method;
        private string referer;
        /// <summary>
        /// Static so the nested SpinnerWebViewClient can reach it; it holds the spinner of the last
        /// instance created.
        /// </summary>
        protected static ProgressBar loadingSpinner;
        /// <summary>
        /// The three flags below are read with GetBoolean, so a missing extra means false.
        /// </summary>
        private bool disableBackNavigation = false;
        private bool disableHardwareBack = false;
        private bool disableNativeLoading = false;
        private WebView webView;
        private bool viaBack = false;

        /// <summary>
        /// Static, so it reflects the most recent instance's OnResume/OnStop rather than any one
        /// page.
        /// </summary>
        public static bool IsActive { get; private set; }

        protected override int LayoutResource
        {
            get
            {
                return Resource.Layout.activityWebChatPage;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
		{
            Title = Intent.Extras.GetString("title");
            url = Intent.Extras.GetString("url");
            disableBackNavigation = Intent.Extras.GetBoolean("disableBackNavigation");
            disableHardwareBack = Intent.Extras.GetBoolean("disableHardwareBack");
            disableNativeLoading = Intent.Extras.GetBoolean("disableNativeLoading");

            base.OnCreate(savedInstanceState);

            var headers = new Dictionary<string, string>();

            // Hides the action bar's up arrow.
            if (disableBackNavigation)
                SupportActionBar.SetDisplayHomeAsUpEnabled(false);

            webView = FindViewById<WebView>(Resource.Id.webView1);
            loadingSpinner = FindViewById<ProgressBar>(Resource.Id.loadingSpinner);

            // With native loading disabled, no WebViewClient is set at all, so the spinner is
            // hidden once and never toggled.
            if (disableNativeLoading)
                loadingSpinner.Visibility = ViewStates.Gone;
            else
                webView.SetWebViewClient(new SpinnerWebViewClient());
            
            webView.ScrollBarStyle = ScrollbarStyles.OutsideOverlay;
            webView.ScrollbarFadingEnabled = true;
            webView.Settings.JavaScriptEnabled = true;
            var jsInterface = new AppJSInterface(this);
            webView.AddJavascriptInterface(jsInterface, "MobileApp");
            // NoCache makes every load go to the network rather than to a cached copy.
            webView.Settings.CacheMode = CacheModes.NoCache;
            // The headers dictionary is sent empty.
            webView.LoadUrl(url, headers);

            //fixed buttons on bottom scrolling up with Keyboard
            View activityRootView = FindViewById(Resource.Id.ContentLayout);

            
            activityRootView.ViewTreeObserver.GlobalLayout += (sender, args) => {
                // Compares the root view's height with the content's. On a density-3 screen, 200
                // dp is 600 px, so a keyboard taking 800 px gives heightDiff 800 > 600 and hides
                // the bar.
                int heightDiff = activityRootView.RootView.Height - activityRootView.Height;
                if (heightDiff > (int)(TypedValue.ApplyDimension(global::Android.Util.ComplexUnitType.Dip, 200, Resources.DisplayMetrics))) { // if more than 200 dp, it's probably a keyboard...
                    SetBottomBarVisibility(ViewStates.Gone);                                                                      /////////make bottom controls invisible
                }
                else
                    SetBottomBarVisibility(ViewStates.Visible);
            };
        }

        protected override void OnResume()
        {
            base.OnResume();
            IsActive = true;
        }


        class SpinnerWebViewClient : WebViewClient
        {
            public override void OnPageStarted(WebView view, string url, Bitmap favicon)
            {
                base.OnPageStarted(view, url, favicon);
                WebChatPageActivity.loadingSpinner.Visibility = ViewStates.Visible;
            }

            public override void OnPageFinished(WebView view, string url)
            {
                base.OnPageFinished(view, url);
                WebChatPageActivity.loadingSpinner.Visibility = ViewStates.Gone;
            }

            public override void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
            {
                Log.Error("OnReceivedError in WebPageActivity", "Error " + errorCode + ": " + description);
                base.OnReceivedError(view, errorCode, description, failingUrl);

            }
        }

        protected override void OnStop()
        {
            IsActive = false;

            if (webView != null)
            {
                // Loads a blank page before Destroy, so the old page's content is replaced before
                // the WebView is torn down.
                webView.LoadUrl("about:blank");
                webView.Destroy();
                webView = null;
            }

            // ContainerHomeActivity listens for this action and reloads its dashboard when it is
            // resumed.
            Intent intent = new Intent("home_reload_data");
            LocalBroadcastManager.GetInstance(this).SendBroadcast(intent);

            // Finishing in OnStop means leaving the screen by any route closes this activity.
            this.Finish();
            base.OnStop();
        }

        public override void OnBackPressed()
        {
            // With disableHardwareBack set, the back key does nothing. Otherwise it steps back
            // through the web history before leaving the activity.
            if (!disableHardwareBack)
            {
                if (webView.CanGoBack())
                {
                    webView.GoBack();
                }
                else
                {
                    base.OnBackPressed();
                }
            }
        }

        protected override void OnDestroy()
        {
            this.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            base.OnDestroy();
        }
    }
}
