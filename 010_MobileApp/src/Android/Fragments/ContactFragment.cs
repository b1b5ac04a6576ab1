/*
 * Builds a contact screen for one page: the page model comes from the constructor or, for a
 * recreated fragment, from JSON in Arguments, and OnCreateView fills a fixed layout from its
 * ContactMetaData. Each contact row (address, phone, website, email and four social links) is
 * styled and given a click handler only when its value is non-empty; otherwise its views are set
 * to Gone so no blank rows remain. Each click handler reads childPage when tapped and launches an
 * external activity through an Intent. OnConfigurationChanged resizes a header video view for the
 * new orientation and toggles the host activity's toolbar, and OpenComment scrolls the page to its
 * end.
 */
using Android.OS;
using Android.Webkit;
using MobileApps.Common.Models;
using Android.Support.V4.Widget;
using Android.Views;
using System.Linq;
using Android.Widget;
using FFImageLoading.Views;
using MobileApp.Android;
using Android.Graphics;
using MobileApp.Android.Adapters;
using MobileApps.Common;
using Android.Text;
using MobileApp.Android.Activities;
using MobileApp.Android.Helpers;
using MobileApp.Android.Services;
using Android.Net;
using Android.Content;
using Android.Util;
using Newtonsoft.Json;

namespace MobileApp.Android.Fragments
{
    public class ContactFragment : global::Android.Support.V4.App.Fragment, IPageFragment
    {
        /// <summary>
        /// Supplied by the parameterised constructor or restored from Arguments on the first
        /// OnCreateView; OnCreateView dereferences it and its ContactMetaData without a null check,
        /// so one of these must provide it.
        /// </summary>
        AppApiPage childPage = null;
        LayoutInflater inflater = null;
        /// <summary>
        /// Assigned in OnCreateView and read by OpenComment, so OpenComment must only be called
        /// after the view has been created.
        /// </summary>
        NestedScrollView pageScrollView;

        /// <summary>
        /// Android recreates fragments through a public no-argument constructor; this one leaves
        /// childPage null, which makes OnCreateView fall back to the JSON stored in Arguments.
        /// </summary>
        public ContactFragment()
        {
            RetainInstance = true;
        }

