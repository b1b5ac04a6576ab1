/*
 * Shows one offer's detail page and lets a logged-in member start a redemption scan for it.
 * OnCreateView inflates the layout and fills the header media, title and HTML description from the
 * offer. It then wires the login, logout and scan buttons. Login state decides which frames are
 * shown: setLoggedInData refreshes the remaining count from the server and reveals the logged-in,
 * quantity and scan frames, while setLoggedOutData hides them and ends the session. The qtyText
 * field is set during view creation, and every later count update writes through it.
 */
using System;

using Android.OS;
using Android.Content;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using MobileApps.Common.Models.Request;
using MobileApp.Android.Helpers;
using MobileApp.Android.Services;
using Android.Webkit;
using Newtonsoft.Json;

namespace MobileApp.Android.Fragments
{
    public class RedeemOfferFragment : Fragment
    {
        LayoutInflater inflater;
        /// <summary>
        /// Assigned in OnCreateView and written by setQtyRedemptionsRemaining, so that method can
        /// only run once the view exists, including from the login callback and OnActivityResult.
        /// </summary>
        TextView qtyText;
        /// <summary>
        /// Comes from the constructor, or from the JSON stored under the "offer" argument key when
        /// the field is still null at view creation.
        /// </summary>
        MobileApps.Common.Models.AppApiOffer offer;

        /// <summary>
        /// With this constructor the offer stays null until OnCreateView reads it from Arguments,
        /// if that key is present.
        /// </summary>
        public RedeemOfferFragment()
        {
            RetainInstance = true;
        }

        /// <summary>
        /// Takes the offer directly; with RetainInstance this works across rotation, and the offer
        /// is also kept in the arguments so a recreated fragment can restore it.
        /// </summary>
        public RedeemOfferFragment(MobileApps.Common.Models.AppApiOffer offer)
        {
            this.offer = offer;
            // The fragment instance is kept across configuration changes, so the offer passed here
            // survives rotation.
            RetainInstance = true;

            // OnCreateView reads this JSON copy back when the field is null.
            Bundle args = new Bundle();
            args.PutString("offer", JsonConvert.SerializeObject(offer));
            Arguments = args;
        }

        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.inflater = inflater;

            // Restores only when the field is empty, so an offer passed to the constructor and
            // kept by RetainInstance wins over the serialized copy.
            if (offer == null && Arguments != null && Arguments.ContainsKey("offer"))
                offer = JsonConvert.DeserializeObject<MobileApps.Common.Models.AppApiOffer>(Arguments.GetString("offer"));

            global::Android.Views.View result = base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated with a null parent, so the layout's root layout params are not taken from
            // container.
            View mView = inflater.Inflate(Resource.Layout.RedeemOfferPage, null);

            var headerImage = mView.FindViewById<FFImageLoading.Views.ImageViewAsync>(Resource.Id.Header_Image);
            var headerVideo = mView.FindViewById<VideoView>(Resource.Id.Header_Video);
            // HeaderImageUrl takes precedence: it is played as a video when IsHeaderVideo is set
            // and loaded as an image otherwise. TileImageUrl is used as the image only when
            // HeaderImageUrl is null or empty. With neither, both views keep their layout
            // visibility.
            if (!string.IsNullOrEmpty(offer.HeaderImageUrl))
            {
                if (offer.IsHeaderVideo)
                {
                    headerVideo.Visibility = ViewStates.Visible;
                    var videoUri = global::Android.Net.Uri.Parse(offer.HeaderImageUrl);
                    headerVideo.SetVideoURI(videoUri);
                    headerVideo.Start();
                    headerVideo.Error += (sender, args) => 
                    {
                    };
                }
                else
                {
                    headerImage.Visibility = ViewStates.Visible;
                    CacheHelper.LoadImageFromUrlOrCachedAsync(this.Activity, headerImage, offer.HeaderImageUrl);
                }
            }
            else if (!string.IsNullOrEmpty(offer.TileImageUrl))
            {
                headerImage.Visibility = ViewStates.Visible;
                CacheHelper.LoadImageFromUrlOrCachedAsync(this.Activity, headerImage, offer.TileImageUrl);
            }

