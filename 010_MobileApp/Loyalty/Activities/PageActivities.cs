/*
 * Android activities that show one app page, a tile grid of a page's child pages, or a web
 * address, plus a QR scan that redeems an offer. The page activities read the page as JSON from
 * the "page" intent extra and set Title before calling base.OnCreate. They then put a fragment
 * into frameLayoutMain. PageDetailActivity keeps the page and the fragment it chose, so that the
 * action bar's like and comment callbacks act on them. OfferQRScanActivity reports back through
 * SetResult whether the server accepted the redemption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using MobileApp.Android.Fragments;
using MobileApp.Android.Helpers;
using MobileApp.Android.Services;
using MobileApps.Common;
using MobileApps.Common.Models;
using MobileApps.Common.Models.Request;
using Newtonsoft.Json;
using static MobileApps.Common.SharedMobileHelper;

namespace MobileApp.Android.Activities
{
    /// <summary>One page (PageService opens it): the fragment of its page type in frameLayoutMain and the page's
    /// like, share and comment bar; a loyalty page opens the loyalty programmes.</summary>
    [Activity(Label = "Detail")]
    public class PageDetailActivity : BaseNavigationActivity
    {
        /// <summary>
        /// A fresh object deserialized from the intent, separate from the matching entry in
        /// API_PAGE_DATA, so LikePage has to update both.
        /// </summary>
        AppApiPage page;
        /// <summary>
        /// Null when the chosen fragment does not implement IPageFragment, and then OpenComment
        /// does nothing.
        /// </summary>
        IPageFragment fragment;

        protected override int LayoutResource => Resource.Layout.activityPageDetail;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            page = JsonConvert.DeserializeObject<AppApiPage>(Intent.GetStringExtra("page"));
            Title = page.Title;
            base.OnCreate(savedInstanceState);
            // A loyalty page is not shown here. The loyalty programme list opens instead, and this
            // activity finishes before the action bar or any fragment is set up.
            if (page.PageTypeCode == GetPageTypeCodeString(PageTypeCode.LOYALTY))
            {
                StartActivity(new Intent(this, typeof(LoyaltyProgramListActivity)));
                Finish();
                return;
            }
            MobileAppHelper.SetupPageActionsBar(this, page, LikePage, OpenComment);
            UpdateLikeButton();
            FetchData();
        }

        /// <summary>Likes the page as the page slider does: signed out, the log-in prompt; signed in, the like and its
        /// count in the page and the app's page data, and the statistic.</summary>
        void LikePage()
        {
            // A second like is ignored, so LikeCount rises only once for this page object.
            if (page.HasLiked)
                return;
            // A signed-out user gets the login screen as a popup with request code 0, and nothing
            // is liked on this tap.
            if (!SharedMobileHelper.APP_SETTINGS.IsLoggedIn)
            {
                Intent loginIntent = new Intent(this, typeof(LoginActivity));
                loginIntent.PutExtra("asPopup", true);
                loginIntent.PutExtra("promptMessage", "You must be logged in to perform this action.");
                loginIntent.PutExtra("fromLike", true);
                StartActivityForResult(loginIntent, 0);
                return;
            }
            page.HasLiked = true;
            page.LikeCount++;
            // SingleOrDefault throws if two stored pages share this UniqueID. When there is no
            // match, only the local copy changes.
            var pageUpdate = SharedMobileHelper.API_PAGE_DATA.SingleOrDefault(x => x.UniqueID == page.UniqueID);
            if (pageUpdate != null)
            {
                pageUpdate.HasLiked = page.HasLiked;
                pageUpdate.LikeCount = page.LikeCount;
            }
            MobileAppHelper.RegisterStatisticAction(SharedMobileHelper.StatisticActionType.PageLike, page.UniqueID);
            UpdateLikeButton();
        }

        /// <summary>The like button as the page slider shows it: the count once it meets the page's threshold, off once liked.</summary>
        void UpdateLikeButton()
        {
            var likeButton = FindViewById<Button>(Resource.Id.page_like_btn);
            // Example: LikeCount 12 with a threshold of 10 shows "Like (12)". A threshold of 20, a
            // null threshold or a count of 0 shows just "Like". N0 adds group separators, so 1234
            // shows as "1,234" in an English culture.
            likeButton.Text = page.LikeCount > 0 && page.LikeCountDisplayThreshold != null && page.LikeCount >= page.LikeCountDisplayThreshold ? "Like (" + page.LikeCount.ToString("N0") + ")" : "Like";
            likeButton.Enabled = !page.HasLiked;
        }

        public void FetchData()
        {
            var code = page.PageTypeCode;
            // The offer is looked up only when the page links one. An OFFER or REDEEM page whose
            // offer is not found falls through to the header detail fragment.
            var offer = page.OfferUniqueID.HasValue ? MobileAppHelper.GetOfferFromStore(page.OfferUniqueID.Value) : null;
            global::Android.Support.V4.App.Fragment frag;
            if (code == GetPageTypeCodeString(PageTypeCode.Contact)) frag = new ContactFragment(page);
            else if (code == GetPageTypeCodeString(PageTypeCode.Map)) frag = new MapFragment(page);
            else if (code == GetPageTypeCodeString(PageTypeCode.OFFER) && offer != null) frag = new PurchaseOfferFragment(page, offer);
            else if (code == GetPageTypeCodeString(PageTypeCode.REDEEM) && offer != null) frag = new RedeemOfferFragment(offer);
            else frag = new PageDetailWithHeaderFragment(Resource.Layout.fragment_page_detail_header, page, null);
            // The as cast gives null for fragments that lack IPageFragment.
            fragment = frag as IPageFragment;
            // Replace discards whatever fragment frameLayoutMain held, so calling FetchData again
            // swaps in a new fragment.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frameLayoutMain, frag).Commit();
        }

        public void OpenComment() => fragment?.OpenComment();
    }

    /// <summary>A container page: its child pages as tiles.</summary>
    [Activity(Label = "Pages")]
    public class PageTileViewActivity : BaseNavigationActivity
    {
        protected override int LayoutResource => Resource.Layout.activityLoyaltyProgramList;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            var page = JsonConvert.DeserializeObject<AppApiPage>(Intent.GetStringExtra("page"));
            Title = page.Title;
            base.OnCreate(savedInstanceState);
            // The child pages become tiles, and HomePageFragment also receives their parent page.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frameLayoutMain, new HomePageFragment(page.ChildPages, page)).Commit();
        }
    }

    /// <summary>A page's address in a web view.</summary>
    [Activity(Label = "Web")]
    public class WebPageActivity : BaseNavigationActivity
    {
        protected override int LayoutResource => Resource.Layout.activityWebChatPage;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = Intent.GetStringExtra("title");
            base.OnCreate(savedInstanceState);
            FindViewById<WebView>(Resource.Id.webView1).LoadUrl(SharedMobileHelper.ParseUrl(Intent.GetStringExtra("url")));
        }
    }

    /// <summary>The offer redemption's scan: the code read redeems the offer at the server, whose count of the
    /// redemptions remaining the offer (the one the offer's page shows) then holds.</summary>
    [Activity(Label = "QR Scan")]
    public class OfferQRScanActivity : BaseActivity
    {
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Guid.Parse throws when the "offerUniqueID" extra is missing or is not a GUID.
            var offer = MobileAppHelper.GetOfferFromStore(Guid.Parse(Intent.GetStringExtra("offerUniqueID")));
            // A null result sends no request, and the activity reports Canceled below.
            var result = await new ZXing.Mobile.MobileBarcodeScanner().Scan();
            // The scanned text is URL-encoded and sent together with the offer's id and the
            // current location.
            var response = result == null ? null : await ApiHelper.AppApiService.RedeemOffer(new RedeemOfferApiRequest(WebUtility.UrlEncode(result.Text), offer.UniqueID, App.Current.CurrentLatLng));
            // On success, the server's remaining count is copied onto the stored offer. On
            // failure, one of two toasts is shown. When nothing was scanned, the response is null
            // and nothing is shown.
            if (response != null && response.Success)
                offer.RedemptionsRemaining = response.RedemptionsRemaining;
            else if (response != null)
                MobileAppHelper.ShowToast(this, response.Errors.Contains(ErrorCode.NoRedemptionsRemaining) ? "No redemptions remaining." : "You have scanned an incorrect or expired QR code.");
            var data = new Intent();
            data.PutExtra("responseReceived", response != null && response.Success);
            // The result is Ok whenever a code was scanned, even if the redemption failed.
            // responseReceived tells the caller whether it succeeded.
            SetResult(result != null ? Result.Ok : Result.Canceled, data);
            Finish();
        }
    }
}
