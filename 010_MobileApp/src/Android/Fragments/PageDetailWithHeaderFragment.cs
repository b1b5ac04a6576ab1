/*
 * Shows a page with a header and an HTML body: the header is a streamed video when the page flags
 * its header URL as video, otherwise a cached image from the header URL or, failing that, the tile
 * URL. The body is loaded into a JavaScript-enabled WebView after font placeholders are replaced.
 * Video events drive the spinner and a replay button, and UpdateOrientation, run once at creation
 * and again on every configuration change, resizes the video container and hides or shows the
 * host's toolbar. Tapping the header image opens a zoom activity, guarded by a flag that a
 * matching activity result clears.
 */
using Android.OS;
using Android.Webkit;
using MobileApps.Common.Models;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using FFImageLoading.Views;
using MobileApp.Android;
using MobileApp.Android.Activities;
using MobileApp.Android.Helpers;
using MobileApp.Android.Services;
using System;
using Android.Media;
using Android.App;
using Android.Content.Res;
using Android.Util;
using Newtonsoft.Json;

namespace MobileApp.Android.Fragments
{
    public class PageDetailWithHeaderFragment : global::Android.Support.V4.App.Fragment, IPageFragment
    {
        /// <summary>
        /// OnCreateView dereferences both this page and its Body, so the page must be supplied with
        /// a non-null body.
        /// </summary>
        AppApiPage childPage = null;
        LayoutInflater inflater = null;
        private int fragmentResourceId;
        /// <summary>
        /// Each instance holds its own spinner, which its video callbacks update.
        /// </summary>
        protected ProgressBar loadingSpinner;
        WebView wvBody;
        public NestedScrollView pageScrollView;
        /// <summary>
        /// The JavaScript bridge is not written to Arguments, so an instance recreated through the
        /// no-argument constructor loads its body with no "CSharp" bridge.
        /// </summary>
        Java.Lang.Object jsInterface;
        RelativeLayout webviewFrame;
        public LinearLayout myLayout;

        /// <summary>
        /// Passed to the zoom activity; it stays null when the header is a video or when both image
        /// URLs are empty.
        /// </summary>
        string headerImageUrl = null;
        /// <summary>
        /// Set when the zoom activity starts and cleared only by a result carrying fromZoom, so
        /// repeated touch events cannot launch the activity more than once.
        /// </summary>
        bool imageViewZoomOpen = false;

        VideoView videoView = null;
        /// <summary>
        /// UpdateOrientation dereferences this container even for pages without a header video, so
        /// every layout passed in must contain videoViewHeader inside a LinearLayout.
        /// </summary>
        RelativeLayout videoViewHeader = null;

        public PageDetailWithHeaderFragment()
        {
            RetainInstance = true;
        }