        /// <summary>
        /// RetainInstance keeps this object across configuration changes, so childPage survives
        /// rotation. It is also kept in the arguments so a recreated fragment can restore it.
        /// </summary>
        public ContactFragment(AppApiPage childPage)
        {
            RetainInstance = true;
            this.childPage = childPage;

            Bundle args = new Bundle();
            // The page is stored as a JSON string under the key "childPage"; OnCreateView reads
            // the same key back, so both places must keep the key in step.
            args.PutString("childPage", JsonConvert.SerializeObject(childPage));
            Arguments = args;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.inflater = inflater;

            // Restoring only when the field is null means a retained instance keeps its existing
            // object, and only an instance built by the no-argument constructor deserialises a
            // fresh copy.
            if (childPage == null && Arguments != null && Arguments.ContainsKey("childPage"))
                childPage = JsonConvert.DeserializeObject<AppApiPage>(Arguments.GetString("childPage"));

            View sv = base.OnCreateView(inflater, container, savedInstanceState);

            // Inflating with a null parent means the layout root's XML layout parameters are not
            // resolved against the container; the fragment manager attaches the returned view
            // itself.
            View view = inflater.Inflate(Resource.Layout.fragment_page_contact, null);

            pageScrollView = view.FindViewById<NestedScrollView>(Resource.Id.pageScrollView);

            // The header image is only touched when a tile URL exists; with no URL the image view
            // keeps whatever visibility the layout gives it.
            if (!string.IsNullOrEmpty(childPage.TileImageUrl))
            {
                ImageViewAsync headerImgView = view.FindViewById<ImageViewAsync>(Resource.Id.header_image);
                headerImgView.Visibility = ViewStates.Visible;
                CacheHelper.LoadImageFromUrlOrCachedAsync(Activity, headerImgView, childPage.TileImageUrl);
            }

            TextView pageTitle = view.FindViewById<TextView>(Resource.Id.pageTitle);
            if (!string.IsNullOrEmpty(childPage.Title))
            {
                pageTitle.Text = childPage.Title?.ToUpper();
                pageTitle.SetTypeFace(Context, SharedMobileHelper.FontType.SECONDARY, TypefaceStyle.Normal);
                // Color.ParseColor throws if the shared colour constant is not a valid colour
                // string, which would abort the whole view creation; every row below relies on the
                // same constant.
                pageTitle.SetTextColor(Color.ParseColor(SharedMobileHelper.CUSTOM_BACKGROUND_COLOR));
            } 
            else
                pageTitle.Visibility = ViewStates.Gone;

            TextView textViewAddressHeader = view.FindViewById<TextView>(Resource.Id.textViewAddressHeader);
            TextView textViewAddressContent = view.FindViewById<TextView>(Resource.Id.textViewAddressContent);
            // Every contact row follows one pattern: the header gets the primary font, the content
            // gets the accent colour, its text and a click handler, and an empty value hides both
            // views.
            if (!string.IsNullOrEmpty(childPage.ContactMetaData.VendorAddress))
            {
                textViewAddressHeader.SetTypeFace(Context, SharedMobileHelper.FontType.PRIMARY, TypefaceStyle.Normal);
                textViewAddressContent.SetTextColor(Color.ParseColor(SharedMobileHelper.CUSTOM_BACKGROUND_COLOR));
                textViewAddressContent.Text = childPage.ContactMetaData.VendorAddress;

                textViewAddressContent.Click += (sender, args) =>
                {
                    // The address is appended unencoded, so "1 Main St" produces the URI text
                    // "google.navigation:q=1 Main St", which Uri.Parse accepts as is.
                    var geoUri = Uri.Parse("google.navigation:q=" + childPage.ContactMetaData.VendorAddress);
                    var intent = new Intent(Intent.ActionView, geoUri);
                    // SetPackage limits the intent to that single maps package; if it is not
                    // installed, StartActivity throws ActivityNotFoundException instead of
                    // offering another app.
                    intent.SetPackage("com.google.android.apps.maps");
                    StartActivity(intent);
                };
            }
            else
            {
                textViewAddressHeader.Visibility = ViewStates.Gone;
                textViewAddressContent.Visibility = ViewStates.Gone;
            }

            TextView textViewPhoneHeader = view.FindViewById<TextView>(Resource.Id.textViewPhoneHeader);
            TextView textViewPhoneContent = view.FindViewById<TextView>(Resource.Id.textViewPhoneContent);
            if (!string.IsNullOrEmpty(childPage.ContactMetaData.VendorPhone))
            {
                textViewPhoneHeader.SetTypeFace(Context, SharedMobileHelper.FontType.PRIMARY, TypefaceStyle.Normal);
                textViewPhoneContent.SetTextColor(Color.ParseColor(SharedMobileHelper.CUSTOM_BACKGROUND_COLOR));
                textViewPhoneContent.Text = childPage.ContactMetaData.VendorPhone;

                textViewPhoneContent.Click += (sender, args) =>
                {
                    // ActionDial with a tel: URI opens the dialer with the number filled in and
                    // does not place the call, so no call permission is needed.
                    var uri = Uri.Parse($"tel:{childPage.ContactMetaData.VendorPhone}");
                    var intent = new Intent(Intent.ActionDial, uri);
                    StartActivity(intent);
                };
            }
            else
            {
                textViewPhoneHeader.Visibility = ViewStates.Gone;
                textViewPhoneContent.Visibility = ViewStates.Gone;
            }

            TextView textViewWebHeader = view.FindViewById<TextView>(Resource.Id.textViewWebsiteHeader);
            TextView textViewWebContent = view.FindViewById<TextView>(Resource.Id.textViewWebsiteContent);
            if (!string.IsNullOrEmpty(childPage.ContactMetaData.VendorWebsite))
            {
                textViewWebHeader.SetTypeFace(Context, SharedMobileHelper.FontType.PRIMARY, TypefaceStyle.Normal);
                textViewWebContent.Text = childPage.ContactMetaData.VendorWebsite;
                textViewWebContent.SetTextColor(Color.ParseColor(SharedMobileHelper.CUSTOM_BACKGROUND_COLOR));

                textViewWebContent.Click += (sender, args) =>
                {
                    // The row shows the raw website text, but the launched URI is whatever
                    // ParseUrl returns, so the displayed and opened addresses can differ.
                    var url = SharedMobileHelper.ParseUrl(childPage.ContactMetaData.VendorWebsite);
                    var uri = Uri.Parse(url);
                    var intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);
                };
            }
            else
            {
                textViewWebHeader.Visibility = ViewStates.Gone;
                textViewWebContent.Visibility = ViewStates.Gone;
            }

