/*
 * Runs the app's home screen: a navigation drawer, a swipe-to-refresh area showing a home page
 * fragment, a bottom tab fragment, and title-bar chat and alert actions. OnCreate reads the launch
 * extras, styles the toolbar and drawer, then calls SetData, which swaps in the fragments, shows
 * unread announcements one dialog at a time and then opens any page requested at launch.
 * Pull-to-refresh, the "home_reload_data" broadcast and the Home drawer item all go through
 * ClickNavMenuItem, which fetches app data and then re-runs the drawer styling and SetData.
 * Broadcast receivers are registered in OnResume and unregistered in OnPause, and IsActive is true
 * from OnResume until OnStop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using FFImageLoading.Views;
using MobileApp.Android.Fragments;
using MobileApp.Android.Helpers;
using MobileApps.Common;
using MobileApps.Common.Models;
using MobileApps.Common.Models.Request;
using MobileApp.Android.Services;
using static MobileApp.Android.Services.ApiHelper;
using Mobile = MobileApps.Common.SharedMobileHelper;
using System.Net;

namespace MobileApp.Android.Activities
{
    /// <summary>
    /// AdjustPan makes the window pan, rather than resize, when the soft keyboard opens.
    /// </summary>
    [Activity(Label = "@string/app_name", WindowSoftInputMode = SoftInput.AdjustPan)]
    public class HomeActivity : BaseNavigationActivity
    {
        private DrawerLayout drawerLayout;
        private NavigationView navigationView;
        /// <summary>
        /// GUID of a page to open once the home screen is loaded; redirectToPage in SetData clears
        /// it after its first use, so later reloads do not redirect again.
        /// </summary>
        private string launchPageUniqueID;
        /// <summary>
        /// Set by the first back press and cleared by a handler 2000 ms later; a second press while
        /// it is set leaves the screen.
        /// </summary>
        private bool doubleBackToExitPressedOnce = false;

        /// <summary>
        /// Menu definitions picked from Mobile.API_MENU_DATA by the keys "side-menu" and
        /// "title-bar".
        /// </summary>
        private AppApiMenu sideMenu;
        private AppApiMenu titleBar;

        /// <summary>
        /// New receiver objects are made in every OnResume; OnPause unregisters them, so broadcasts
        /// are handled only while the activity is in the foreground.
        /// </summary>
        private BroadcastReceiver reloadBroadcastReceiver;
        private BroadcastReceiver notifBroadcastReceiver;

        /// <summary>
        /// Taken from the launch intent; OnStart acts on the value "message" once and then clears
        /// it.
        /// </summary>
        private string pushNotificationLinkType;

        /// <summary>
        /// SetToolbarAndDrawer runs again after every data fetch, so this flag lets the
        /// item-selected handler be subscribed only once; otherwise one tap would run
        /// ClickNavMenuItem once per reload.
        /// </summary>
        private bool navBarSetup;

        protected override int LayoutResource
        {
            get { return Resource.Layout.activity_home; }
        }

        /// <summary>
        /// Static so other code can check whether the home screen is on screen; true from OnResume
        /// until OnStop.
        /// </summary>
        public static bool IsActive
        {
            get; private set;
        }


        protected override void OnCreate(Bundle savedInstanceState)
        {
            OfflineLogger.CheckPendingLogs();

            // The extras are read before SetData runs at the end of OnCreate, because SetData uses
            // launchPageUniqueID for the redirect.
            launchPageUniqueID = Intent.GetStringExtra("launchPageUniqueID");
            pushNotificationLinkType = Intent.GetStringExtra("pushNotificationLinkType");

            var prevActivity = Intent.GetStringExtra("previousActivity");
            // When arriving from the login screen, the new screen slides in from below and the old
            // one gets no exit animation.
            if (prevActivity == "Login")
            {
                OverridePendingTransition(Resource.Animation.slide_in_up, Resource.Animation.no_animation);
            }


            Title = Mobile.APPLICATION_TITLE;
            base.OnCreate(savedInstanceState);

            // This method contains no await, so it runs to completion synchronously before SetData
            // is called.
            SetToolbarAndDrawer();

            var refresher = FindViewById<global::Android.Support.V4.Widget.SwipeRefreshLayout>(Resource.Id.swiperefresh);
            // The refresh spinner cycles between the primary and secondary custom colors.
            refresher.SetColorSchemeColors(new int[]
            {
                Color.ParseColor(Mobile.CUSTOM_BACKGROUND_COLOR),
                Color.ParseColor(Mobile.CUSTOM_BACKGROUND_COLOR_SECONDARY),
            });
            // A pull reloads through LoadData; the callback reaches SetData and stops the spinner
            // when SetData finishes.
            refresher.Refresh += delegate (object sender, EventArgs args)
            {
                LoadData(() =>
                {
                    refresher.Refreshing = false;
                });
            };

            // The first render uses the app data already in memory; no fetch happens here.
            SetData();
        }

        protected override void OnPause()
        {
            LocalBroadcastManager.GetInstance(this).UnregisterReceiver(reloadBroadcastReceiver);
            LocalBroadcastManager.GetInstance(this).UnregisterReceiver(notifBroadcastReceiver);

            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();
            IsActive = true;

            // A reload broadcast repeats the Home item's fetch-and-render path.
            reloadBroadcastReceiver = new AppBroadcastReceiver((intent) => LoadData());
            notifBroadcastReceiver = new AppBroadcastReceiver((intent) =>
            {
                var linkType = intent.GetStringExtra("linkType");
                // Only a notification whose linkType is "message" gives the new-message dialog;
                // other link types are ignored.
                if (linkType == "message")
                {
                    newMessageAndOpenChat();
                }
            });

            try
            {
                LocalBroadcastManager.GetInstance(this).RegisterReceiver(reloadBroadcastReceiver, new IntentFilter("home_reload_data"));
                LocalBroadcastManager.GetInstance(this).RegisterReceiver(notifBroadcastReceiver, new IntentFilter("notif_received"));
            }
            catch (Exception)
            {
            }
        }

        private void newMessageAndOpenChat()
        {
            // Confirming the dialog goes through openChat, which sends a logged-out user to login
            // first.
            MobileAppHelper.AlertDialog(this, "New Message", "You have 1 new message in your inbox.", SharedMobileHelper.AlertType.Information,
                () => { openChat(); });
        }

        protected override void OnStop()
        {
            base.OnStop();
            IsActive = false;
        }


        /// <summary>
        /// Routing through the Home item's handler makes a refresh behave exactly like tapping
        /// Home: the item is checked, data is fetched, the drawer closes and the callback reaches
        /// SetData.
        /// </summary>
        private async void LoadData(Action onLoadedCallback = null)
        {
            ClickNavMenuItem(Resource.Id.nav_main, onLoadedCallback);
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Recorded on every OnStart, including when the app comes back from the background.
            MobileAppHelper.RegisterStatisticAction(SharedMobileHelper.StatisticActionType.AppStart);

            if (pushNotificationLinkType == "message")
            {
                // Cleared before showing the dialog, so a later OnStart for the same activity does
                // not show it again.
                pushNotificationLinkType = null;
                newMessageAndOpenChat();
            }
        }

        /// <summary>
        /// Applies colors, fonts, titles and item visibility to the toolbar and drawer from the
        /// shared settings; it is safe to rerun after each fetch because only the handler
        /// subscription is guarded.
        /// </summary>
        private async Task SetToolbarAndDrawer()
        {
            var bgColor = Mobile.CUSTOM_BACKGROUND_COLOR;
            var bgColorDark = Mobile.CUSTOM_BACKGROUND_COLOR_SECONDARY;

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);

            drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);

            // In a container app the home button shows a business icon and leads to the container
            // home (see OnOptionsItemSelected); otherwise it shows the menu icon and opens the
            // drawer.
            if (Mobile.IsContainerApp)
            {
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_business_black_24dp);
            }
            else
            {
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_menu_white);
            }

            navigationView = FindViewById<NavigationView>(Resource.Id.nav_view);

            View navView = navigationView.GetHeaderView(0);
            var navHeaderFrame = navView.FindViewById<ViewGroup>(Resource.Id.nav_header_frame);
            var navHeaderTitle = navView.FindViewById<TextView>(Resource.Id.nav_header_title);

            navHeaderTitle.SetTypeFace(this, Mobile.FontType.Display_1);
            navHeaderTitle.SetTextColor(Color.ParseColor(Mobile.BUTTON_TEXT_COLOR_SECONDARY));
            navHeaderTitle.Text = Mobile.APPLICATION_TITLE;

            var startColor = Color.ParseColor(bgColorDark);
            // Item text is white when this derived color is dark and black otherwise.
            var gradBgColor = ColorUtility.Luminosity(startColor, 0.3);
            navigationView.SetBackgroundColor(startColor);

            var itemTextColor = MobileAppHelper.IsColorDark(gradBgColor.ToArgb()) ? "#FFFFFF" : "#000000";

            navigationView.ItemTextColor = global::Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor(itemTextColor));

            // Each title below gets a ForegroundColorSpan over its full length, so these items are
            // drawn in BUTTON_TEXT_COLOR instead of the ItemTextColor set above.
            var nav_main = navigationView.Menu.FindItem(Resource.Id.nav_main);
            nav_main.SetVisible(!Mobile.IsContainerApp);
            SpannableString s = new SpannableString("Home");
            s.SetSpan(new ForegroundColorSpan(Color.ParseColor(Mobile.BUTTON_TEXT_COLOR)), 0, s.Length(), 0);
            nav_main.SetTitle(s);

            var nav_login = navigationView.Menu.FindItem(Resource.Id.nav_login);
            // Outside a container app exactly one of Login and Logout is visible, based on
            // IsLoggedIn; in a container app both are hidden.
            nav_login.SetVisible(!Mobile.IsContainerApp && !Mobile.APP_SETTINGS.IsLoggedIn);
            SpannableString s2 = new SpannableString("Login / Sign Up");
            s2.SetSpan(new ForegroundColorSpan(Color.ParseColor(Mobile.BUTTON_TEXT_COLOR)), 0, s2.Length(), 0);
            nav_login.SetTitle(s2);

            var nav_logout_preview = navigationView.Menu.FindItem(Resource.Id.nav_logout_preview);
            // This item is the reverse of the others: it shows only inside a container app.
            nav_logout_preview.SetVisible(Mobile.IsContainerApp);
            SpannableString s_logout_preview = new SpannableString("Back to NORVINOR");
            s_logout_preview.SetSpan(new ForegroundColorSpan(Color.ParseColor(Mobile.BUTTON_TEXT_COLOR)), 0, s_logout_preview.Length(), 0);
            nav_logout_preview.SetTitle(s_logout_preview);

            var nav_logout = navigationView.Menu.FindItem(Resource.Id.nav_logout);
            nav_logout.SetVisible(!Mobile.IsContainerApp && Mobile.APP_SETTINGS.IsLoggedIn);
            SpannableString s3 = new SpannableString("Logout");
            s3.SetSpan(new ForegroundColorSpan(Color.ParseColor(Mobile.BUTTON_TEXT_COLOR)), 0, s3.Length(), 0);
            nav_logout.SetTitle(s3);

            var poweredby = navigationView.Menu.FindItem(Resource.Id.poweredby);
            poweredby.SetVisible(!Mobile.IsContainerApp && Mobile.LEFT_MENU_ITEM_VISIBLE);
            // The title and icon are set only when the item is enabled; the icon is fetched from
            // the URL or the cache into a throwaway view, and the callback copies its drawable
            // onto the menu item.
            if (Mobile.LEFT_MENU_ITEM_VISIBLE)
            {
                SpannableString s4 = new SpannableString(Mobile.LEFT_MENU_ITEM_TITLE);
                s4.SetSpan(new ForegroundColorSpan(Color.ParseColor(Mobile.BUTTON_TEXT_COLOR)), 0, s4.Length(), 0);
                poweredby.SetTitle(s4);

                ImageViewAsync image = new ImageViewAsync(this);
                CacheHelper.LoadImageFromUrlOrCachedAsync(this, image, Mobile.LEFT_MENU_ITEM_IMAGE_URL,
                    true, (imageResult) =>
                    {
                        poweredby.SetIcon(imageResult.Drawable);
                    });

            }

            navHeaderFrame.SetBackgroundColor(Color.ParseColor(bgColor));

            if (!navBarSetup)
            {
                navBarSetup = true;
                navigationView.NavigationItemSelected += NavigationViewOnNavigationItemSelected;
            }
        }

        /// <summary>
        /// Replaces the toolbar's home icon with the "icon" entry of the "side-menu" definition; it
        /// returns at once in a container app so the container icon stays in place.
        /// </summary>
        private async void setMenuStyles()
        {
            if (Mobile.IsContainerApp) return;

            #region SIDE_MENU

            // SingleOrDefault throws if more than one menu or menu item has the same key, so keys
            // must be unique.
            sideMenu = Mobile.API_MENU_DATA.SingleOrDefault(x => x.Key == "side-menu");
            if (sideMenu != null)
            {

                var iconItem = sideMenu.MenuItems.SingleOrDefault(x => x.Key == "icon");
                // With no side menu icon configured, the default white menu icon is used.
                if (iconItem == null || iconItem.IconImage == null)
                {
                    SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_menu_white);
                }
                else
                {
                    ImageViewAsync image = new ImageViewAsync(this);
                    CacheHelper.LoadImageFromUrlOrCachedAsync(this, image, iconItem.IconImage,
                        true, (imageResult) =>
                        {
                            Bitmap bitmap = ((BitmapDrawable)imageResult.Drawable).Bitmap;
                            // Converts 24 dp to pixels for the current screen; at density 3.0 this
                            // is 72, so the bitmap is scaled to 72 by 72 with filtering.
                            int dimen = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 24, Resources.DisplayMetrics);
                            BitmapDrawable drawable = new BitmapDrawable(Resources, Bitmap.CreateScaledBitmap(bitmap, dimen, dimen, true));
                            SupportActionBar.SetHomeAsUpIndicator(drawable);
                        });
                }
            }


            #endregion


        }

        private void NavigationViewOnNavigationItemSelected(object sender, NavigationView.NavigationItemSelectedEventArgs e)
        {
            ClickNavMenuItem(e.MenuItem.ItemId);
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
        }

        private async void ClickNavMenuItem(int resourceItemId, Action onLoadedCallback = null)
        {
            // Checking the item highlights it in the drawer before the action runs.
            var menuItem = navigationView.Menu.FindItem(resourceItemId);
            menuItem.SetChecked(true);
            switch (menuItem.ItemId)
            {
                case Resource.Id.nav_main:
                    // After the fetch the drawer is restyled, because login state and menu data
                    // may have changed, and SetData rebuilds the content; the drawer closes only
                    // after the awaited fetch returns.
                    await MobileAppHelper.FetchAppData(this, () =>
                    {
                        SetToolbarAndDrawer();
                        SetData(onLoadedCallback);

                    });
                    drawerLayout.CloseDrawers();

                    break;
                case Resource.Id.nav_login:
                    MobileAppHelper.GotoLogin(this);
                    break;
                case Resource.Id.nav_logout:
                    MobileAppHelper.Logout(this, async () =>
                    {
                        // Runs after logout, so IsLoggedIn is already false: Logout is hidden and
                        // Login shown.
                        navigationView.Menu.FindItem(Resource.Id.nav_logout).SetVisible(!Mobile.IsContainerApp && Mobile.APP_SETTINGS.IsLoggedIn);
                        navigationView.Menu.FindItem(Resource.Id.nav_login).SetVisible(!Mobile.IsContainerApp && !Mobile.APP_SETTINGS.IsLoggedIn);
                        drawerLayout.CloseDrawers();

                        MobileAppHelper.AlertDialog(this, "Logged out", "You are now logged out.");

                        // After logout the data is fetched again and the content rebuilt, but the
                        // drawer is not restyled here.
                        await MobileAppHelper.FetchAppData(this, () =>
                        {
                            SetData(onLoadedCallback);
                        });
                    });

                    break;
                case Resource.Id.nav_logout_preview:
                    MobileAppHelper.GotoContainerHome(this, false);
                    break;
                case Resource.Id.poweredby:
                    // The link is passed through Mobile.ParseUrl and opened with an ACTION_VIEW
                    // intent; with no link configured the tap does nothing.
                    if (!string.IsNullOrEmpty(Mobile.LEFT_MENU_ITEM_LINK_URL))
                    {

                        var url = Mobile.ParseUrl(Mobile.LEFT_MENU_ITEM_LINK_URL);
                        var uri = global::Android.Net.Uri.Parse(url);
                        var intent = new Intent(Intent.ActionView, uri);
                        StartActivity(intent);
                    }

                    break;
            }
        }

        /// <summary>
        /// Rebuilds the home content from the current app data, then shows pending announcements
        /// and any launch redirect; onLoadedCallback runs at the end.
        /// </summary>
        private void SetData(Action onLoadedCallback = null)
        {
            Action<global::Android.Support.V4.App.Fragment> setFragment = (frag) =>
            {
                // CommitAllowingStateLoss lets the swap happen even after the activity has saved
                // its state, for example when a fetch finishes while it is paused; a plain Commit
                // would throw then.
                SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.my_content, frag)
                .CommitAllowingStateLoss();
            };

            // Both styles are reapplied on every call so newly fetched menu data takes effect.
            setMenuStyles();
            SetBottomBarStyles();


            setFragment(new HomePageFragment());
            // Guid.Parse throws on text that is not a GUID; the field is cleared right after the
            // lookup, so the redirect happens at most once, and a page not found in the store
            // gives no navigation.
            Action redirectToPage = () =>
            {
                if (!string.IsNullOrEmpty(launchPageUniqueID))
                {
                    var appApiPage = MobileAppHelper.GetAppPageFromStore(Guid.Parse(launchPageUniqueID));
                    launchPageUniqueID = null;
                    if (appApiPage != null) PageService.GotoPage(this, appApiPage);
                }

            };

            // Runs after the last announcement dialog: it updates the message notification count,
            // then performs the redirect.
            Action readMessageReceipts = () =>
            {
                MobileAppHelper.UpdateNotificationCount(SharedMobileHelper.UpdateNotificationType.Messages);

                redirectToPage();
            };


            #region ANNOUNCEMENTS

            // With unread announcements the redirect waits until every dialog is acknowledged;
            // with none it happens immediately.
            if (Mobile.UnreadMessages.Any(x => x.IsAnnouncement))
            {
                var unReadMessages = Mobile.UnreadMessages.Where(x => x.IsAnnouncement).ToList();

                // For two unread announcements this shows the dialog for index 0, then index 1,
                // then index 2 is out of range, so readMessageReceipts runs.
                loadMessage(unReadMessages, 0,
                    () =>
                    {
                        readMessageReceipts();
                    });
            }
            else
            {
                redirectToPage();
            }

            #endregion

            // Called whether or not announcements are shown; for pull-to-refresh this stops the
            // spinner.
            if (onLoadedCallback != null) onLoadedCallback();
        }

        /// <summary>
        /// Shows messages[index] and recurses to the next one from the dialog's callback, so the
        /// dialogs appear one after another; an index at or past the end, including an empty list,
        /// runs finalAction at once.
        /// </summary>
        private void loadMessage(List<AppApiMessage> messages, int index, Action finalAction)
        {
            if (index >= messages.Count)
            {
                finalAction();
                return;
            }
            var message = messages[index];
            MobileAppHelper.AlertDialog(this, message.Title ?? "New Message", message.Body, SharedMobileHelper.AlertType.Information,
                () =>
                {
                    // mark all of this message as read
                    var m = Mobile.API_MESSAGE_ANNOUNCEMENTS_DATA.SingleOrDefault(x => x.UniqueID == message.UniqueID);
                    // The stored announcement is flagged locally and the read receipt is sent to
                    // the server before the next dialog opens.
                    m.HasRead = true;
                    AppApiService.MarkMessageAsRead(new MarkMessageAsReadApiRequest(m.UniqueID, true));
                    loadMessage(messages, index + 1, finalAction);
                });
        }

        /// <summary>
        /// Sets up the chat and alert title-bar actions only when a "title-bar" menu definition
        /// exists; each action is hidden when its feature flag is off.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_main, menu);

            titleBar = Mobile.API_MENU_DATA.SingleOrDefault(x => x.Key == "title-bar");
            if (titleBar != null)
            {
                var chatMenuItem = menu.FindItem(Resource.Id.action_chat);
                var actionChatView = chatMenuItem.ActionView;

                if (Mobile.MESSAGING_VISIBLE)
                {

                    var chatItem = titleBar.MenuItems.SingleOrDefault(x => x.Key == "chat");
                    if (chatItem != null)
                    {
                        // The action view's layout holds an icon view and a badge text view, found
                        // by these ids.
                        ImageView item = (ImageView)actionChatView.FindViewById(Resource.Id.item);
                        TextView txtBadge = (TextView)actionChatView.FindViewById(Resource.Id.txtBadge);

                        if (!string.IsNullOrEmpty(chatItem.IconImage))
                        {
                            ImageViewAsync image = new ImageViewAsync(this);
                            CacheHelper.LoadImageFromUrlOrCachedAsync(this, image, chatItem.IconImage,
                                    true,
                                    (imageResult) =>
                                    {
                                        item.SetImageDrawable(imageResult.Drawable);
                                        //Update badge number.....
                                        var messageCount = Mobile.API_MESSAGES_DATA.Count(x => !x.HasRead && !x.IsAnnouncement);
                                        updateBadgeNumber(txtBadge, messageCount);
                                    });
                        }

                        // Tapping the chat view opens chat even when no icon URL is configured,
                        // but the badge is then never updated.
                        actionChatView.Click += openChat;

                    }
                }
                else
                {
                    chatMenuItem.SetVisible(false);
                }

                var alertMenuItem = menu.FindItem(Resource.Id.action_alert);
                var actionAlertView = alertMenuItem.ActionView;

                if (Mobile.ALERTS_VISIBLE)
                {

                    var alerts = titleBar.MenuItems.SingleOrDefault(x => x.Key == "alerts");
                    if (alerts != null)
                    {
                        ImageView item = (ImageView)actionAlertView.FindViewById(Resource.Id.item);
                        TextView txtBadge = (TextView)actionAlertView.FindViewById(Resource.Id.txtBadge);
                        if (!string.IsNullOrEmpty(alerts.IconImage))
                        {
                            ImageViewAsync image = new ImageViewAsync(this);
                            CacheHelper.LoadImageFromUrlOrCachedAsync(this, image, alerts.IconImage,
                                    true,
                                    (imageResult) =>
                                    {

                                        item.SetImageDrawable(imageResult.Drawable);

                                        //Update badge number.....
                                        updateBadgeNumber(txtBadge, Mobile.ALERTS_COUNT);
                                    });
                        }

                        actionAlertView.Click += openAlerts;

                    }
                }
                else
                {
                    alertMenuItem.SetVisible(false);
                }
            }
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// A negative number leaves the badge unchanged, zero hides it, and any positive number
        /// shows it as text, so 5 displays "5".
        /// </summary>
        public void updateBadgeNumber(TextView badgeView, int number)
        {
            if (number < 0) return;

            if (number == 0)
                badgeView.Visibility = ViewStates.Gone;
            else
            {
                badgeView.Visibility = ViewStates.Visible;
                badgeView.Text = number.ToString();
            }

        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Android's home id is the toolbar's home button, whose icon was set in
                // SetToolbarAndDrawer.
                case global::Android.Resource.Id.Home:
                    if (Mobile.IsContainerApp)
                        MobileAppHelper.GotoContainerHome(this);
                    else
                        drawerLayout.OpenDrawer((int)GravityFlags.Start);
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void openChat(object sender, EventArgs args)
        {
            openChat();
        }

        /// <summary>
        /// Updates the message notification count, then opens the web chat, or the login screen
        /// first when nobody is logged in.
        /// </summary>
        private void openChat()
        {
            MobileAppHelper.UpdateNotificationCount(SharedMobileHelper.UpdateNotificationType.Messages);
            if (!Mobile.APP_SETTINGS.IsLoggedIn)
            {
                // Login opens as a popup for result with openChat set; OnActivityResult reopens
                // chat when login returns Ok with that flag.
                var intent = new Intent(this, typeof(LoginActivity));
                intent.PutExtra("asPopup", true);
                intent.PutExtra("openChat", true);
                intent.PutExtra("promptMessage", "You must be logged in to chat.");
                StartActivityForResult(intent, 0);
            }
            else if (Mobile.APP_SETTINGS.IsLoggedIn)
            {
                var intent = new Intent(this, typeof(WebChatPageActivity));
                // The access token is URL-encoded into the "at" query parameter; the log line
                // below writes the address without the query.
                var url = Mobile.DOMAIN_ROOT_ADMIN_URL + "/wca/messages?at=" + WebUtility.UrlEncode(Mobile.ACCESS_TOKEN);
                MobileApps.Common.Log.Info("WebView: " + Mobile.DOMAIN_ROOT_ADMIN_URL + "/wca/messages");
                intent.PutExtra("url", url);
                intent.PutExtra("title", "Chat");
                StartActivity(intent);
            }
        }

        /// <summary>
        /// Shows the alerts page in a WebView inside a dialog, with JavaScript on and caching off,
        /// so every opening loads the page fresh.
        /// </summary>
        private void openAlerts(object sender, EventArgs args)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.SetTitle("Alerts");

            WebView wv = new WebView(this);

            wv.Settings.JavaScriptEnabled = true;
            wv.LoadUrl(Mobile.DOMAIN_ROOT_ADMIN_URL + "/wca/alerts-popup?at=" + WebUtility.UrlEncode(Mobile.ACCESS_TOKEN));
            // InternalLoadClient keeps links clicked in the popup inside this WebView.
            wv.SetWebViewClient(new InternalLoadClient());
            wv.Settings.CacheMode = CacheModes.NoCache;



            alert.SetView(wv);
            // The button is made with a null handler and wired after Show, because GetButton
            // returns null until the dialog is shown.
            alert.SetNegativeButton("Close",
                (EventHandler<DialogClickEventArgs>)null);

            var dialog = alert.Create();
            dialog.Show();
            Button closeButton = dialog.GetButton((int)DialogButtonType.Negative);
            closeButton.Click += delegate
            {
                dialog.Dismiss();
            };
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // A result that is not Ok, or that comes without data, is ignored.
            if (resultCode == Result.Ok && data != null)
            {
                if (data.GetBooleanExtra("openChat", false))
                {
                    openChat();
                }
            }
        }


        /// <summary>
        /// The tab container is hidden first in every case; outside a container app a new
        /// TabFragment replaces its content, and its visibility is left at Gone here.
        /// </summary>
        private void SetBottomBarStyles()
        {
            var tabHostLayout = FindViewById<LinearLayout>(Resource.Id.tab_layout);
            tabHostLayout.Visibility = global::Android.Views.ViewStates.Gone;
            if (Mobile.IsContainerApp)
            {
                tabHostLayout.Visibility = global::Android.Views.ViewStates.Gone;
                return;
            }
            MobileApp.Android.Fragments.TabFragment frag = new MobileApp.Android.Fragments.TabFragment();

            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.tab_layout, frag).CommitAllowingStateLoss();

        }

        /// <summary>
        /// A first press arms the exit and shows a toast; a second press within 2000 ms leaves. For
        /// presses at 0 s and 1.5 s the second one leaves; at 0 s and 2.5 s the flag has been
        /// reset, so the second only re-arms it.
        /// </summary>
        public override void OnBackPressed()
        {
            if (doubleBackToExitPressedOnce)
            {
                if (Mobile.IsContainerApp)
                {
                    MobileAppHelper.GotoContainerHome(this);
                }
                else
                {
                    base.OnBackPressed();
                    // After the base handling, JavaSystem.Exit(0) ends the whole process, not just
                    // this activity.
                    Java.Lang.JavaSystem.Exit(0);
                }
            }
            else
            {
                this.doubleBackToExitPressedOnce = true;
                Toast.MakeText(this, "Press back again to exit", ToastLength.Long).Show();

                new Handler().PostDelayed(() => doubleBackToExitPressedOnce = false, (long)2000);
            }
        }

        /// <summary>
        /// WebViewClient for the alerts popup: it loads every link in the same view and returns
        /// true so no external browser opens, and it logs load errors before the base handling.
        /// </summary>
        private class InternalLoadClient : WebViewClient
        {
            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                view.LoadUrl(url);
                return true;
            }

            public override void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
            {
                MobileApps.Common.Log.Error("OnReceivedError", string.Format("Error {0}: {1}", errorCode, description));

                base.OnReceivedError(view, errorCode, description, failingUrl);

            }
        }
    }
}