        /// <summary>
        /// The layout id is supplied by the caller, but it must contain every view id looked up in
        /// OnCreateView. The layout id and page are also kept in the arguments so a recreated
        /// fragment can restore them.
        /// </summary>
        public PageDetailWithHeaderFragment(int fragmentResourceId, AppApiPage childPage, Java.Lang.Object jsInterface)
        {
            RetainInstance = true;
            this.fragmentResourceId = fragmentResourceId;
            this.childPage = childPage;
            this.jsInterface = jsInterface;

            Bundle args = new Bundle();
            args.PutInt("fragmentResourceId", fragmentResourceId);
            args.PutString("childPage", JsonConvert.SerializeObject(childPage));
            Arguments = args;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.inflater = inflater;

            // The layout id is restored together with the page; if Arguments has no "childPage",
            // fragmentResourceId keeps its default of 0 and the Inflate call below receives that
            // value.
            if (childPage == null && Arguments != null && Arguments.ContainsKey("childPage"))
            {
                fragmentResourceId = Arguments.GetInt("fragmentResourceId");
                childPage = JsonConvert.DeserializeObject<AppApiPage>(Arguments.GetString("childPage"));
            }

            View sv = base.OnCreateView(inflater, container, savedInstanceState);

            View view = inflater.Inflate(fragmentResourceId, null);

            pageScrollView = view.FindViewById<NestedScrollView>(Resource.Id.pageScrollView);

            ImageViewAsync headerImgView = view.FindViewById<ImageViewAsync>(Resource.Id.header_image);
            var playButton = view.FindViewById<ImageButton>(Resource.Id.videoPlayButton);
            videoView = view.FindViewById<VideoView>(Resource.Id.header_video);
            videoViewHeader = view.FindViewById<RelativeLayout>(Resource.Id.videoViewHeader);
            webviewFrame = view.FindViewById<RelativeLayout>(Resource.Id.webviewFrame);
            myLayout = (LinearLayout)view.FindViewById(Resource.Id.myLayout);
            // A Handler created here posts to the current thread's looper, so after 500 ms
            // myLayout stops being focusable in touch mode on the UI thread.
            new Handler().PostDelayed(delegate
            {
                myLayout.FocusableInTouchMode = false;
            }, 500);

            if (!string.IsNullOrEmpty(childPage.HeaderImageUrl))
            {
                if (childPage.IsHeaderVideo)
                {
                    videoViewHeader.Visibility = ViewStates.Visible;
                    loadingSpinner = view.FindViewById<ProgressBar>(Resource.Id.loadingSpinner);
                    loadingSpinner.Visibility = ViewStates.Visible;

                    VideoView headerVideoView = view.FindViewById<VideoView>(Resource.Id.header_video);
                    headerVideoView.Visibility = ViewStates.Visible;

                    global::Android.Net.Uri uri = global::Android.Net.Uri.Parse(childPage.HeaderImageUrl);
                    headerVideoView.SetVideoURI(uri);
                    headerVideoView.Start();
                    headerVideoView.Error += (sender, args) =>
                    {
                        MobileApps.Common.Log.Error(args.What.ToString());
                    };
                    headerVideoView.Prepared += (sender, args) =>
                    {
                        // The decision uses the view's size once playback is prepared; width equal
                        // to height counts as landscape, so a square video takes the full-width
                        // branch.
                        bool isLandscape = (headerVideoView.Width >= headerVideoView.Height);
                        if (isLandscape)
                        {
                            RelativeLayout.LayoutParams parameter = new RelativeLayout.LayoutParams(
                                ViewGroup.LayoutParams.MatchParent,
                                ViewGroup.LayoutParams.WrapContent);
                            headerVideoView.LayoutParameters = parameter;
                        }
                        else
                        {
                            // Portrait video gets a 400 dp container with the video centred;
                            // UpdateOrientation runs before Prepared at creation, so this 400 dp
                            // replaces its 200 dp until the next rotation.
                            videoViewHeader.LayoutParameters.Height = (int)global::Android.Util.TypedValue.ApplyDimension(global::Android.Util.ComplexUnitType.Dip, 400, Resources.DisplayMetrics);
                            RelativeLayout.LayoutParams parameter = new RelativeLayout.LayoutParams(
                                ViewGroup.LayoutParams.WrapContent,
                                ViewGroup.LayoutParams.MatchParent);
                            parameter.AddRule(LayoutRules.CenterInParent);
                            headerVideoView.LayoutParameters = parameter;
                        }
                    };

                    // Any info event hides the play button; the spinner is hidden once rendering
                    // starts and toggled around buffering.
                    headerVideoView.Info += (sender, args) =>
                    {
                        MobileApps.Common.Log.Debug($"headerVideo.Info {args.What}", null);
                        playButton.Visibility = ViewStates.Gone;
                        if (args.What == MediaInfo.VideoRenderingStart)
                        {
                            loadingSpinner.Visibility = ViewStates.Gone;
                        }
                        else if (args.What == MediaInfo.BufferingStart)
                            loadingSpinner.Visibility = ViewStates.Visible;
                        else if (args.What == MediaInfo.BufferingEnd)
                            loadingSpinner.Visibility = ViewStates.Gone;
                    };
                    headerVideoView.Completion += (sender, args) =>
                    {
                        // The button starts fully transparent and then fades to opaque over 800
                        // ms, so it appears gradually after playback ends.
                        playButton.Alpha = 0f;
                        playButton.Visibility = ViewStates.Visible;
                        playButton.Animate().Alpha(1f).SetDuration(800);
                    };
                    playButton.Click += (sender, args) =>
                    {
                        playButton.Visibility = ViewStates.Gone;
                        headerVideoView.Start();
                    };

                    // OnConfigurationChanged only fires on later changes, so the current
                    // orientation is applied once here through a Configuration carrying just the
                    // orientation.
                    UpdateOrientation(new Configuration() { Orientation = Context.Resources.Configuration.Orientation });
                }
                else
                {
                    headerImgView.Visibility = ViewStates.Visible;
                    headerImageUrl = childPage.HeaderImageUrl;
                    CacheHelper.LoadImageFromUrlOrCachedAsync(Activity, headerImgView, childPage.HeaderImageUrl);
                }
            } else if (!string.IsNullOrEmpty(childPage.TileImageUrl))
            {
                headerImgView.Visibility = ViewStates.Visible;
                headerImageUrl = childPage.TileImageUrl;
                CacheHelper.LoadImageFromUrlOrCachedAsync(Activity, headerImgView, headerImageUrl);
            }

            // The touch handler is attached even when the image view stays hidden.
            headerImgView.Touch += ImageViewOnTouch;

            wvBody = view.FindViewById<WebView>(Resource.Id.wvBody);
            wvBody.VerticalScrollBarEnabled = true;
            wvBody.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
            wvBody.Settings.JavaScriptEnabled = true;
            // "CSharp" is the name under which the bridge object is exposed to the page's
            // JavaScript.
            if (jsInterface != null)
                wvBody.AddJavascriptInterface(jsInterface, "CSharp");

            // The longer placeholder must be replaced first, because "@APP_PRIMARY_FONT" is a
            // prefix of it; in the other order "@APP_PRIMARY_FONT_FILENAME" would become the font
            // name followed by "_FILENAME". Body is also changed in place, so a later OnCreateView
            // finds no placeholders left.
            childPage.Body = childPage.Body.Replace("@APP_PRIMARY_FONT_FILENAME", MobileAppHelper.CUSTOM_PRIMARY_FONT_FILENAME);
            childPage.Body = childPage.Body.Replace("@APP_PRIMARY_FONT", MobileAppHelper.CUSTOM_PRIMARY_FONT);

            // The asset base URL lets relative references in the body resolve against the app's
            // bundled WebContent folder.
            wvBody.LoadDataWithBaseURL("file:///android_asset/WebContent/", childPage.Body, "text/html", "utf-8", null);

            return view;
        }