            TextView textViewEmailHeader = view.FindViewById<TextView>(Resource.Id.textViewEmailHeader);
            TextView textViewEmailContent = view.FindViewById<TextView>(Resource.Id.textViewEmailContent);
            // Whether the email row appears depends only on VendorEmailAddress, while the click
            // handler sends to VendorEmailTrackingAddress instead.
            if (!string.IsNullOrEmpty(childPage.ContactMetaData.VendorEmailAddress))
            {
                textViewEmailHeader.SetTypeFace(Context, SharedMobileHelper.FontType.PRIMARY, TypefaceStyle.Normal);
                textViewEmailContent.Text = childPage.ContactMetaData.VendorEmailAddress;
                textViewEmailContent.SetTextColor(Color.ParseColor(SharedMobileHelper.CUSTOM_BACKGROUND_COLOR));

                textViewEmailContent.Click += (sender, args) =>
                {
                    Intent intent = new Intent(Intent.ActionSend);
                    // The recipient uses display-name form, for example "Title <address>", so mail
                    // apps show the application title beside the tracking address.
                    intent.PutExtra(Intent.ExtraEmail, new string[] { $"{SharedMobileHelper.APPLICATION_TITLE} <{childPage.ContactMetaData.VendorEmailTrackingAddress}>" });
                    intent.PutExtra(Intent.ExtraSubject, $"Enquiry sent from {SharedMobileHelper.APPLICATION_TITLE} app");
                    // The message/rfc822 MIME type narrows the activity chooser to apps that
                    // handle email messages.
                    intent.SetType("message/rfc822");
                    StartActivity(intent);
                };
            }
            else
            {
                textViewEmailHeader.Visibility = ViewStates.Gone;
                textViewEmailContent.Visibility = ViewStates.Gone;
            }

            TextView textViewSocialFacebook = view.FindViewById<TextView>(Resource.Id.textViewSocialFacebook);
            // Social links have a single view each, with no header row, and are underlined so they
            // read as links.
            if (!string.IsNullOrEmpty(childPage.ContactMetaData.VendorSocialFacebookUrl))
            {
                textViewSocialFacebook.SetTypeFace(Context, SharedMobileHelper.FontType.PRIMARY, TypefaceStyle.Normal);
                // OR-ing in UnderlineText keeps every paint flag already set on the view and adds
                // only the underline.
                textViewSocialFacebook.PaintFlags = textViewSocialFacebook.PaintFlags | PaintFlags.UnderlineText;
                textViewSocialFacebook.SetTextColor(Color.ParseColor(SharedMobileHelper.CUSTOM_BACKGROUND_COLOR));

                textViewSocialFacebook.Click += (sender, args) =>
                {
                    var url = SharedMobileHelper.ParseUrl(childPage.ContactMetaData.VendorSocialFacebookUrl);
                    var uri = Uri.Parse(url);
                    var intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);
                };
            }
            else
                textViewSocialFacebook.Visibility = ViewStates.Gone;

            // Same pattern as the link row above: hidden when the URL is empty, otherwise
            // underlined and opened through ParseUrl with ActionView.
            TextView textViewSocialInstagram = view.FindViewById<TextView>(Resource.Id.textViewSocialInstagram);

