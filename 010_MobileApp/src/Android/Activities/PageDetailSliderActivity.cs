/*
 * Shows a page and its sibling pages as swipeable tabs, with a like, share and comment bar that
 * follows whichever page is selected. OnCreate reads the page from the intent extras as JSON,
 * builds the adapter and pager, wires the bar buttons and a keyboard-detection listener, then
 * calls FetchData. FetchData finds the container page, fills the adapter with its child pages and
 * selects the starting page. The page-change handler, the bar buttons and likePage all read and
 * update the shared selectedPagePair, and updatePageActionBar needs it to be set. Liking needs a
 * login; when logged out, LoginActivity is started for a result instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Util;
using Android.Widget;
using MobileApp.Android.Adapters;
using MobileApp.Android.Helpers;
using MobileApps.Common;
using MobileApps.Common.Models;
using Newtonsoft.Json;
using PagerSlidingTabStrip = com.refractored.PagerSlidingTabStrip;
using Android.Graphics;
using Android.Webkit;
using Android.Text;
using Android.Views;
using Color = Android.Graphics.Color;
using FFImageLoading;
using FFImageLoading.Views;
using Fragment = Android.Support.V4.App.Fragment;
using Android.Support.V7.Widget;

namespace MobileApp.Android.Activities
{
    [Activity(Label = "Detail")]
    public class PageDetailSliderActivity : BaseNavigationActivity
    {
        /// <summary>
        /// parentPage is only deserialized when the "parentPage" extra is present; otherwise it
        /// stays null.
        /// </summary>
        AppApiPage containerPage, parentPage;
        

        public PageWithHeaderFragmentAdapter mAdapter;
        public ViewPager mPager;
        /// <summary>
        /// Stays null until FetchData picks a starting page, which is why every button handler
        /// checks it first.
        /// </summary>
        PageItem selectedPagePair;

        protected override int LayoutResource
        {
            get
            {
                return Resource.Layout.PageDetailSlider;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            containerPage = JsonConvert.DeserializeObject<AppApiPage>(Intent.Extras.GetString("page"));
            if (Intent.Extras.GetString("parentPage") != null)
                parentPage = JsonConvert.DeserializeObject<AppApiPage>(Intent.Extras.GetString("parentPage"));

            Title = SharedMobileHelper.APPLICATION_TITLE;

            base.OnCreate(bundle);

            mAdapter = new PageWithHeaderFragmentAdapter(SupportFragmentManager, this);
            mAdapter.Pages = new List<PageItem>();
            mPager = FindViewById<ViewPager>(Resource.Id.pager);

            setupPageActionBar();

            var activityRootView = FindViewById(Resource.Id.layout_main);

            // Treats the keyboard as open when the root view is more than 200dp taller than the
            // main layout. At a density of 2.0 the limit is 400 px, so a 600 px difference opens
            // comments on the current fragment.
            activityRootView.ViewTreeObserver.GlobalLayout += (sender, args) =>
            {
                int heightDiffKeyboard = activityRootView.RootView.Height - activityRootView.Height;
                if (heightDiffKeyboard > (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 200, Resources.DisplayMetrics))
                {
                    if (selectedPagePair == null)
                        return;
                    selectedPagePair.Fragment.OpenComment();
                }
            };

            MobileAppHelper.UpdateNotificationCount();

            FetchData();
        }

        protected override void OnStart()
        {
            base.OnStart();

            MobileAppHelper.RegisterStatisticAction(SharedMobileHelper.StatisticActionType.PageDetail, containerPage.UniqueID);
        }

        public async Task FetchData()
        {
            try
            {
                // Stays 0 when the intent page is itself a container, so its first child is shown.
                int pageIndex = 0;
                Guid containerPageId = containerPage.UniqueID;

                // A child page is shown inside its parent: the single stored page listing it as a
                // child. SingleOrDefault throws if several pages list it, and the catch below
                // handles that.
                if (!containerPage.IsContainer)
                    containerPageId = SharedMobileHelper.API_PAGE_DATA.Where(x => x.ChildPages.Any(y => y.UniqueID == containerPage.UniqueID)).Select(x => x.UniqueID).SingleOrDefault();

                AppApiPage pageData = MobileAppHelper.GetAppPageFromStore(containerPageId);

                // FindIndex returns -1 when the page is not found, and indexing Pages with -1
                // later throws into the catch. If pageData is null, this line throws before the
                // null check below.
                if (!containerPage.IsContainer)
                    pageIndex = pageData.ChildPages.FindIndex(x => x.UniqueID == containerPage.UniqueID);

                if (pageData != null)
                {
                    // Each PageItem starts with only Page set; its Fragment is not assigned here,
                    // so code reading Fragment must allow for null.
                    mAdapter.Pages.AddRange(pageData.ChildPages.Select(x => new PageItem { Page = x }));

                    mPager.Adapter = mAdapter;

                    // On each swipe this records the new selection, scrolls its fragment to the
                    // top, makes its layout focusable in touch mode for 500 ms, logs a view
                    // statistic and refreshes the bar.
                    mPager.PageSelected += (sender, args) =>
                    {
                        selectedPagePair = mAdapter.Pages[args.Position];

                        if (selectedPagePair.Fragment != null)
                        {
                            selectedPagePair.Fragment.pageScrollView.SmoothScrollTo(0, 0);

                            var focusLayout = selectedPagePair.Fragment.myLayout;
                            focusLayout.FocusableInTouchMode = true;

                            new Handler().PostDelayed(new Action(() =>
                            {
                                focusLayout.FocusableInTouchMode = false;
                            }), 500);
                        }

                        MobileAppHelper.RegisterStatisticAction(SharedMobileHelper.StatisticActionType.PageDetail, selectedPagePair.Page.UniqueID);

                        updatePageActionBar();
                    };

                    var tabs = FindViewById<PagerSlidingTabStrip>(Resource.Id.tabs);

                    if (!string.IsNullOrEmpty(SharedMobileHelper.CUSTOM_BACKGROUND_COLOR))
                        tabs.SetBackgroundColor(Color.ParseColor(SharedMobileHelper.CUSTOM_BACKGROUND_COLOR));

                    tabs.SetViewPager(mPager);

                    // Set directly because SetCurrentItem with index 0 does not change the page,
                    // so it raises no PageSelected to set the selection.
                    selectedPagePair = mAdapter.Pages[pageIndex];

                    mPager.SetCurrentItem(pageIndex, true);

                    MobileAppHelper.RegisterStatisticAction(SharedMobileHelper.StatisticActionType.PageDetail, selectedPagePair.Page.UniqueID);
                    
                    updatePageActionBar();
                }
                else
                    MobileAppHelper.ErrorDialog(this, SharedMobileHelper.AlertMessage.GeneralNotification, title: "Message");
            }
            catch (Exception ex)
            {
                // Lookup failures are logged and shown with the same general dialog as missing
                // page data.
                MobileApps.Common.Log.Error("FetchData error in PageDetailSliderActivity", ex.ToString());

                MobileAppHelper.ErrorDialog(this, SharedMobileHelper.AlertMessage.GeneralNotification, title: "Message");
            }
        }

        /// <summary>
        /// Wires the bar once. Every handler ignores clicks that come before a page is selected.
        /// </summary>
        private void setupPageActionBar()
        {
            var likeButton = FindViewById<Button>(Resource.Id.likeButton);
            likeButton.SetTypeFace(this, SharedMobileHelper.FontType.MONTSERRAT_REGULAR);

            likeButton.Click += (sender, args) =>
            {
                if (selectedPagePair == null)
                    return;

                likePage();
            };

            var shareButton = FindViewById<Button>(Resource.Id.shareButton);
            shareButton.SetTypeFace(this, SharedMobileHelper.FontType.MONTSERRAT_REGULAR);

            shareButton.Click += (sender, args) =>
            {
                if (selectedPagePair == null)
                    return;

                MobileAppHelper.RegisterStatisticAction(SharedMobileHelper.StatisticActionType.ShareContent, selectedPagePair.Page.UniqueID);

                // Shares text built as the page title, " at ", the vendor name, a space and the
                // share URL.
                MobileAppHelper.ShareContent(this, selectedPagePair.Page.Title + " at " + SharedMobileHelper.VENDOR_NAME + " " + SharedMobileHelper.APP_SHARE_URL);
            };

            var commentButton = FindViewById<Button>(Resource.Id.commentButton);
            commentButton.SetTypeFace(this, SharedMobileHelper.FontType.MONTSERRAT_REGULAR);

            commentButton.Click += (sender, args) =>
            {
                if (selectedPagePair == null)
                    return;

                selectedPagePair.Fragment.OpenComment();
            };
        }

        /// <summary>
        /// Reads selectedPagePair without a null check, so callers must run after a page is
        /// selected.
        /// </summary>
        private void updatePageActionBar()
        {
            var likeButton = FindViewById<Button>(Resource.Id.likeButton);
            likeButton.Visibility = selectedPagePair.Page.AllowLikes ? ViewStates.Visible : ViewStates.Gone;
            
            // Shows the count only when it is positive, a threshold is set and the count reaches
            // it. LikeCount 1500 with threshold 1000 gives "Like (1,500)" (N0 adds group
            // separators), while 5 with threshold 10 gives "Like".
            if (selectedPagePair.Page.LikeCount > 0 && selectedPagePair.Page.LikeCountDisplayThreshold != null && selectedPagePair.Page.LikeCount >= selectedPagePair.Page.LikeCountDisplayThreshold)
            {
                likeButton.Text = "Like (" + selectedPagePair.Page.LikeCount.ToString("N0") + ")";
            }
            else
            {
                likeButton.Text = "Like";
            }

            // A liked page cannot be liked again: the button is disabled and shows the filled icon
            // instead of the outline.
            likeButton.Enabled = !selectedPagePair.Page.HasLiked;

            likeButton.SetCompoundDrawablesWithIntrinsicBounds(selectedPagePair.Page.HasLiked ? Resource.Drawable.favorite : Resource.Drawable.favorite_outline, 0, 0, 0);

            var commentButton = FindViewById<Button>(Resource.Id.commentButton);
            // Comments need both the page's own flag and a page type that allows them.
            commentButton.Visibility = (selectedPagePair.Page.AllowComments && SharedMobileHelper.PageTypeAllowsComments(selectedPagePair.Page.PageTypeCode)) ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// fromResult set to true skips the login prompt and delays the like. In either case an
        /// already liked page is left unchanged.
        /// </summary>
        void likePage(bool fromResult = false)
        {
            if (selectedPagePair == null)
                return;

            if (selectedPagePair.Page.HasLiked)
                return;

            // A logged-out user is sent to a popup login with request code 0. If fromResult is
            // true and the user is still logged out, neither branch runs and nothing happens.
            if (!fromResult && !SharedMobileHelper.APP_SETTINGS.IsLoggedIn)
            {
                Intent loginIntent = new Intent(this, typeof(LoginActivity));
                loginIntent.PutExtra("asPopup", true);
                loginIntent.PutExtra("promptMessage", "You must be logged in to perform this action.");
                loginIntent.PutExtra("fromLike", true);
                StartActivityForResult(loginIntent, 0);
            }
            else if (SharedMobileHelper.APP_SETTINGS.IsLoggedIn)
            {
                // Updates the selected page and copies HasLiked and LikeCount into the stored
                // API_PAGE_DATA entry with the same ID. That keeps the shared data in line with
                // what the bar shows.
                Action performLike = () =>
                {
                    selectedPagePair.Page.HasLiked = true;
                    selectedPagePair.Page.LikeCount++;

                    var pageUpdate = SharedMobileHelper.API_PAGE_DATA.SingleOrDefault(x => x.UniqueID == selectedPagePair.Page.UniqueID);

                    if (pageUpdate != null)
                    {
                        pageUpdate.HasLiked = selectedPagePair.Page.HasLiked;
                        pageUpdate.LikeCount = selectedPagePair.Page.LikeCount;
                    }

                    MobileAppHelper.RegisterStatisticAction(SharedMobileHelper.StatisticActionType.PageLike, selectedPagePair.Page.UniqueID);

                    updatePageActionBar();
                };

                // Waits 350 ms on a background task, then runs the update on the UI thread,
                // because performLike changes views.
                if (fromResult)
                {
                    Task.Run(async () =>
                    {
                        await Task.Delay(350);

                        RunOnUiThread(performLike);
                    }
                    );
                }
                else
                    performLike();
            }
        }
    }
}
