/*
 * Static helper shared by the Android activities. It shows dialogs, toasts and a loading spinner,
 * and runs the app-only, email and external-provider login flows against the account API. It keeps
 * login results in the shared ALL_APPS_SETTINGS list, saved as JSON in private shared preferences,
 * and fetches home-screen data into shared static caches whose images it preloads. Most state
 * lives in statically imported SharedMobileHelper fields such as APPLICATION_KEY, APP_SETTINGS and
 * API_PAGE_DATA; every successful login passes through ProcessLoginAndroid before its callback
 * runs. Dialogs use static flags so only one of each kind is open, and only their button handlers
 * clear them.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using Android.Provider;
using Android.Telephony;
using Android.Util;
using Android.Views;
using Android.Widget;
using FFImageLoading;
using FFImageLoading.Views;
using Firebase.Iid;
using MobileApp.Android.Activities;
using MobileApp.Android.Fragments;
using MobileApp.Android.Services;
using static MobileApp.Android.Services.ApiHelper;
using MobileApps.Common;
using MobileApps.Common.Models;
using MobileApps.Common.Models.ContainerApp;
using MobileApps.Common.Models.Request;
using MobileApps.Common.Models.Response;
using Newtonsoft.Json;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using static MobileApps.Common.LocationHelper;
using static MobileApps.Common.SharedMobileHelper;
using Environment = Android.OS.Environment;
using Fragment = Android.Support.V4.App.Fragment;
using Log = MobileApps.Common.Log;

namespace MobileApp.Android.Helpers
{
    /// <summary>
    /// All members are static and the class holds no instance state, so every activity sees the
    /// same dialog flags, loading dialog and cached data.
    /// </summary>
    public class MobileAppHelper
    {
        /// <summary>
        /// Holds the dialog from the latest ShowLoading call with on true so a later call with on
        /// false can dismiss it; a second show replaces the reference, so only the newest dialog is
        /// reachable through it.
        /// </summary>
        private static global::Android.App.ProgressDialog progressDialog = null;
        /// <summary>
        /// Shared guard for ShowLoginDialog and ShowPromptPasswordDialog: while true, either method
        /// returns without showing anything, so the two dialogs exclude each other.
        /// </summary>
        private static bool showingLoginDialog = false;
        /// <summary>
        /// Guard for ConfirmDialog; a second call while one is open does nothing, and only the Yes
        /// or No handler resets it.
        /// </summary>
        private static bool showingConfirmDialog = false;
        /// <summary>
        /// Guard for AlertDialog and therefore also for ErrorDialog; while set, further alerts are
        /// logged but not shown, and only the OK button resets it.
        /// </summary>
        private static bool showingAlertDialog = false;

        /// <summary>
        /// Log tag used when authentication returns an OAuth error string.
        /// </summary>
        private static string TAG = "NORVINOR";
        /// <summary>
        /// Read from the package manager once when the type is initialised and sent as the app
        /// version in every login request built here.
        /// </summary>
        public static string APP_VERSION = App.Context.PackageManager.GetPackageInfo(App.Context.PackageName, 0).VersionName.ToString();
        /// <summary>
        /// Defaults that stay in use until FetchAppData overwrites them with server values, where a
        /// null server value becomes an empty string.
        /// </summary>
        public static string CUSTOM_PRIMARY_FONT = ""; public static string CUSTOM_PRIMARY_FONT_FILENAME = "Roboto-Black.ttf";
        public static string CUSTOM_SECONDARY_FONT = ""; public static string CUSTOM_SECONDARY_FONT_FILENAME = "Roboto-Black.ttf";
        /// <summary>
        /// Applied to the geolocator's DesiredAccuracy before each position request in
        /// GetCurrentGPSPosition.
        /// </summary>
        private static double DESIRED_ACCURACY = 100;

        // Limit the number of asynchronous image downloads that can be in process at any one given time.
        // Surfacing any additional downloads will result in an exception: method call failed because too much had been put on its message queue.
        private static System.Threading.SemaphoreSlim sem = new System.Threading.SemaphoreSlim(20);

        /// <summary>
        /// Runs before the first use of any static member, so APPLICATION_KEY and IsContainerApp
        /// are set before any login request is built from them.
        /// </summary>
        static MobileAppHelper()
        {
            InitAppKey();
        }

        public static void InitAppKey()
        {
            // Takes the key from the string resource into the shared APPLICATION_KEY; calling
            // InitAppKey again restores this value after LaunchApp or GotoContainerHome changed
            // it.
            MobileApps.Common.SharedMobileHelper.APPLICATION_KEY = App.Context.Resources.GetString(Resource.String.container_application_key);
            // The build counts as the container app only when its resource key equals
            // CONTAINER_APPLICATION_KEY; GotoContainerHome and UpdateNotificationCount read this
            // flag.
            IsContainerApp = (MobileApps.Common.SharedMobileHelper.APPLICATION_KEY == CONTAINER_APPLICATION_KEY);
        }

        /// <summary>
        /// Estimates the physical screen diagonal from pixel counts and dots per inch. Example:
        /// 1080 by 1920 pixels at 420 dpi on both axes gives about 2.57 by 4.57 inches and a
        /// diagonal near 5.24, so the method returns false; 6.5 inches or more returns true.
        /// </summary>
        public static bool IsTablet(Activity currentActivity)
        {
            DisplayMetrics metrics = new DisplayMetrics();
            currentActivity.WindowManager.DefaultDisplay.GetMetrics(metrics);
            // The pixel counts are ints but Ydpi and Xdpi are floats, so these divisions run in
            // floating point and keep fractions of an inch.
            float yInches = metrics.HeightPixels / metrics.Ydpi;
            float xInches = metrics.WidthPixels / metrics.Xdpi;
            double diagonalInches = System.Math.Sqrt((xInches * xInches) + (yInches * yInches));
            if (diagonalInches >= 6.5)
            {
                // 6.5inch device or bigger
                return true;
            }
            else
            {
                // smaller device   
                return false;
            }
        }

        /// <summary>
        /// Shows or hides a progress dialog on the UI thread, so it can be called from any thread.
        /// With on true each call creates, shows and stores a new dialog that cannot be cancelled;
        /// with on false it dismisses the stored dialog. A null message switches to a compact
        /// style: a transparent, undimmed window near the bottom showing the LoadingPart layout.
        /// </summary>
        public static void ShowLoading(Activity activity, bool on = true, string message = "Loading...", int? delayedStartMs = null)
        {
            activity.RunOnUiThread(() =>
            {
                if (on)
                {
                    progressDialog = new global::Android.App.ProgressDialog(activity);
                    progressDialog.SetCancelable(false);
                    progressDialog.SetMessage(message);
                    progressDialog.Show();

                    // Only the null-message path replaces the content with the LoadingPart
                    // spinner; with any text, including the default, the standard progress dialog
                    // is kept and delayedStartMs has no effect.
                    if (message == null)
                    {
                        // http://stackoverflow.com/questions/21463399/how-to-dim-the-background-when-progressdialog-appears
                        var w = progressDialog.Window;
                        w.SetDimAmount(0);
                        w.SetBackgroundDrawable(new ColorDrawable(global::Android.Graphics.Color.Transparent));
                        w.SetGravity(GravityFlags.Bottom | GravityFlags.CenterHorizontal);
                        WindowManagerLayoutParams wlp = w.Attributes;
                        // With bottom gravity this Y value moves the window up from the bottom
                        // edge by 280.
                        wlp.Y = 280;
                        w.Attributes = wlp;

                        progressDialog.SetContentView(Resource.Layout.LoadingPart);
                        var progressSpinnerBar = progressDialog.FindViewById<ProgressBar>(Resource.Id.loading_bar);
                        // With a delay the spinner is only made visible once the timer fires,
                        // although the dialog itself is already shown and cannot be cancelled from
                        // the start.
                        if (delayedStartMs.HasValue)
                        {
                            // Delay showing this spinner. Useful when we want to load quickly in the background before bothering the user. (Do not advise using for offline sync)
                            Task.Run(async () =>
                            {
                                // The wait runs on a thread-pool thread, so the visibility change
                                // is posted back to the UI thread.
                                await Task.Delay(delayedStartMs.Value);
                                if (progressSpinnerBar != null)
                                    activity.RunOnUiThread(() => progressSpinnerBar.Visibility = ViewStates.Visible);
                            });
                        }
                        else
                            progressSpinnerBar.Visibility = ViewStates.Visible;
                    }
                }
                else
                {
                    // The null-conditional call means hiding before any dialog was ever shown does
                    // nothing.
                    progressDialog?.Dismiss();
                }
            });
        }

        /// <summary>
        /// Shows a single-choice list with no confirm button: tapping an item reports its index to
        /// the callback and then closes the dialog. A selectedIndex of -1 starts with nothing
        /// checked.
        /// </summary>
        public static void PopupItemsDialog(Activity currentActivity, string title = "Pick an item", string[] items = null, int selectedIndex = -1, Action<int> onDismissCallback = null)
        {
            // Declared before the builder so the item handler can close the dialog created later;
            // a tap can only happen after Create has assigned it.
            AlertDialog dialog = null;

            var builder = new AlertDialog.Builder(currentActivity)
            .SetSingleChoiceItems(items, selectedIndex, (sender, args) =>
            {
                onDismissCallback?.Invoke(args.Which);
                dialog.Dismiss();
            }).SetTitle(title);

            dialog = builder.Create();
            dialog.Show();
        }

        /// <summary>
        /// Logs the message, as an error for Failure, then on the UI thread shows the
        /// SimpleMessagePart layout with an icon for the alert type, the title, the text and one OK
        /// button. A null currentActivity still logs but shows nothing. While showingAlertDialog is
        /// set, later calls only log and their onDismissCallback never runs.
        /// </summary>
        public static void AlertDialog(Activity currentActivity, string title = "Message", string message = null, AlertType alertType = AlertType.None, Action onDismissCallback = null)
        {
            if (alertType == AlertType.Failure) Log.Error("ERROR: " + title, message);
            else Log.Info(title, message);

            currentActivity?.RunOnUiThread(() =>
            {
                if (!showingAlertDialog)
                {
                    showingAlertDialog = true;
                    var dialogView = currentActivity.LayoutInflater.Inflate(Resource.Layout.SimpleMessagePart, null);
                    var messageImage = dialogView.FindViewById<ImageViewAsync>(Resource.Id.dialog_image);

                    // Each named alert type maps to one drawable; None or any other value hides
                    // the image view completely.
                    if (alertType == AlertType.Success)
                        messageImage.SetImageResource(Resource.Drawable.icons_success_medium);
                    else if (alertType == AlertType.Failure)
                        messageImage.SetImageResource(Resource.Drawable.icons_error_medium_custom);
                    else if (alertType == AlertType.Information)
                        messageImage.SetImageResource(Resource.Drawable.icons_information_medium);
                    else if (alertType == AlertType.Notification)
                        messageImage.SetImageResource(Resource.Drawable.icons_notification_medium);
                    else
                        messageImage.Visibility = ViewStates.Gone;

                    var messageTitle = dialogView.FindViewById<TextView>(Resource.Id.dialog_title);
                    messageTitle.Text = title;

                    var messageText = dialogView.FindViewById<TextView>(Resource.Id.dialog_text);
                    messageText.Text = message;

                    var builder = new AlertDialog.Builder(currentActivity)
                    .SetView(dialogView)
                    .SetCancelable(false)
                    .SetPositiveButton("OK", (sender, args) =>
                    {
                        // The dialog cannot be cancelled, so this OK handler is the only place the
                        // guard is cleared; it is cleared before the callback, so the callback may
                        // open a new alert.
                        showingAlertDialog = false;
                        onDismissCallback?.Invoke();
                    });

                    var dialog = builder.Create();
                    dialog.Show();
                }
            });
        }

        public static void LogConsole(string message)
        {

        }

        /// <summary>
        /// Uses the same layout, icon mapping and guard pattern as AlertDialog, but with
        /// configurable Yes and No buttons that each run their own callback. Only the message is
        /// logged, always at info level.
        /// </summary>
        public static void ConfirmDialog(Activity currentActivity, string title = "Confirm", string message = null, Action onYesCallback = null, Action onNoCallback = null, string positiveButtonTitle = "Yes", string negativeButtonTitle = "No", AlertType alertType = AlertType.None)
        {
            Log.Info(title, message);

            currentActivity.RunOnUiThread(() =>
            {
                if (!showingConfirmDialog)
                {
                    showingConfirmDialog = true;
                    var dialogView = currentActivity.LayoutInflater.Inflate(Resource.Layout.SimpleMessagePart, null);
                    var messageImage = dialogView.FindViewById<ImageViewAsync>(Resource.Id.dialog_image);

                    if (alertType == AlertType.Success)
                        messageImage.SetImageResource(Resource.Drawable.icons_success_medium);
                    else if (alertType == AlertType.Failure)
                        messageImage.SetImageResource(Resource.Drawable.icons_error_medium_custom);
                    else if (alertType == AlertType.Information)
                        messageImage.SetImageResource(Resource.Drawable.icons_information_medium);
                    else if (alertType == AlertType.Notification)
                        messageImage.SetImageResource(Resource.Drawable.icons_notification_medium);
                    else
                        messageImage.Visibility = ViewStates.Gone;

                    var messageTitle = dialogView.FindViewById<TextView>(Resource.Id.dialog_title);
                    messageTitle.Text = title;

                    var messageText = dialogView.FindViewById<TextView>(Resource.Id.dialog_text);
                    messageText.Text = message;

                    var builder = new AlertDialog.Builder(currentActivity)
                    .SetView(dialogView)
                    .SetCancelable(false)
                    .SetPositiveButton(positiveButtonTitle, (EventHandler<DialogClickEventArgs>)null) // See below for setting it up to 'not' dismiss the dialog
                    .SetNegativeButton(negativeButtonTitle, (EventHandler<DialogClickEventArgs>)null); // See below for setting it up to 'not' dismiss the dialog;
                    var dialog = builder.Create();
                    dialog.Show();

                    // The buttons were registered with null handlers and are fetched only after
                    // Show, because GetButton returns the views only once the dialog is shown. The
                    // Click handlers added below close the dialog themselves with Dismiss.
                    var yesButton = dialog.GetButton((int)DialogButtonType.Positive);
                    var noButton = dialog.GetButton((int)DialogButtonType.Negative);

                    // The dialog is dismissed and the guard cleared before the callback runs, so a
                    // callback may open another confirm dialog straight away.
                    yesButton.Click += (sender, args) =>
                    {
                        dialog.Dismiss();
                        showingConfirmDialog = false;
                        onYesCallback?.Invoke();
                    };
                    noButton.Click += (sender, args) =>
                    {
                        dialog.Dismiss();
                        showingConfirmDialog = false;
                        onNoCallback?.Invoke();
                    };
                }
            });
        }

        /// <summary>
        /// Logs the app into the account API without a member, using applicationKey or, when it is
        /// empty, the shared APPLICATION_KEY, and sends the device serial, platform and model.
        /// Because the method is async void, callers cannot await it and learn the outcome only
        /// through onCompleteCallback. For a null response no branch matches and the callback is
        /// not called.
        /// </summary>
        public static async void PerformAppAuthentication(Activity callingActivity, string applicationKey, string previewPassword, Action<LoginAppApiResponse> onCompleteCallback = null)
        {
            var deviceID = GetUniqueDeviceID();
            var loginRequest = new LoginAppApiRequest(!string.IsNullOrEmpty(applicationKey) ? applicationKey : APPLICATION_KEY, AppLoadedWithinContainer, previewPassword, APP_VERSION, deviceID, "Android", GetDeviceType());

            var request = await MobileApp.Android.Services.ApiHelper.AccountApiService.PerformLogin(loginRequest, (response) =>
            {
                // A response marked Success can still carry an OAuth-style Error string; that case
                // is treated as a failure and ProcessLoginAndroid is skipped. When the caller
                // passed its own key the message says the app was deleted, otherwise it is a
                // generic load failure.
                if (response != null && response.Success)
                {
                    if (!string.IsNullOrEmpty(response.Error))
                    {
                        Log.Error(TAG, "OAuth error returned - " + response.Error + ", " + response.ErrorDescription);
                        var errorMessage = !string.IsNullOrEmpty(applicationKey) ? AlertMessage.AppDeleted : AlertMessage.AppLoadFailure;
                        // The callback runs only after the user presses OK on the error dialog,
                        // not immediately.
                        ErrorDialog(callingActivity, errorMessage, () => onCompleteCallback?.Invoke(response));
                    }
                    else
                    {
                        Log.Info("Android App authenticated with base OK. (device id = " + deviceID + ")");
                        // The login is stored before the caller's callback runs, so the callback
                        // sees updated shared settings.
                        ProcessLoginAndroid(loginRequest, response);
                        onCompleteCallback?.Invoke(response);
                    }
                }
                else if (response != null && response.Errors.Any(y => y == ErrorCode.NotFound))
                {
                    var errorMessage = !string.IsNullOrEmpty(applicationKey) ? AlertMessage.AppDeleted : AlertMessage.AppLoadFailure;
                    ErrorDialog(callingActivity, errorMessage, () => onCompleteCallback?.Invoke(response));
                }
                else if (response != null && !response.Success)
                {
                    ErrorDialog(callingActivity, AlertMessage.ConnectionFailure, () => onCompleteCallback?.Invoke(response));
                }
            },
            (ex, error) =>
            {
                // Transport failures are turned into a synthetic response holding only
                // GeneralException, so callers can still inspect Errors instead of receiving null.
                Log.Error($"Could not login via API from PerformAppAuthentication ({ex?.Message}).", ex?.ToString());
                var response = new LoginAppApiResponse() { Errors = new List<ErrorCode>() };
                response.Errors.Add(ErrorCode.GeneralException);
                // Without an activity no dialog can be shown, so the callback fires at once.
                if (callingActivity != null)
                {
                    ErrorDialog(callingActivity, AlertMessage.ConnectionFailure, () => onCompleteCallback?.Invoke(response));
                }
                else
                {
                    onCompleteCallback?.Invoke(response);
                }
            });
        }

        /// <summary>
        /// Member login with a username and password. memberPasswordCrypted true means the password
        /// is the stored crypted value, which is how AuthenticateApp replays a saved email login.
        /// Failures are reported by toast, and the callback then runs at once.
        /// </summary>
        public static async void PerformMemberLogin(Activity callingActivity, string applicationKey, string username, string password, bool memberPasswordCrypted = true, Action<LoginAppApiResponse> onCompleteCallback = null)
        {
            var loginRequest = new LoginAppApiRequest(!string.IsNullOrEmpty(applicationKey) ? applicationKey : APPLICATION_KEY, AppLoadedWithinContainer, null, APP_VERSION, GetUniqueDeviceID(), "Android", GetDeviceType(), username, password, true, memberPasswordCrypted);
            var responseApp = await MobileApp.Android.Services.ApiHelper.AccountApiService.PerformLogin(loginRequest, response =>
            {
                if (response != null && response.Success)
                    ProcessLoginAndroid(loginRequest, response);
                else if (response != null && response.Errors.Any(y => y == ErrorCode.NotFound))
                    ShowToast(callingActivity, AlertMessage.LoginFailureAuthentication);
                else if (response != null && !response.Success)
                    ShowToast(callingActivity, AlertMessage.ConnectionFailure);
                // Runs for every response, including null and failures, after any toast has been
                // queued.
                onCompleteCallback?.Invoke(response);
            }, (ex, error) =>
            {
                Log.Error($"Could not login via API from PerformMemberLogin ({ex?.Message}).", ex?.ToString());
                var response = new LoginAppApiResponse() { Errors = new List<ErrorCode>() };
                response.Errors.Add(ErrorCode.GeneralException);
                // Unlike the response path, a transport failure shows a dialog, and the callback
                // waits until it is dismissed.
                ErrorDialog(callingActivity, AlertMessage.ConnectionFailure, () => onCompleteCallback?.Invoke(response));
            });
        }

        /// <summary>
        /// Logs in with an external provider token. If the server asks for password verification,
        /// it prompts for the email account password and calls itself again with that password as
        /// linkEmailAccountPassword. The outer callback then fires only when that retry succeeds,
        /// or with null when the user cancels the prompt.
        /// </summary>
        public static async void PerformMemberLoginExternalProvider(Activity callingActivity, string applicationKey, string provider, string externalAccessToken, Action<LoginAppApiResponse> onCompleteCallback, string linkEmailAccountPassword = null)
        {
            // The key is resolved once here, so the retry from the password prompt reuses the same
            // key even if APPLICATION_KEY changes in between.
            applicationKey = !string.IsNullOrEmpty(applicationKey) ? applicationKey : APPLICATION_KEY;
            var loginRequest = new LoginAppApiRequest(applicationKey, AppLoadedWithinContainer, APP_VERSION, GetUniqueDeviceID(), "Android", GetDeviceType(), provider, externalAccessToken, linkEmailAccountPassword);
            var responseApp = await MobileApp.Android.Services.ApiHelper.AccountApiService.PerformLogin(loginRequest, response =>
            {
                if (response != null && response.Success)
                    ProcessLoginAndroid(loginRequest, response);

                // showingPasswordPrompt hands the callback over to the prompt path; errorDisplayed
                // stops the generic connection toast once a specific message has been shown.
                var showingPasswordPrompt = false;
                var errorDisplayed = false;
                if (response != null)
                {
                    if (response.Errors.Any(y => y == ErrorCode.PasswordVerificationNeeded))
                    {
                        showingPasswordPrompt = true;
                        errorDisplayed = true;
                        ShowPromptPasswordDialog(callingActivity, (dialog, password) =>
                        {
                            // The retry uses its own callback: on success it closes the prompt and
                            // reports the new response; on failure the prompt stays open, since
                            // only success dismisses it, and the retry shows its own toasts.
                            PerformMemberLoginExternalProvider(callingActivity, applicationKey, provider, externalAccessToken, loginResponse =>
                            {
                                if (loginResponse != null && loginResponse.Success)
                                {
                                    dialog.Dismiss();
                                    onCompleteCallback?.Invoke(loginResponse);
                                }
                            }, password);
                        }, dialog =>
                        {
                            onCompleteCallback?.Invoke(null);
                        });
                    }
                    else if (response.Errors.Any(y => y == ErrorCode.AlreadySignedUp))
                    {
                        errorDisplayed = true;
                        ShowToast(callingActivity, AlertMessage.EmailNotApproved);
                    }
                    else if (response.Errors.Any(y => y == ErrorCode.CouldNotContactAuthenticator))
                    {
                        errorDisplayed = true;
                        // The provider name is title-cased for the message, and this toast uses
                        // the long duration.
                        ShowToast(callingActivity, AlertMessage.OAuthProviderError, provider.TrimOrNullTitleCase(), ToastLength.Long);
                    }
                    else if (response.Errors.Any(y => y == ErrorCode.NotFound))
                    {
                        errorDisplayed = true;
                        ShowToast(callingActivity, AlertMessage.LoginFailureAuthentication);
                    }
                }

                // Covers null responses and failures that carry none of the error codes handled
                // above.
                if (!errorDisplayed && (response == null || !response.Success))
                {
                    ShowToast(callingActivity, AlertMessage.ConnectionFailure);
                }

                // Skipped while the password prompt is open, because the prompt's confirm or
                // cancel path reports the result instead.
                if (!showingPasswordPrompt)
                    onCompleteCallback?.Invoke(response);
            }, (ex, error) =>
            {
                Log.Error($"Could not login via API PerformMemberLoginExternalProvider ({ex?.Message}).", ex?.ToString());
                var response = new LoginAppApiResponse() { Errors = new List<ErrorCode>() };
                response.Errors.Add(ErrorCode.GeneralException);
                // Transport failures report a synthetic GeneralException response after the user
                // dismisses the error dialog.
                ErrorDialog(callingActivity, AlertMessage.ConnectionFailure, () => onCompleteCallback?.Invoke(response));
            });
        }

        /// <summary>
        /// Opens the login screen with the forceShow extra and finishes the calling activity, so
        /// pressing back does not return to it.
        /// </summary>
        public static void GotoLogin(Activity callingActivity)
        {
            Intent myIntent = new Intent(callingActivity, typeof(LoginActivity));
            myIntent.PutExtra("forceShow", true);
            callingActivity.StartActivity(myIntent);
            callingActivity.Finish();
        }

        public static void GotoHome(Activity currentActivity)
        {
            Intent myIntent = new Intent(currentActivity, typeof(HomeActivity));
            // Starts the home screen without finishing the caller, so the caller stays on the back
            // stack.
            currentActivity.StartActivity(myIntent);
        }

        public static void GotoSplash(Activity parentActivity)
        {
            Intent myIntent = new Intent(parentActivity, typeof(SplashActivity));
            parentActivity.StartActivity(myIntent);
        }

        /// <summary>
        /// In the container build it first restores the container key, clears the within-container
        /// flag and re-authenticates as the container app; the activity starts without waiting for
        /// that login. ClearTop with SingleTop brings an existing container home instance forward
        /// and removes the activities above it.
        /// </summary>
        public static void GotoContainerHome(Activity parentActivity, bool freshStart = false)
        {
            if (IsContainerApp)
            {
                APPLICATION_KEY = CONTAINER_APPLICATION_KEY;
                AppLoadedWithinContainer = false;
                ResetToContainerSession(parentActivity);
            }

            Intent myIntent = new Intent(parentActivity, typeof(ContainerHomeActivity));
            myIntent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            parentActivity.StartActivity(myIntent);
        }

        /// <summary>
        /// Passes the auto-login URL and a fixed title as intent extras to the container home
        /// activity, without the ClearTop flags that GotoContainerHome sets.
        /// </summary>
        public static void LoadVendorAdmin(Activity activity, string autoLoginUrl)
        {
            Intent myIntent = new Intent(activity, typeof(ContainerHomeActivity));
            myIntent.PutExtra("url", autoLoginUrl);
            myIntent.PutExtra("title", "My NORVINOR");
            activity.StartActivity(myIntent);
        }

        /// <summary>
        /// Re-authenticates with no key and no preview password, so the request uses whatever
        /// APPLICATION_KEY currently holds. onCompleteCallback runs only when that login succeeds.
        /// </summary>
        public static void ResetToContainerSession(Activity callingActivity, Action onCompleteCallback = null)
        {
            try
            {
                PerformAppAuthentication(callingActivity, null, null, (response) =>
                {
                    if (response != null && response.Success)
                        onCompleteCallback?.Invoke();
                });
            }
            catch (Exception e)
            {
                Log.Error("Could not ResetToContainerSession.", e.ToString());
            }
        }

        /// <summary>
        /// Marks the current app settings logged out in memory and re-authenticates without a
        /// member; this method itself writes nothing to preferences.
        /// </summary>
        public static void LogoutMember(Activity callingActivity, Action onCompleteCallback = null)
        {
            try
            {
                if (APP_SETTINGS != null)
                    APP_SETTINGS.IsLoggedIn = false;

                ResetToContainerSession(callingActivity, onCompleteCallback);
            }
            catch (Exception e)
            {
                Log.Error("Could not logout member.", e.ToString());
            }
        }

        /// <summary>
        /// Logs out the current app without a callback, so onCompleteCallback is not used. It then
        /// clears the login and authorisation flags on the entry for the given key and saves the
        /// whole list. If no entry has that key, only the current app is logged out.
        /// </summary>
        public static void LogoutMemberByApplicationKey(Activity callingActivity, string applicationKey, Action onCompleteCallback = null)
        {
            try
            {
                LogoutMember(callingActivity);

                var appDetails = GetAppSettingsByApplicationKey(applicationKey);
                if (appDetails != null)
                {
                    appDetails.IsLoggedIn = false;
                    appDetails.IsAuthorised = false;
                    UpdateAppSettingPrefs();
                }
            }
            catch (Exception e)
            {
                Log.Error("Could not logout member.", e.ToString());
            }
        }

        /// <summary>
        /// After app-only re-authentication succeeds, apps that require login on startup go
        /// straight to the login screen; otherwise the caller's callback runs. If re-authentication
        /// fails, neither happens.
        /// </summary>
        public static void Logout(Activity callingActivity, Action onLogoutCallback = null)
        {
            LogoutMember(callingActivity, () =>
            {
                if (PROMPT_LOGIN_ON_STARTUP)
                {
                    GotoLogin(callingActivity);
                }
                else
                    onLogoutCallback?.Invoke();
            });
        }

        /// <summary>
        /// Shows an email and password login dialog. Unlike ShowPromptPasswordDialog it does not
        /// post to the UI thread, so it must be called on the UI thread. A call while either
        /// login-style dialog is open does nothing.
        /// </summary>
        public static void ShowLoginDialog(Activity currentActivity, Action<LoginAppApiResponse> onLoginCallback = null)
        {
            if (!showingLoginDialog)
            {
                showingLoginDialog = true;

                var dialogView = currentActivity.LayoutInflater.Inflate(Resource.Layout.LoginDialogPart, null);

                var emailAddressEntry = dialogView.FindViewById<EditText>(Resource.Id.login_dialog_email_entry);
                var passwordEntry = dialogView.FindViewById<EditText>(Resource.Id.login_dialog_password_entry);

                var builder = new AlertDialog.Builder(currentActivity)
                .SetView(dialogView)
                .SetCancelable(false)
                .SetPositiveButton("Login", (EventHandler<DialogClickEventArgs>)null) // See below for setting it up to 'not' dismiss the dialog
                .SetNegativeButton("Cancel", (EventHandler<DialogClickEventArgs>)null); // See below for setting it up to 'not' dismiss the dialog;
                var dialog = builder.Create();
                dialog.Show();

                var yesButton = dialog.GetButton((int)DialogButtonType.Positive);
                var noButton = dialog.GetButton((int)DialogButtonType.Negative);

                yesButton.Click += async (sender, args) =>
                {
                    bool formErrors = false;

                    var validEmail = RegexHelper.EmailAddress.IsMatch(emailAddressEntry.Text);
                    // Only the email field is validated; a failed check shows an alert and leaves
                    // the login dialog open.
                    if (string.IsNullOrEmpty(emailAddressEntry.Text) || !validEmail)
                    {
                        formErrors = true;
                        AlertDialog(currentActivity, "Error", "Please enter a valid email address.", AlertType.Failure);
                    }

                    if (formErrors)
                        return;

                    // The typed password is sent with the crypted flag false, unlike the saved
                    // login that AuthenticateApp replays with it true.
                    var loginRequest = new LoginAppApiRequest(APPLICATION_KEY, AppLoadedWithinContainer, null, APP_VERSION, GetUniqueDeviceID(), "Android", GetDeviceType(), emailAddressEntry.Text, passwordEntry.Text, true, false);
                    // The response is awaited and reported here; the success handler passed in
                    // only stores the login.
                    LoginAppApiResponse loginResponse = await MobileApp.Android.Services.ApiHelper.AccountApiService.PerformLogin(loginRequest, (response) =>
                    {
                        if (response != null && response.Success)
                            ProcessLoginAndroid(loginRequest, response);
                    },
                    (ex, error) =>
                    {
                        Log.Error($"Could not login via API from ShowLoginDialog ({ex?.Message}).", ex?.ToString());
                        var response = new LoginAppApiResponse() { Errors = new List<ErrorCode>() };
                        response.Errors.Add(ErrorCode.GeneralException);
                        ErrorDialog(currentActivity, AlertMessage.ConnectionFailure, () => onLoginCallback?.Invoke(response));
                    });

                    // On success the toast greets the member by the stored first name and the
                    // dialog closes; on any failure the dialog stays open for another attempt.
                    if (loginResponse != null && loginResponse.Success)
                    {
                        ShowToast(currentActivity, AlertMessage.LoginSuccess, APP_SETTINGS.MemberFirstName);
                        dialog.Dismiss();
                    }
                    else if (loginResponse != null && loginResponse.Errors.Any(y => y == ErrorCode.NotFound))
                        ShowToast(currentActivity, AlertMessage.LoginFailureAuthentication);
                    else
                        ShowToast(currentActivity, AlertMessage.ConnectionFailure);

                    onLoginCallback?.Invoke(loginResponse);

                    // Cleared after every attempt, so the guard no longer blocks a second login
                    // dialog while this one stays open after a failure.
                    showingLoginDialog = false;
                };

                noButton.Click += (sender, args) =>
                {
                    dialog.Dismiss();
                    showingLoginDialog = false;
                };
            }
        }

        /// <summary>
        /// Prompts for a password. It shares the showingLoginDialog guard, so it does nothing while
        /// a login dialog is open. Confirm does not close the dialog; it hands the dialog to
        /// onConfirmCallback so the caller decides when to dismiss it.
        /// </summary>
        public static void ShowPromptPasswordDialog(Activity currentActivity, Action<AlertDialog, string> onConfirmCallback = null, Action<AlertDialog> onCancelCallback = null)
        {
            if (!showingLoginDialog)
            {
                currentActivity.RunOnUiThread(() =>
                {
                    showingLoginDialog = true;

                    var dialogView = currentActivity.LayoutInflater.Inflate(Resource.Layout.PromptPasswordPart, null);
                    var passwordEntry = dialogView.FindViewById<EditText>(Resource.Id.login_dialog_password_entry);

                    var builder = new AlertDialog.Builder(currentActivity)
                    .SetView(dialogView)
                    .SetCancelable(false)
                    .SetPositiveButton("Confirm", (EventHandler<DialogClickEventArgs>)null) // See below for setting it up to 'not' dismiss the dialog
                    .SetNegativeButton("Cancel", (EventHandler<DialogClickEventArgs>)null); // See below for setting it up to 'not' dismiss the dialog;
                    var dialog = builder.Create();
                    dialog.Show();
                    var yesButton = dialog.GetButton((int)DialogButtonType.Positive);
                    var noButton = dialog.GetButton((int)DialogButtonType.Negative);

                    yesButton.Click += (sender, args) =>
                    {
                        bool formErrors = false;
                        // An empty password shows an alert and keeps the prompt open without
                        // calling back.
                        if (string.IsNullOrEmpty(passwordEntry.Text))
                        {
                            formErrors = true;
                            AlertDialog(currentActivity, "Error", "Please enter your email password.", AlertType.Failure);
                        }

                        if (formErrors)
                            return;

                        onConfirmCallback?.Invoke(dialog, passwordEntry.Text);
                        // The guard is cleared as soon as the password is handed over, while the
                        // dialog may still be visible waiting for the caller to dismiss it.
                        showingLoginDialog = false;
                    };

                    noButton.Click += (sender, args) =>
                    {
                        // Cancel closes the prompt itself before telling the caller.
                        dialog.Dismiss();
                        onCancelCallback?.Invoke(dialog);
                        showingLoginDialog = false;
                    };
                });
            }
        }

        /// <summary>
        /// Maps an AlertMessage to fixed text and shows it through AlertDialog titled Error, so it
        /// shares that method's single-dialog guard. Codes without a case fall back to the generic
        /// action-failure text. AppDeleted is shown without the error icon.
        /// </summary>
        public static void ErrorDialog(Activity currentActivity, AlertMessage message, Action onDismissCallback = null, string title = "Message")
        {
            string msg = null;
            AlertType alertType = AlertType.Failure;
            switch (message)
            {
                case AlertMessage.ConnectionFailure: msg = "Could not connect to server.\n\nPlease check you have access to the Internet or try again soon."; break;
                case AlertMessage.AppLoadFailure: msg = "Could not load app information. Please try again soon."; break;
                case AlertMessage.HomeScreenLoadFailure: msg = "Could not load the home screen.\n\nOur server may be temporarily unavailable, please try again soon."; break;
                case AlertMessage.RegisterIDAlreadyExists: msg = "An account with this email address already exists.\n\nPlease choose another."; break;
                case AlertMessage.PageLoadFailure: msg = "Could not load the requested page.\n\nOur server may be temporarily unavailable, please try again soon."; break;
                case AlertMessage.ActionFailure: msg = "Could not perform the requested action.\n\nOur server may be temporarily unavailable, please try again soon."; break;
                case AlertMessage.InvalidUsername: msg = "Please enter a valid Username."; break;
                case AlertMessage.AppDeleted: msg = "This app has been deleted."; alertType = AlertType.None; break;
                case AlertMessage.InvalidPassword: msg = "The specified Password was incorrect."; break;
            }
            // Reached for any code not listed in the switch, including toast-only codes such as
            // LoginFailureAuthentication.
            msg = msg ?? "Could not perform the requested action.\n\nOur server may be temporarily unavailable, please try again soon.";
            Log.Error(msg);
            AlertDialog(currentActivity, "Error", msg, alertType, onDismissCallback);
        }

        /// <summary>
        /// Maps toast-style codes to text; LoginSuccess and OAuthProviderError insert extraData
        /// into their message. Codes without a case leave msg null. The toast is posted to the UI
        /// thread, so this can be called from background callbacks.
        /// </summary>
        public static void ShowToast(Activity currentActivity, AlertMessage message, string extraData = null, ToastLength toastLength = ToastLength.Short)
        {
            string msg = null;
            switch (message)
            {
                case AlertMessage.LoginSuccess: msg = $"Welcome back {extraData}!"; break;
                case AlertMessage.LoginFailureAuthentication: msg = "Please verify your account credentials and try again."; break;
                case AlertMessage.ConnectionFailure: msg = "Error connecting to server, please try again in a few minutes."; break;
                case AlertMessage.OAuthProviderError: msg = $"{extraData} could not be contacted at this time. The login service may be experiencing technical difficulties."; break;
                case AlertMessage.EmailNotApproved: msg = "Your email address has not been verified yet. Please check your email and try again."; break;
            }

            Log.Info(msg);
            currentActivity.RunOnUiThread(() =>
            {
                Toast.MakeText(currentActivity, msg, toastLength).Show();
            });
        }

        /// <summary>
        /// Free-text toast variant; logs the text and posts the toast to the UI thread.
        /// </summary>
        public static void ShowToast(Activity currentActivity, string msg, ToastLength toastLength = ToastLength.Short)
        {
            Log.Info(msg);
            currentActivity.RunOnUiThread(() =>
                        Toast.MakeText(currentActivity, msg, toastLength).Show()
            );
        }

        /// <summary>
        /// Fades a view in or out. The view is first made visible at full alpha so a fade-out is
        /// seen. When the animation ends, the final visibility is applied and the animation
        /// cleared, so the alpha held by FillAfter no longer applies. Below API 13 it only switches
        /// visibility.
        /// </summary>
        public static void ShowViewTransition(ViewGroup view, bool show, int duration = 150)
        {
            if ((int)Build.VERSION.SdkInt >= 13)
            {
                view.Visibility = ViewStates.Visible; // To cater for QualifiedFansFragmentPart table view visibility flickering out
                view.Alpha = 1f;
                var alphaAnim = new global::Android.Views.Animations.AlphaAnimation(show ? 0f : 1f, show ? 1f : 0f);
                alphaAnim.Duration = duration;
                alphaAnim.FillAfter = true;
                alphaAnim.AnimationEnd += (s, a) =>
                {
                    view.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
                    view.ClearAnimation();
                };
                view.StartAnimation(alphaAnim);
            }
            else
            {
                view.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>
        /// Divides by screen density and truncates toward zero: 300 pixels at density 2.625 gives
        /// 114.28, returned as 114.
        /// </summary>
        public static int ConvertPixelsToDp(float pixelValue)
        {
            return (int)(pixelValue / App.Context.Resources.DisplayMetrics.Density);
        }

        // ** START MEMORY CACHE HELPERS ***

        public static AppApiPage GetAppPageFromStore(Guid uniqueID)
        {
            // Looks up a page anywhere in the cached page tree by its unique id.
            return getAppPageFromStore(uniqueID, null);
        }

        public static AppApiPage GetAppPageFromStore(string pageTypeCode)
        {
            // Looks up a page anywhere in the cached page tree by its page type code.
            return getAppPageFromStore(null, pageTypeCode);
        }

        /// <summary>
        /// Breadth-first search of the cached page tree. It checks every page on one level; if none
        /// matches, it replaces the list with all their child pages and repeats until a match or an
        /// empty level. The id wins when both keys are given. SingleOrDefault throws if two pages
        /// on the same level match.
        /// </summary>
        private static AppApiPage getAppPageFromStore(Guid? uniqueID, string pageTypeCode)
        {
            AppApiPage page = null;
            var ar = API_PAGE_DATA;
            bool done = false;
            while (page == null && !done)
            {
                if (uniqueID.HasValue)
                    page = ar.SingleOrDefault(x => x.UniqueID == uniqueID);
                else if (pageTypeCode != null)
                    page = ar.SingleOrDefault(x => x.PageTypeCode == pageTypeCode);

                if (page == null)
                {
                    ar = ar.SelectMany(x => x.ChildPages).ToList();
                    // done is set once a level has no children left, which ends the loop with page
                    // still null.
                    done = !ar.Any();
                }
            }
            return page;
        }

        /// <summary>
        /// Searches only the flat cached list of loyalty programs; returns null when nothing
        /// matches.
        /// </summary>
        public static AppApiLoyaltyProgram GetLoyaltyProgramFromStore(Guid uniqueID)
        {
            AppApiLoyaltyProgram page = null;
            page = API_LOYALTY_PROGRAMS_DATA.SingleOrDefault(x => x.UniqueID == uniqueID);
            return page;
        }

        /// <summary>
        /// Searches only the flat cached list of offers; returns null when nothing matches.
        /// </summary>
        public static AppApiOffer GetOfferFromStore(Guid uniqueID)
        {
            AppApiOffer page = null;
            page = API_OFFERS_DATA.SingleOrDefault(x => x.UniqueID == uniqueID);
            return page;
        }

        // ** END MEMORY CACHE HELPERS ***
        public static void SelectRadioButtonIndex(RadioGroup radioGroup, int index)
        {
            // An index out of range makes GetChildAt return null, and the resulting exception is
            // swallowed, so the current selection stays unchanged.
            try
            {
                radioGroup.Check(radioGroup.GetChildAt(index).Id);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// With nothing checked the checked id is -1, FindViewById finds no view, IndexOfChild
        /// gives -1, and the method returns null.
        /// </summary>
        public static int? GetSelectedRadioButtonIndex(RadioGroup radioGroup)
        {
            var radioButtonID = radioGroup.FindViewById(radioGroup.CheckedRadioButtonId);
            var idx = radioGroup.IndexOfChild(radioButtonID);
            return idx != -1 ? idx : (int?)null;
        }

        /// <summary>
        /// Weighted luma scaled to 0 to 1; values below 0.65 count as dark. Pure red gives 0.299,
        /// which is dark; white gives 1.0, which is light; mid grey 128,128,128 gives about 0.50,
        /// which is dark.
        /// </summary>
        public static bool IsColorDark(int color)
        {
            // https://stackoverflow.com/questions/24260853/check-if-color-is-dark-or-light-in-android
            double brightness = (0.299 * Color.GetRedComponent(color) + 0.587 * Color.GetGreenComponent(color) + 0.114 * Color.GetBlueComponent(color)) / 255;
            if (brightness < 0.65)
                return true; // It's a dark color
            else
                return false; // It's a light color
        }

        /// <summary>
        /// The topic type only chooses the label for the verbose log line. Registration is sent
        /// only when Firebase already has an instance token; otherwise nothing is registered here.
        /// Errors are logged and swallowed.
        /// </summary>
        public static void SetupPushNotifications(Guid? applicationKey, string topicArn, SessionTopicType topicType)
        {
            string typeStr = "GLOBAL";
            if (topicType == SessionTopicType.ContainerApp) typeStr = "CONTAINER APP";
            else if (topicType == SessionTopicType.DependentApp) typeStr = "DEPENDENT APP";
            else if (topicType == SessionTopicType.StandaloneApp) typeStr = "STANDALONE";
            else if (topicType == SessionTopicType.ClientAdmin) typeStr = "CLIENT ADMIN";
            Log.PushNotification("*** REGISTERING FOR PUSH NOTIFICATIONS (" + typeStr + ") ***", null, AppLoggingLevel.Verbose);

            try
            {
                if (!string.IsNullOrEmpty(FirebaseInstanceId.Instance.Token))
                    AppFirebaseIIDService.SendRegistrationToServer(applicationKey, topicArn, FirebaseInstanceId.Instance.Token);
            }
            catch (Exception e)
            {
                Log.Error("Error setting up push notifications.", e.ToString());
            }
        }

        /// <summary>
        /// Applies the shared hex colours. A GradientDrawable background is recoloured in place so
        /// its shape is kept; any other background is replaced with a flat colour. An empty colour
        /// string leaves that part unchanged.
        /// </summary>
        public static void SetVendorButtonColour(Button button)
        {
            if (button == null) return;
            var buttonBackground = button.Background;
            if (buttonBackground is GradientDrawable)
            {
                if (!string.IsNullOrEmpty(BUTTON_BG_COLOR))
                    ((GradientDrawable)buttonBackground).SetColor(global::Android.Graphics.Color.ParseColor(BUTTON_BG_COLOR));
                if (!string.IsNullOrEmpty(BUTTON_TEXT_COLOR))
                    button.SetTextColor(global::Android.Graphics.Color.ParseColor(BUTTON_TEXT_COLOR));
            }
            else
            {
                if (!string.IsNullOrEmpty(BUTTON_BG_COLOR))
                    button.SetBackgroundColor(global::Android.Graphics.Color.ParseColor(BUTTON_BG_COLOR));
                if (!string.IsNullOrEmpty(BUTTON_TEXT_COLOR))
                    button.SetTextColor(global::Android.Graphics.Color.ParseColor(BUTTON_TEXT_COLOR));
            }
        }

        /// <summary>
        /// Acts only on GradientDrawable backgrounds; any other button is left untouched, text
        /// colour included.
        /// </summary>
        public static void SetButtonColour(Button button, global::Android.Graphics.Color backgroundColor, global::Android.Graphics.Color textColor)
        {
            if (button == null) return;
            var buttonBackground = button.Background;
            if (buttonBackground is GradientDrawable)
            {
                ((GradientDrawable)buttonBackground).SetColor(backgroundColor);
                button.SetTextColor(textColor);
            }
        }

        /// <summary>
        /// Saves the image view's bitmap as a PNG in the app-specific Downloads directory on
        /// external storage and returns a file Uri for it. Non-bitmap drawables and any write
        /// failure return null.
        /// </summary>
        public static global::Android.Net.Uri GetLocalBitmapUri(global::Android.Content.Context context, ImageViewAsync imageView)
        {
            global::Android.Graphics.Drawables.Drawable drawable = imageView.Drawable;
            Bitmap bmp = null;
            if (drawable is BitmapDrawable)
            {
                bmp = ((BitmapDrawable)imageView.Drawable).Bitmap;
            }
            else
            {
                return null;
            }

            global::Android.Net.Uri bmpUri = null;
            try
            {
                // Use methods on Context to access package-specific directories on external storage. 
                // This way, you don't need to request external read/write permission.
                string imgPath = System.IO.Path.Combine(context.GetExternalFilesDir(Environment.DirectoryDownloads).AbsolutePath, "share_" + DateTime.Now.Ticks + ".png");
                var stream = new FileStream(imgPath, FileMode.Create);
                // PNG is lossless, so the quality value 100 has no effect on the output.
                bmp.Compress(Bitmap.CompressFormat.Png, 100, stream);
                stream.Close();
                bmpUri = global::Android.Net.Uri.Parse("file://" + imgPath);
            }
            catch (Exception)
            {
                return null;
            }
            return bmpUri;
        }

        /// <summary>
        /// Opens the system chooser for a plain-text send, so the user picks the target app.
        /// </summary>
        public static void ShareContent(Activity callingActivity, string text)
        {
            global::Android.Content.Intent sharingIntent = new global::Android.Content.Intent();
            sharingIntent.SetAction(global::Android.Content.Intent.ActionSend);
            sharingIntent.PutExtra(global::Android.Content.Intent.ExtraText, text);
            sharingIntent.SetType("text/plain");
            callingActivity.StartActivity(global::Android.Content.Intent.CreateChooser(sharingIntent, "Share via..."));
        }

        /// <summary>
        /// Runs on a thread-pool thread and is skipped when there is no access token. It waits a
        /// few seconds for a location fix, then sends the statistic with whatever location is
        /// known, which may still be null. The caller never sees the result.
        /// </summary>
        public static void RegisterStatisticAction(StatisticActionType actionType, Guid? pageUniqueID = null)
        {
            System.Threading.ThreadPool.QueueUserWorkItem(async o =>
            {
                if (ACCESS_TOKEN != null)
                {
                    int secs = 5;
                    // i runs from 0 to 50, so without a fix there are 51 checks and 51 sleeps of
                    // 100 ms, about 5.1 seconds in total.
                    for (int i = 0; i <= secs * 10; i++)
                    {
                        if (App.Current.CurrentLatLng != null)
                            break;
                        System.Threading.Thread.Sleep(100);
                    }

                    var latLng = App.Current.CurrentLatLng;
                    var response = MobileApp.Android.Services.ApiHelper.AppApiService.RegisterStatisticAction(new RegisterStatisticActionApiRequest(actionType, pageUniqueID, latLng));
                }
            });
        }

        /// <summary>
        /// Runs after every successful login. It derives button text colours from the shared
        /// background colours and writes app-level values to preferences. It then adds or updates
        /// this app in ALL_APPS_SETTINGS and, for member logins, copies the member details onto it.
        /// One editor collects all edits, and UpdateAppSettingPrefs commits it at the end.
        /// </summary>
        public static void ProcessLoginAndroid(LoginAppApiRequest request, LoginAppApiResponse response)
        {
            // Check whether any custom colours are too dark or light for our system
            CUSTOM_BACKGROUND_COLOR_ISDARK = IsColorDark(global::Android.Graphics.Color.ParseColor(CUSTOM_BACKGROUND_COLOR).ToArgb());
            // Each button text colour contrasts with the background it sits on: a secondary
            // background of #202020 has a brightness of about 0.13, which is dark, so
            // BUTTON_TEXT_COLOR becomes white.
            CUSTOM_BACKGROUND_COLOR_SECONDARY_ISDARK = IsColorDark(global::Android.Graphics.Color.ParseColor(CUSTOM_BACKGROUND_COLOR_SECONDARY).ToArgb());
            BUTTON_TEXT_COLOR = CUSTOM_BACKGROUND_COLOR_SECONDARY_ISDARK ? "#FFFFFF" : "#000000";
            BUTTON_TEXT_COLOR_SECONDARY = CUSTOM_BACKGROUND_COLOR_ISDARK ? "#FFFFFF" : "#000000";

            // The same private preferences file is used by UpdateAppSettingPrefs, and passing this
            // editor there commits these values and the apps list together.
            var prefs = App.Context.GetSharedPreferences("norvinor", FileCreationMode.Private);
            var prefEditor = prefs.Edit();

            prefEditor.PutString("appTitle", APPLICATION_TITLE);
            prefEditor.PutInt("appLoggingLevel", (int)APP_LOGGING_LEVEL);
            prefEditor.PutString("snsTopicArn", AMAZON_SNS_TOPIC_ARN_STANDALONE_APP);
            prefEditor.PutString("snsEndpointArn", AMAZON_SNS_ENDPOINT_ARN);
            prefEditor.PutString("vendorLogoImageUrl", VENDOR_LOGO_IMAGE_URL);
            prefEditor.PutString("loginBackdropImageUrl", LOGIN_BACKDROP_IMAGE_URL);
            prefEditor.PutBoolean("promptLoginOnStartup", PROMPT_LOGIN_ON_STARTUP);
            prefEditor.PutBoolean("promptLoginOnStartupAllowSkip", PROMPT_LOGIN_ON_STARTUP_ALLOW_SKIP);

            // Determine login type (for future logins with this app)
            string loginType = null;
            // loginType stays null for app-only logins; a member login counts as oauth when the
            // request carried an external token, otherwise as email. AuthenticateApp later reads
            // this to decide how to replay the login.
            if (response.MemberLoggedIn)
            {
                if (!string.IsNullOrEmpty(request.OAuthExternalAccessToken))
                {
                    loginType = "oauth";
                }
                else
                    loginType = "email";
            }

            // Update list of access logged in app access tokens
            var appDetails = ALL_APPS_SETTINGS.SingleOrDefault(x => x.ApplicationKey == response.ApplicationKey);
            // Adds or updates by application key; SingleOrDefault throws if the list ever holds
            // the same key twice.
            if (appDetails != null)
            {
                appDetails.ApplicationKey = response.ApplicationKey;
                appDetails.IsAuthorised = true;
                appDetails.AppTitle = response.AppTitle;
            }
            else
            {
                ALL_APPS_SETTINGS.Add(new AppSetting(response.ApplicationKey, true, response.AppTitle));
            }

            // Loop through all found saved apps and update login details
            if (response.MemberLoggedIn)
            {
                // Updates this app and every app already marked logged in, so one member login is
                // shared across them. Only authorised apps keep the details; any other app in the
                // set ends with IsLoggedIn false, salutation None and all member fields null.
                foreach (var app in ALL_APPS_SETTINGS.Where(x => x.ApplicationKey == response.ApplicationKey || x.IsLoggedIn))
                {
                    app.IsLoggedIn = app.IsAuthorised && response.MemberLoggedIn;
                    app.LoginType = app.IsAuthorised ? loginType : null;
                    app.OAuthProvider = app.IsAuthorised ? request.OAuthProvider : null;
                    app.OAuthExternalAccessToken = app.IsAuthorised ? request.OAuthExternalAccessToken : null;
                    app.Username = app.IsAuthorised ? request.Username : null;
                    app.CryptedPassword = app.IsAuthorised ? response.CryptedPassword : null;
                    app.MemberSalutation = app.IsAuthorised ? response.ContactSalutation : Salutation.None;
                    app.MemberFirstName = app.IsAuthorised ? response.ContactFirstName : null;
                    app.MemberLastName = app.IsAuthorised ? response.ContactLastName : null;
                    app.MemberPhoneNumber = app.IsAuthorised ? response.ContactPhoneNumber : null;
                    app.MemberPostcode = app.IsAuthorised ? response.ContactPostcode : null;
                }
            }

            UpdateAppSettingPrefs(prefEditor);
        }

        /// <summary>
        /// Serialises the whole ALL_APPS_SETTINGS list to JSON under one key and commits
        /// synchronously; with no editor given it opens its own on the same preferences file.
        /// </summary>
        public static void UpdateAppSettingPrefs(ISharedPreferencesEditor prefEditor = null)
        {
            if (prefEditor == null)
            {
                var prefs = App.Context.GetSharedPreferences("norvinor", FileCreationMode.Private);
                prefEditor = prefs.Edit();
            }
            prefEditor.PutString("appsSettings", JsonConvert.SerializeObject(ALL_APPS_SETTINGS));
            prefEditor.Commit();
        }

        /// <summary>
        /// Loads the home payload and replaces the shared caches for pages, loyalty programs,
        /// offers, messages, menus, header flags and fonts. successCallback runs only after every
        /// field is stored. A failed response or exception shows the home-screen error dialog,
        /// except the exception raised once the activity state has been saved, which is ignored.
        /// </summary>
        public static async Task FetchAppData(Activity callingActivity, Action successCallback = null)
        {
            try
            {
                // Fetch tiles
                var response = await MobileApp.Android.Services.ApiHelper.AppApiService.GetHome(new GetDashboardAppApiRequest());
                if (response != null && response.Success)
                {
                    API_PAGE_DATA = response.Pages;
                    API_LOYALTY_PROGRAMS_DATA = response.LoyaltyPrograms;
                    API_OFFERS_DATA = response.Offers;
                    API_MESSAGES_DATA = response.Messages;
                    // A null message list becomes empty, so later readers of API_MESSAGES_DATA
                    // need no null check.
                    if (API_MESSAGES_DATA == null) API_MESSAGES_DATA = new List<AppApiMessage>();
                    // Announcements are the messages flagged as announcements whose ids are not
                    // among the read messages of the same list, so only unread ones remain. A null
                    // Messages list makes this null even though API_MESSAGES_DATA was just set to
                    // empty.
                    API_MESSAGE_ANNOUNCEMENTS_DATA = response.Messages?.Where(x => x.IsAnnouncement && !API_MESSAGES_DATA.Where(y => y.HasRead).Select(y => y.UniqueID).Contains(x.UniqueID)).ToList();
                    API_MENU_DATA = response.Menus;
                    TOP_RIGHT_ICON_VISIBLE = response.TopRightIconVisible;
                    MESSAGING_VISIBLE = response.UsesMessaging;
                    ALERTS_VISIBLE = response.AlertsVisible;
                    ALERTS_COUNT = response.AlertsCount;
                    // Each font value is overwritten on every fetch, so a null from the server
                    // clears the previous or default value to an empty string.
                    CUSTOM_PRIMARY_FONT = response.PrimaryAppFont != null ? response.PrimaryAppFont : string.Empty;
                    CUSTOM_PRIMARY_FONT_FILENAME = response.PrimaryAppFontFilename != null ? response.PrimaryAppFontFilename : string.Empty;
                    CUSTOM_SECONDARY_FONT = response.SecondaryAppFont != null ? response.SecondaryAppFont : string.Empty;
                    CUSTOM_SECONDARY_FONT_FILENAME = response.SecondaryAppFontFilename != null ? response.SecondaryAppFontFilename : string.Empty;

                    successCallback?.Invoke();
                }
                else
                    ErrorDialog(callingActivity, AlertMessage.HomeScreenLoadFailure);
            }
            catch (Exception ex)
            {
                // Matched by exact message text; any other exception is logged and reported by
                // dialog.
                if (ex.Message == "Can not perform this action after onSaveInstanceState")
                {
                    // Ignore, the user has probably pressed Back to close activity before async HTTP call has ended.
                }
                else
                {
                    ErrorDialog(callingActivity, AlertMessage.HomeScreenLoadFailure);
                    Log.Error("FetchAppData", ex.ToString());
                }
            }
        }

        /// <summary>
        /// Refreshes the data, then starts a preload for every top-level page tile and every menu
        /// icon that has an image, and waits for all of them. Child pages are not included.
        /// </summary>
        public static async Task LoadAndCacheHomeScreenTiles(Activity callingActivity)
        {
            // FetchAppData catches its own errors, so after a failure this continues with whatever
            // is already cached; API_PAGE_DATA and API_MENU_DATA must not be null at this point.
            await FetchAppData(callingActivity);

            // Start downloading tile image files
            var downloadTasks = new List<Task>();
            foreach (var appApiPage in API_PAGE_DATA)
                downloadTasks.Add(Task.Run(() => downloadImage(appApiPage.TileImageUrl)));

            // Start downloading menu icons
            foreach (var appApiMenu in API_MENU_DATA)
            {
                foreach (var appApiMenuItem in appApiMenu.MenuItems.Where(x => !string.IsNullOrEmpty(x.IconImage)))
                    downloadTasks.Add(Task.Run(() => downloadImage(appApiMenuItem.IconImage)));
            }

            // Completes only when every preload has finished.
            await Task.WhenAll(downloadTasks.ToArray());
        }

        /// <summary>
        /// sem limits preloads to 20 at a time; further calls block their thread in Wait until a
        /// running preload releases a slot.
        /// </summary>
        private static async Task downloadImage(string url)
        {
            sem.Wait();
            await CacheHelper.PreloadImageFromUrlAsync(url);
            sem.Release();
        }

        public static string GetUniqueDeviceID()
        {
            // The hardware serial is sent as the device id in every login request built in this
            // class.
            return Build.Serial;
        }

        /// <summary>
        /// Avoids repeating the maker's name: manufacturer "Maker" with model "Maker X1" returns
        /// "Maker X1", while model "X1" returns "Maker X1" built from both. The prefix check is
        /// case-sensitive.
        /// </summary>
        public static string GetDeviceType()
        {
            string manufacturer = Build.Manufacturer;
            string model = Build.Model;
            if (model.StartsWith(manufacturer))
            {
                return model;
            }
            else
            {
                return manufacturer + " " + model;
            }
        }

        /// <summary>
        /// Wires the like, share and comment buttons of the current activity for a page; a null
        /// page leaves them untouched. Handlers are added with +=, so calling this twice on the
        /// same views runs each handler twice per tap.
        /// </summary>
        public static void SetupPageActionsBar(Activity callingActivity, AppApiPage page, Action likePageCallback, Action openCommentCallback)
        {
            if (page == null) return;

            Button buttonLike = callingActivity.FindViewById<Button>(Resource.Id.page_like_btn);
            TextViewExtensions.SetTypeFace(buttonLike, callingActivity, FontType.SecondaryFont, global::Android.Graphics.TypefaceStyle.Normal);
            buttonLike.Visibility = page.AllowLikes ? ViewStates.Visible : ViewStates.Gone;
            // The like button is hidden, and gets no handler, when the page does not allow likes.
            if (page.AllowLikes)
            {
                buttonLike.Click += (s, a) =>
                {
                    likePageCallback.Invoke();
                };
            }

            Button buttonShare = callingActivity.FindViewById<Button>(Resource.Id.page_share_btn);
            TextViewExtensions.SetTypeFace(buttonShare, callingActivity, FontType.SecondaryFont, global::Android.Graphics.TypefaceStyle.Normal);
            // Share always records a statistic for the page, then opens the chooser with the page
            // title, vendor name and share URL.
            buttonShare.Click += (s, a) =>
            {
                RegisterStatisticAction(StatisticActionType.DetailPageShared, page.UniqueID);
                MobileAppHelper.ShareContent(callingActivity, page.Title + " at " + VENDOR_NAME + " " + APP_SHARE_URL);
            };

            Button buttonComment = callingActivity.FindViewById<Button>(Resource.Id.page_comment_btn);
            TextViewExtensions.SetTypeFace(buttonComment, callingActivity, FontType.SecondaryFont, global::Android.Graphics.TypefaceStyle.Normal);
            // Comments need both the page setting and a page type that allows them; the click
            // handler is attached either way but can only fire while the button is visible.
            buttonComment.Visibility = (page.AllowComments && SharedMobileHelper.PageTypeAllowsComments(page.PageTypeCode)) ? ViewStates.Visible : ViewStates.Gone;
            buttonComment.Click += (s, a) =>
            {
                openCommentCallback.Invoke();
            };
        }

        /// <summary>
        /// Runs in two steps. Without a member login it opens the login screen as a popup for a
        /// result and returns. When called again with fromResult true and the member now logged in,
        /// it refreshes app data, reloads the page and opens comments. activity must be a
        /// PageDetailActivity, because it is cast in the callback.
        /// </summary>
        public async static void CommentPage(Activity activity, bool fromResult = false)
        {
            // Is user logged in?
            if (!fromResult && !APP_SETTINGS.IsLoggedIn)
            {
                // Get user to login
                Intent intent = new Intent(activity, typeof(LoginActivity));
                intent.PutExtra("asPopup", true);
                intent.PutExtra("promptMessage", "You must be logged in to perform this action.");
                intent.PutExtra("fromComment", true);
                activity.StartActivityForResult(intent, 0);
                return;
            }

            // If the login popup ended without a member login, nothing happens.
            if (APP_SETTINGS.IsLoggedIn)
            {
                await MobileAppHelper.FetchAppData(activity, () =>
                {
                    ((PageDetailActivity)activity).FetchData();

                    // Opens the comment view 500 ms after FetchData is called, through a Handler
                    // on the current thread.
                    new Handler().PostDelayed(() =>
                    {
                        ((PageDetailActivity)activity).OpenComment();
                    }, 500);
                });
            }
        }

        public static void UpdateNotificationCount(UpdateNotificationType updateNotificationType = UpdateNotificationType.Messages)
        {
            // Sends the update on a thread-pool thread and ignores the response, so callers are
            // not told whether it worked.
            Task.Run(async () =>
            {
                UpdateNotificationCountResponse response = await MobileApp.Android.Services.ApiHelper.AccountApiService.UpdateNotificationCount(new UpdateNotificationCountRequest(IsContainerApp, updateNotificationType));
            });
        }

        /// <summary>
        /// Switches the shared state to a dependent app inside the container: it clears cached
        /// pages, offers and loyalty programs, sets the key and the within-container flag, then
        /// authenticates. On success the caller continues and the loading dialog is left open for
        /// it; on failure the container key and flag are restored and the loading dialog is hidden.
        /// </summary>
        public static void LaunchApp(Activity parentActivity, string applicationKey, Action doneCallback = null)
        {
            if (parentActivity != null)
            {
                ShowLoading(parentActivity);
            }

            // Cleared before authenticating so lookups during the switch cannot return the
            // previous app's pages, offers or programs.
            API_PAGE_DATA = new List<AppApiPage>();
            API_OFFERS_DATA = new List<AppApiOffer>();
            API_LOYALTY_PROGRAMS_DATA = new List<AppApiLoyaltyProgram>();

            AppLoadedWithinContainer = true;
            APPLICATION_KEY = applicationKey;

            // Authenticate app and get data
            AuthenticateApp(parentActivity, applicationKey, null, (loginResponse) =>
            {
                // An OAuth Error string counts as failure even when Success is true, matching how
                // PerformAppAuthentication treats it.
                if (loginResponse != null && loginResponse.Success && string.IsNullOrEmpty(loginResponse.Error))
                {
                    if (doneCallback != null) doneCallback();
                }
                else
                {
                    // Reset to default container app key
                    APPLICATION_KEY = CONTAINER_APPLICATION_KEY;
                    AppLoadedWithinContainer = false;
                    ShowLoading(parentActivity, false);
                }
            });
        }

        public static void AuthenticateApp(Activity activity, Action<LoginAppApiResponse> doneCallback = null)
        {
            // Authenticates with the current APPLICATION_KEY and no preview password.
            AuthenticateApp(activity, null, null, doneCallback);
        }

        /// <summary>
        /// Chooses how to log in from the saved settings. With no member login it runs app-only
        /// authentication with the preview password; an email login replays the username and
        /// crypted password; an oauth login replays the provider and saved token. For a logged-in
        /// member with any other LoginType, no request is made and doneCallback never runs.
        /// </summary>
        public static void AuthenticateApp(Activity activity, string applicationKey, string previewPassword, Action<LoginAppApiResponse> doneCallback = null)
        {
            // Not logged in as member?
            if (APP_SETTINGS == null || !APP_SETTINGS.IsLoggedIn)
            {
                PerformAppAuthentication(activity, applicationKey, previewPassword, loginResponse =>
                {
                    if (doneCallback != null) doneCallback(loginResponse);
                });
            }
            else
            {
                // Get member details
                if (APP_SETTINGS.LoginType == "email")
                {
                    PerformMemberLogin(activity, applicationKey, APP_SETTINGS.Username, APP_SETTINGS.CryptedPassword, true, loginResponse =>
                    {
                        if (doneCallback != null) doneCallback(loginResponse);
                    });
                }
                else if (APP_SETTINGS.LoginType == "oauth")
                {
                    PerformMemberLoginExternalProvider(activity, applicationKey, APP_SETTINGS.OAuthProvider, APP_SETTINGS.OAuthExternalAccessToken, loginResponse =>
                    {
                        if (doneCallback != null) doneCallback(loginResponse);
                    }, null);
                }
            }
        }

        /// <summary>
        /// Asks the container API for the dependent app's notification topic and registers push
        /// with it; a failed response or empty topic skips registration.
        /// </summary>
        public static async void RegisterForContainerAppNotifications(Guid appUniqueID)
        {
            var response = await MobileApp.Android.Services.ApiHelper.ContainerAppApiService.GetTopicArnForNotifications(new GetSessionTopicArnRequest(ACCESS_TOKEN, appUniqueID, SessionTopicType.DependentApp));
            if (response != null && response.Success && !string.IsNullOrEmpty(response.TopicArn))
            {
                MobileAppHelper.SetupPushNotifications(appUniqueID, response.TopicArn, SessionTopicType.DependentApp);
            }
        }

        public static void DeleteNotificationChannel(Activity context, string channelId)
        {
            // Notification channels exist from Android 8.0 (API 26), and this call removes the
            // channel with the given id.
            var notifManager = (NotificationManager)context.GetSystemService(Service.NotificationService);
            notifManager.DeleteNotificationChannel(channelId);
        }

        // GEO LOCATION CODE
        public static async Task<Position> GetCurrentGPSPosition(Activity parentActivity, bool cached = false)
        {
            // Returns null when permission is denied, when geolocation is unavailable or switched
            // off, or on any exception, since the catch swallows everything. With cached true, a
            // last known fix is returned if there is one; otherwise it waits for a fresh fix.
            Position position = null;
            try
            {
                // Check device GPS permissions
                if (!await AskPermission(parentActivity, Plugin.Permissions.Abstractions.Permission.Location))
                    return null;

                IGeolocator locator = CrossGeolocator.Current;
                locator.DesiredAccuracy = DESIRED_ACCURACY;

                if (cached)
                {
                    // A cached fix is returned before the availability check below, so it can come
                    // back even when location is switched off.
                    position = await locator.GetLastKnownLocationAsync();
                    if (position != null)
                    {
                        return position;
                    }
                }

                if (!locator.IsGeolocationAvailable || !locator.IsGeolocationEnabled)
                {
                    return null;
                }

                // Waits up to 20 seconds; the null and false arguments pass no cancellation token
                // and do not request a heading.
                position = await locator.GetPositionAsync(TimeSpan.FromSeconds(20), null, false);
            }
            catch (Exception)
            {
            }

            if (position == null)
                return null;

            string output = string.Format("Time: {0} \nLat: {1} \nLong: {2} \nAltitude: {3} \nAltitude Accuracy: {4} \nAccuracy: {5} \nHeading: {6} \nSpeed: {7}",
                    position.Timestamp, position.Latitude, position.Longitude,
                    position.Altitude, position.AltitudeAccuracy, position.Accuracy, position.Heading, position.Speed);

            return position;
        }

        /// <summary>
        /// Reverse-geocodes the current position and returns the first address. It returns null
        /// when permission is denied, location is unavailable, no address is found, or any
        /// exception occurs. Permission is requested here and again inside GetCurrentGPSPosition.
        /// </summary>
        public static async Task<Address> GetCurrentAddressForPosition(Activity parentActivity, bool cached = false)
        {
            Address address = null;
            try
            {
                // Check device GPS permissions
                if (!await AskPermission(parentActivity, Plugin.Permissions.Abstractions.Permission.Location))
                    return null;

                IGeolocator locator = CrossGeolocator.Current;
                if (!locator.IsGeolocationAvailable || !locator.IsGeolocationEnabled)
                {
                    return null;
                }

                var pos = await GetCurrentGPSPosition(parentActivity, cached);
                var addresses = await locator.GetAddressesForPositionAsync(pos);
                if (addresses == null || !addresses.Any())
                {
                    return null;
                }

                address = addresses.FirstOrDefault();
            }
            catch (Exception)
            {
            }

            return address;
        }

        /// <summary>
        /// With an activity it asks for location permission first, reports the result through
        /// onPermission, and toggles tracking only when permission is granted. With a null activity
        /// it toggles tracking directly, without a permission check.
        /// </summary>
        public static async Task ToggleLocationTracking(Activity parentActivity, bool status, EventHandler<PositionEventArgs> positionChanged, EventHandler<PositionErrorEventArgs> positionError, Action<bool> onPermission = null)
        {
            if (parentActivity != null)
            {
                // Check device GPS permissions
                var permission = await AskPermission(parentActivity, Plugin.Permissions.Abstractions.Permission.Location);
                onPermission?.Invoke(permission);
                if (!permission)
                    return;

                await MobileApps.Common.LocationHelper.ToggleLocationTracking("android", status, positionChanged, positionError);
            }
            else
                await MobileApps.Common.LocationHelper.ToggleLocationTracking("android", status, positionChanged, positionError);
        }

        public static async Task<bool> AskPermission(Activity parentActivity, Plugin.Permissions.Abstractions.Permission permission)
        {
            // Delegates to the shared permission check with the android platform string.
            return await CheckPermissions(permission, "android");
        }
    }
}