        public void OpenComment()
        {
            pageScrollView.FullScroll(FocusSearchDirection.Down);
        }

        private void ImageViewOnTouch(object sender, View.TouchEventArgs touchArgs)
        {
            // Launching on finger lift, either the first pointer or a second pointer, rather than
            // on Down means a single tap triggers once.
            if (!imageViewZoomOpen && (touchArgs.Event.Action == MotionEventActions.Up ||
            touchArgs.Event.Action == MotionEventActions.Pointer2Up))
            {
                imageViewZoomOpen = true;
                global::Android.Content.Intent intent = new global::Android.Content.Intent(Activity, typeof(ZoomImageActivity));
                intent.PutExtra("imageUrl", headerImageUrl);
                // Request code 0 is used, and OnActivityResult does not check it, so any result
                // reaching this fragment can clear the flag.
                StartActivityForResult(intent, 0);
            }
        }

        public override void OnActivityResult(int requestCode, int resultCode, global::Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only an OK result whose data has fromZoom set to true resets the flag; any other
            // result leaves further taps ignored.
            if (resultCode == (int)Result.Ok)
            {
                if (data != null)
                {
                    if (data.GetBooleanExtra("fromZoom", false) == true)
                        imageViewZoomOpen = false;
                }
            }
        }

        public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            UpdateOrientation(newConfig);
        }

        /// <summary>
        /// Landscape hides the toolbar and sizes the container to the display plus 30 pixels each
        /// way; portrait shows the toolbar with full width and 200 dp height. Any other orientation
        /// value leaves the layout unchanged, and the host must be a BaseNavigationActivity.
        /// </summary>
        private void UpdateOrientation(global::Android.Content.Res.Configuration newConfig)
        {
            BaseNavigationActivity activity = (BaseNavigationActivity)Activity;
            if (newConfig.Orientation == global::Android.Content.Res.Orientation.Landscape)
            {
                activity.SetToolbarVisibility(ViewStates.Gone);
                DisplayMetrics displaymetrics = new DisplayMetrics();
                Activity.WindowManager.DefaultDisplay.GetMetrics(displaymetrics);
                int height = displaymetrics.HeightPixels;
                int width = displaymetrics.WidthPixels;
                LinearLayout.LayoutParams parameter = (LinearLayout.LayoutParams)videoViewHeader.LayoutParameters;
                parameter.Width = width + 30;
                parameter.Height = height + 30;
                videoViewHeader.LayoutParameters = parameter;
            }
            else if (newConfig.Orientation == global::Android.Content.Res.Orientation.Portrait)
            {
                activity.SetToolbarVisibility(ViewStates.Visible);
                LinearLayout.LayoutParams parameter = (LinearLayout.LayoutParams)videoViewHeader.LayoutParameters;
                parameter.Width = -1;
                parameter.Height = (int)global::Android.Util.TypedValue.ApplyDimension(global::Android.Util.ComplexUnitType.Dip, 200, Resources.DisplayMetrics);
                videoViewHeader.LayoutParameters = parameter;
            }
        }
    }
}