            if (!string.IsNullOrEmpty(childPage.ContactMetaData.VendorSocialInstagramUrl))
            {
                textViewSocialInstagram.SetTypeFace(Context, SharedMobileHelper.FontType.PRIMARY, TypefaceStyle.Normal);
                textViewSocialInstagram.PaintFlags = textViewSocialInstagram.PaintFlags | PaintFlags.UnderlineText;
                textViewSocialInstagram.SetTextColor(Color.ParseColor(SharedMobileHelper.CUSTOM_BACKGROUND_COLOR));

                textViewSocialInstagram.Click += (sender, args) =>
                {
                    var url = SharedMobileHelper.ParseUrl(childPage.ContactMetaData.VendorSocialInstagramUrl);
                    var uri = Uri.Parse(url);
                    var intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);
                };
            }
            else
                textViewSocialInstagram.Visibility = ViewStates.Gone;

            TextView textViewSocialTwitter = view.FindViewById<TextView>(Resource.Id.textViewSocialTwitter);

            if (!string.IsNullOrEmpty(childPage.ContactMetaData.VendorSocialTwitterUrl))
            {
                textViewSocialTwitter.SetTypeFace(Context, SharedMobileHelper.FontType.PRIMARY, TypefaceStyle.Normal);
                textViewSocialTwitter.PaintFlags = textViewSocialTwitter.PaintFlags | PaintFlags.UnderlineText;
                textViewSocialTwitter.SetTextColor(Color.ParseColor(SharedMobileHelper.CUSTOM_BACKGROUND_COLOR));

                textViewSocialTwitter.Click += (sender, args) =>
                {
                    var url = SharedMobileHelper.ParseUrl(childPage.ContactMetaData.VendorSocialTwitterUrl);
                    var uri = Uri.Parse(url);
                    var intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);
                };
            }
            else
                textViewSocialTwitter.Visibility = ViewStates.Gone;

            TextView textViewSocialSnapchat = view.FindViewById<TextView>(Resource.Id.textViewSocialSnapchat);

            if (!string.IsNullOrEmpty(childPage.ContactMetaData.VendorSocialSnapchatUrl))
            {
                textViewSocialSnapchat.SetTypeFace(Context, SharedMobileHelper.FontType.PRIMARY, TypefaceStyle.Normal);
                textViewSocialSnapchat.PaintFlags = textViewSocialSnapchat.PaintFlags | PaintFlags.UnderlineText;
                textViewSocialSnapchat.SetTextColor(Color.ParseColor(SharedMobileHelper.CUSTOM_BACKGROUND_COLOR));

                textViewSocialSnapchat.Click += (sender, args) =>
                {
                    var url = SharedMobileHelper.ParseUrl(childPage.ContactMetaData.VendorSocialSnapchatUrl);
                    var uri = Uri.Parse(url);
                    var intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);
                };
            }
            else
                textViewSocialSnapchat.Visibility = ViewStates.Gone;

            return view;
        }

        /// <summary>
        /// Android only calls this when the host activity declares that it handles configuration
        /// changes itself; it requires the inflated view to contain header_video inside a
        /// LinearLayout, since its layout parameters are cast to LinearLayout.LayoutParams.
        /// </summary>
        public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            // The host activity must be a BaseNavigationActivity, or this cast throws before any
            // resizing happens.
            BaseNavigationActivity activity = (BaseNavigationActivity)Activity;

            VideoView headerVideoView = View.FindViewById<VideoView>(Resource.Id.header_video);

            if (newConfig.Orientation == global::Android.Content.Res.Orientation.Landscape)
            {
                activity.SetToolbarVisibility(ViewStates.Gone);
                DisplayMetrics displaymetrics = new DisplayMetrics();
                Activity.WindowManager.DefaultDisplay.GetMetrics(displaymetrics);
                int height = displaymetrics.HeightPixels;
                int width = displaymetrics.WidthPixels;
                LinearLayout.LayoutParams parameter = (LinearLayout.LayoutParams)headerVideoView.LayoutParameters;
                // The video is made 30 pixels larger than the display in each dimension; on a 1920
                // by 1080 landscape display it becomes 1950 by 1110.
                parameter.Width = width + 30;
                parameter.Height = height + 30;
                headerVideoView.LayoutParameters = parameter;
            }
            else if (newConfig.Orientation == global::Android.Content.Res.Orientation.Portrait)
            {
                activity.SetToolbarVisibility(ViewStates.Visible);
                LinearLayout.LayoutParams parameter = (LinearLayout.LayoutParams)headerVideoView.LayoutParameters;
                // -1 is the numeric value of MatchParent, so the video fills its parent's width.
                parameter.Width = -1;
                // 300 dp is converted to pixels with the current density; at a density of 3.0 this
                // gives 900 pixels.
                parameter.Height = (int)global::Android.Util.TypedValue.ApplyDimension(global::Android.Util.ComplexUnitType.Dip, 300, Resources.DisplayMetrics);
                headerVideoView.LayoutParameters = parameter;
            }
        }

        public void OpenComment()
        {
            // FullScroll with Down moves the scroll view to the bottom of its content.
            pageScrollView.FullScroll(FocusSearchDirection.Down);
        }
    }
}
