/*
 * Renders one AppApiPage as HTML in a JavaScript-enabled WebView, inside a layout whose resource
 * id and background color the caller supplies. The constructor stores the page, the layout, the
 * color and an optional bridge object. OnCreateView inflates the layout, fills the font
 * placeholders in the page body and loads it, and OpenComment later scrolls that same web view to
 * its end. If Arguments carries a serialized "page", OnActivityCreated replaces the stored page
 * with it.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Java.Lang;
using MobileApp.Android.Activities;
using MobileApp.Android.Helpers;
using MobileApp.Android.Services;
using MobileApps.Common;
using MobileApps.Common.Models;
using Newtonsoft.Json;
using static Android.Content.Res.AssetManager;
using static MobileApp.Android.Helpers.MobileAppHelper;
using static MobileApps.Common.SharedMobileHelper;
using String = System.String;

namespace MobileApp.Android.Fragments
{
    public class PageDetailFragment : Fragment, IPageFragment
    {
        private AppApiPage page;
        private ViewGroup layoutHome;
        private int GRID_SIZE = 3;
        private string primaryTileUid = null;
        private int fragmentResourceId=-1;
        private global::Android.Graphics.Color layoutColor;
        private Java.Lang.Object jsInterface;
        private NestedScrollView pageScrollView;
        private WebView wvBody;

        public PageDetailFragment(int fragmentResourceId, Color? layoutColor, AppApiPage childPage, Java.Lang.Object jsInterface = null)
        {
            RetainInstance = true;
            this.fragmentResourceId = fragmentResourceId;
            // A null color falls back to white.
            this.layoutColor = layoutColor ==null? Color.White : layoutColor.Value;
            page = childPage;
            this.jsInterface = jsInterface;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            base.HasOptionsMenu = true;
            View view = inflater.Inflate(fragmentResourceId, null);
            layoutHome = view.FindViewById<ViewGroup>(Resource.Id.layoutHome);
            layoutHome.SetBackgroundColor(layoutColor);

            wvBody = view.FindViewById<WebView>(Resource.Id.wvBody);
            wvBody.SetWebChromeClient(new WebChromeClient());
            wvBody.Settings.SetRenderPriority(WebSettings.RenderPriority.High);
            wvBody.SetBackgroundColor(Color.Transparent);
            wvBody.Settings.JavaScriptEnabled = true;
            // Scripts in the page reach jsInterface under the name CSharp; if there is no
            // jsInterface, no bridge is added.
            if (jsInterface != null) wvBody.AddJavascriptInterface(jsInterface, "CSharp");
            // The longer placeholder is replaced first because "@APP_PRIMARY_FONT" is its prefix.
            // In the reverse order, "@APP_PRIMARY_FONT_FILENAME" would become the font name
            // followed by "_FILENAME". Body is changed in place, so page and its Body must be
            // non-null.
            page.Body = page.Body.Replace("@APP_PRIMARY_FONT_FILENAME", MobileAppHelper.CUSTOM_PRIMARY_FONT_FILENAME);
            page.Body = page.Body.Replace("@APP_PRIMARY_FONT", MobileAppHelper.CUSTOM_PRIMARY_FONT);
            // The asset base URL lets relative references in the body, such as font files, load
            // from the app's WebContent assets folder.
            wvBody.LoadDataWithBaseURL("file:///android_asset/WebContent/", page.Body, "text/html", "utf-8", null);
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            Bundle args = Arguments;
            if (args != null)
            {
                page = JsonConvert.DeserializeObject<AppApiPage>(args.GetString("page"));
            }
        }

        public void OpenComment()
        {
            // Using ContentHeight as the y offset brings the end of the page into view. wvBody
            // exists only after OnCreateView has run.
            wvBody.ScrollTo(0, wvBody.ContentHeight);
        }
    }
}