            var titleText = mView.FindViewById<TextView>(Resource.Id.Title);
            // The CSS below styles h1 as a centred uppercase heading in the secondary colour, so a
            // description with its own h1 replaces this native title.
            if (string.IsNullOrEmpty(offer.Description) || !offer.Description.Contains("<h1>"))
            {
                // use if webview text does not contain <h1>
                titleText.Text = offer.Title?.ToUpper();
                titleText.SetTypeFace(this.Context, MobileApps.Common.SharedMobileHelper.FontType.PrimaryBold);
                titleText.SetTextColor(global::Android.Graphics.Color.ParseColor(MobileApps.Common.SharedMobileHelper.CUSTOM_BACKGROUND_COLOR));
            }
            else
            {
                // ignore if webview text contains <h1>
                titleText.Visibility = ViewStates.Gone;
            }

            var webview = mView.FindViewById<global::Android.Webkit.WebView>(Resource.Id.RedeemOffer_TextWebView);
            // The transparent background lets the layout show behind the text, and NoCache stops
            // the content from being served from the web view cache.
            webview.Settings.SetRenderPriority(WebSettings.RenderPriority.High);
            webview.Settings.CacheMode = CacheModes.NoCache;
            webview.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
            string offerHtml = offer.Description;
            // An empty description gets a centred italic placeholder, so the page never renders
            // blank.
            if (string.IsNullOrEmpty(offerHtml))
                offerHtml = @"<div style=""text-align:center;font-style:italic;"">No content.</div>";
            // Wraps the description in a full page whose CSS uses the shared app colours. Links
            // and bullets use CUSTOM_BACKGROUND_COLOR and h1 uses the secondary colour. Default
            // list markers are replaced by a 10px round dot drawn by li:before. a.button becomes a
            // filled button whose border flips from outset to inset while pressed.
            offerHtml = @"<html><style type=""text/css"">html,body{color:#888888;margin-top:0;margin-bottom:0;}" +
                @"a:link,a:visited{color:" + MobileApps.Common.SharedMobileHelper.CUSTOM_BACKGROUND_COLOR + ";}" +
                @"ul{list-style:none;padding:0;margin:0;}" +
                @"li{padding-left:42px;text-indent:-20px;margin-bottom:8px;}" +
                @"li:before{content: """";margin-right:10px;display:inline-block;width:10px;height:10px;background-color:" + MobileApps.Common.SharedMobileHelper.CUSTOM_BACKGROUND_COLOR + @";border-radius:50%;}" +
                @"h1{text-transform:uppercase;font-size:18px;font-weight:normal;text-align:center;color:" + MobileApps.Common.SharedMobileHelper.CUSTOM_BACKGROUND_COLOR_SECONDARY + @";}" +
                @"a.button{background-color:" + MobileApps.Common.SharedMobileHelper.CUSTOM_BACKGROUND_COLOR + @";color:#ffffff;text-decoration:none;border:outset 3px;font-weight:bold;padding:8px 16px;}" + 
                @"a.button:active{border: inset 3px;}" +
                @"</style><body>" + offerHtml + "</body></html>";
            // With a null base URL, relative links in the description have no page origin to
            // resolve against; the markup is passed as UTF-8 HTML.
            webview.LoadDataWithBaseURL(null, offerHtml, "text/html", "utf-8", null);

            var redemptionsRemainingHeaderText = mView.FindViewById<TextView>(Resource.Id.QuantityLeft_HeaderText);
            redemptionsRemainingHeaderText.SetTextColor(global::Android.Graphics.Color.ParseColor(MobileApps.Common.SharedMobileHelper.CUSTOM_BACKGROUND_COLOR));
            qtyText = mView.FindViewById<TextView>(Resource.Id.QuantityLeft_QtyText);
            // First shows the count carried by the offer; setLoggedInData may replace it with the
            // server's value.
            setQtyRedemptionsRemaining(offer.RedemptionsRemaining);

            var bizNameText = mView.FindViewById<TextView>(Resource.Id.Reward_Locations);
            bizNameText.Text = offer.Title;
            
            var loggedOutFrame = mView.FindViewById<LinearLayout>(Resource.Id.RedeemOffer_LoggedOutFrame);
            // BeforeDescendants lets the frame itself take focus ahead of its children.
            loggedOutFrame.DescendantFocusability = DescendantFocusability.BeforeDescendants;
            
            var loginBtn = mView.FindViewById<Button>(Resource.Id.Redeem_Login_Btn);
            // Only a non-null, successful login response switches this same view to the logged-in
            // state; otherwise nothing changes.
            loginBtn.Click += (sender, args) =>
            {
                //signup/login
                MobileAppHelper.ShowLoginDialog(this.Activity, loginResponse =>
                {
                    if (loginResponse != null && loginResponse.Success)
                        setLoggedInData(mView);
                });
            };

            var logoutBtn = mView.FindViewById<Button>(Resource.Id.btnLogout);
            // Switches frames, ends the session and shows an alert, with no confirmation step.
            logoutBtn.Click += (sender, args) =>
            {
                setLoggedOutData(mView);
            };

            var scanBtn = mView.FindViewById<ImageButton>(Resource.Id.ScanBtn);
            scanBtn.Click += (sender, args) =>
            {
                // The scan activity gets the offer's UniqueID as a string under "offerUniqueID".
                // OnActivityResult does not check the request code 0, so any result returned to
                // this fragment goes through that handler.
                Intent newActivity = new Intent(this.Activity, typeof(MobileApp.Android.Activities.OfferQRScanActivity));
                newActivity.PutExtra("offerUniqueID", offer.UniqueID.ToString());
                StartActivityForResult(newActivity, 0);
            };

            // The frames start as laid out. When already logged in they are switched before the
            // view is returned, though the count refresh inside setLoggedInData completes later.
            if (MobileApps.Common.SharedMobileHelper.APP_SETTINGS.IsLoggedIn)
            {
                setLoggedInData(mView);
            }


            return mView;
        }

        /// <summary>
        /// Uses the app colour while redemptions remain and grey otherwise. The count is pluralised
        /// unless it is exactly 1: 1 gives "1 redemption remaining", 0 gives "0 redemptions
        /// remaining" and 3 gives "3 redemptions remaining".
        /// </summary>
        void setQtyRedemptionsRemaining(int redemptionsRemaining)
        {
            if (redemptionsRemaining > 0)
            {
                qtyText.SetTextColor(global::Android.Graphics.Color.ParseColor(MobileApps.Common.SharedMobileHelper.CUSTOM_BACKGROUND_COLOR));
            }
            else
            {
                qtyText.SetTextColor(global::Android.Graphics.Color.ParseColor("#666666"));
            }
            qtyText.Text = string.Format("{0} redemption{1} remaining", redemptionsRemaining, redemptionsRemaining != 1 ? "s" : "");
        }

        /// <summary>
        /// Hides the logged-in, quantity and scan frames and shows the logged-out one, then ends
        /// the member session and confirms with an alert.
        /// </summary>
        void setLoggedOutData(View view)
        {
            var loggedInFrame = view.FindViewById<View>(Resource.Id.RedeemOffer_LoggedInFrame);
            loggedInFrame.Visibility = ViewStates.Gone;
            var quantityFrame = view.FindViewById<RelativeLayout>(Resource.Id.RedeemOffer_QuantityFrame);
            quantityFrame.Visibility = ViewStates.Gone;
            var anonymousFrame = view.FindViewById<View>(Resource.Id.RedeemOffer_LoggedOutFrame);
            anonymousFrame.Visibility = ViewStates.Visible;
            var scanFrame = view.FindViewById<View>(Resource.Id.RedeemOffer_ScanFrame);
            scanFrame.Visibility = ViewStates.Gone;

            MobileAppHelper.LogoutMember(this.Activity);

            MobileAppHelper.AlertDialog(this.Activity, "Logged out", "You are now logged out.");
        }

        /// <summary>
        /// Being async void, the caller resumes at the first await, so the frames change only after
        /// the server replies. The server count replaces the shown one only on a successful
        /// response; the frames are switched either way.
        /// </summary>
        async void setLoggedInData(View view)
        {
            var response = await ApiHelper.AppApiService.GetOffer(new GetOfferApiRequest(offer.UniqueID));
            if (response != null && response.Success)
            {
                setQtyRedemptionsRemaining(response.RedemptionsRemaining);
            }

            var loggedInFrame = view.FindViewById<View>(Resource.Id.RedeemOffer_LoggedInFrame);
            loggedInFrame.Visibility = ViewStates.Visible;
            var accountLoggedInSubTitle = view.FindViewById<TextView>(Resource.Id.RedeemOffer_LoggedInAsText);
            accountLoggedInSubTitle.SetTextColor(global::Android.Graphics.Color.ParseColor(MobileApps.Common.SharedMobileHelper.CUSTOM_BACKGROUND_COLOR));
            // The whole caption, including the member's first name, is uppercased.
            accountLoggedInSubTitle.Text = ("Logged in as: " + MobileApps.Common.SharedMobileHelper.APP_SETTINGS.MemberFirstName).ToUpper();
            var anonymousFrame = view.FindViewById<View>(Resource.Id.RedeemOffer_LoggedOutFrame);
            anonymousFrame.Visibility = ViewStates.Gone;
            var quantityFrame = view.FindViewById<RelativeLayout>(Resource.Id.RedeemOffer_QuantityFrame);
            quantityFrame.Visibility = ViewStates.Visible;
            var scanFrame = view.FindViewById<View>(Resource.Id.RedeemOffer_ScanFrame);
            scanFrame.Visibility = ViewStates.Visible;
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // data is dereferenced without a check, so this runs only when the scan activity
            // returned an Intent; the count shown is the offer's, which the scan activity set from
            // the server's answer.
            bool responseReceived = data.GetBooleanExtra("responseReceived", false);
            if (responseReceived)
                setQtyRedemptionsRemaining(offer.RedemptionsRemaining);
        }

        public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            // The host must be a BaseNavigationActivity to toggle its toolbar; the cast throws for
            // any other activity type.
            MobileApp.Android.Activities.BaseNavigationActivity mActivity = (MobileApp.Android.Activities.BaseNavigationActivity)this.Activity;
            VideoView videoHolder = View.FindViewById<VideoView>(Resource.Id.Header_Video);
            if (newConfig.Orientation == global::Android.Content.Res.Orientation.Landscape)
            {
                mActivity.SetToolbarVisibility(ViewStates.Gone);
                
                // In landscape the toolbar is hidden and the video is sized to the display's pixel
                // size plus 30 in each dimension. For example, a 1920x1080 display gives
                // 1950x1110.
                var screenRes = new global::Android.Util.DisplayMetrics();
                Activity.WindowManager.DefaultDisplay.GetMetrics(screenRes);

                int newHeight = screenRes.HeightPixels;
                int newWidth = screenRes.WidthPixels;

                // Both branches cast the video's layout params to the LinearLayout kind, so its
                // parent must be a LinearLayout.
                LinearLayout.LayoutParams videoHolderLayoutParams = (LinearLayout.LayoutParams)videoHolder.LayoutParameters;
                videoHolderLayoutParams.Width = newWidth+30;
                videoHolderLayoutParams.Height = newHeight+30;
                videoHolder.LayoutParameters = videoHolderLayoutParams;
            }
            else if (newConfig.Orientation == global::Android.Content.Res.Orientation.Portrait)
            {
                mActivity.SetToolbarVisibility(ViewStates.Visible);

                LinearLayout.LayoutParams videoHolderLayoutParams = (LinearLayout.LayoutParams)videoHolder.LayoutParameters;
                videoHolderLayoutParams.Width = LinearLayout.LayoutParams.MatchParent;
                // Portrait restores full width and a height of 300dp converted to pixels, for
                // example 900px at a density of 3.0. Orientations other than landscape and
                // portrait leave the layout as it is.
                videoHolderLayoutParams.Height = (int)global::Android.Util.TypedValue.ApplyDimension(global::Android.Util.ComplexUnitType.Dip, 300, Resources.DisplayMetrics);
                videoHolder.LayoutParameters = videoHolderLayoutParams;
            }
        }
    }
}
