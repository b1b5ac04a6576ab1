/*
 * Runs the app's single launcher activity and the process-wide state around it. OnPostCreate does
 * the setup in an order that matters: it publishes the activity as Instance before RefreshLocale
 * and other code read it, fills DeviceHook's screen metrics, creates the media folders and copies
 * the initial assets. Notification data taken from an intent in OnCreate or OnNewIntent waits in
 * three fields until OnStart or OnPrepareOptionsMenu hands it to NotificationHook and clears it,
 * so each captured message goes out once. Orientation follows the top page's landscape flags, the
 * back key needs a double press at the root page, and request code 998 completes pending web
 * permission requests.
 */
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Firebase;
using MobileApp.Platforms.Android.Helpers;
using MobileApp.Logic;
using MobileApp.Platforms.Android.Hooks;
using MobileApp.Ui.Containers;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Pages;
using MobileApp.Specific.Logic;
using Microsoft.Maui.Controls;
using MobileApp.Platforms.Android.Controls;
using MobileApp.Platforms.Android.Notifications;
using AndroidX.Core.View;
using AndroidX.Core.App;

namespace MobileApp.Platforms.Android;

/// <summary>
/// Main android activity
/// </summary>
[global::Android.App.Activity(
    Theme = "@style/Maui.SplashTheme",
    MainLauncher = true,
    Exported = true,
    ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode,
    WindowSoftInputMode = SoftInput.AdjustPan)]
public class MainActivity : MauiAppCompatActivity
{
    /// <summary>
    /// Current instance
    /// </summary>
    /// <value></value>
    public static MainActivity Instance { get; private set; } = default !;

    /// <summary>
    /// Gets or sets a value indicating whether activity has been created
    /// </summary>
    public bool IsActivityCreated { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether first start.
    /// </summary>
    /// <value>
    /// <c>true</c> if first start; otherwise, <c>false</c>.
    /// </value>
    public static bool FirstStart { get; set; } = true;

    /// <summary>
    /// Gets a value indicating whether current app is finished
    /// </summary>
    public static bool IsApplicationFinished { get; private set; } = false;

    /// <summary>
    /// Time of the last back press at the root page that only showed the close toast. It is static,
    /// so it outlives the activity; null means the next press starts a new five-second window.
    /// </summary>
    private static DateTime? lastCloseRequest = null;

    /// <summary>
    /// Pending notification text from an intent's extras; null when there is none or it has already
    /// been delivered. The option and item id fields below have the same lifetime.
    /// </summary>
    private String? notificationMessage = null;

    private String? notificationOptions = null;

    private String? notificationNewsId = null;


    /// <summary>
    /// On create
    /// </summary>
    /// <param name="savedInstanceState">Saved instance state</param>
    protected override void OnCreate(Bundle? savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        // IsAndroidSdkOver compares with >=, so this runs on API level 35 (VanillaIceCream) and
        // later. The window then lays out behind the system bars, and OnPostCreate attaches an
        // insets listener under the same check.
        if (AndroidHelper.IsAndroidSdkOver((int) BuildVersionCodes.VanillaIceCream))
        {
            WindowCompat.SetDecorFitsSystemWindows(Window!, false);
        }

        // Reads the extras of the intent that launched the activity, such as a notification tap on
        // a cold start. GetString gives null for an absent key, so missing fields stay null. A
        // running activity gets later intents through OnNewIntent instead.
        if (Intent?.Extras != null)
        {
            this.notificationMessage = Intent.Extras.GetString(IntentExtrasKeys.RemoteNotificationMessage);
            this.notificationOptions = Intent.Extras.GetString(IntentExtrasKeys.RemoteNotificationOption);
            this.notificationNewsId = Intent.Extras.GetString(IntentExtrasKeys.RemoteNotificationItemId);
        }
    }

    /// <summary>
    /// On post create
    /// </summary>
    /// <param name="savedInstanceState">Saved instance state</param>
    protected override void OnPostCreate(Bundle? savedInstanceState)
    {
        // IsActivityCreated stays false until the end of setup, so it only reads true once every
        // step below has completed without throwing.
        this.IsActivityCreated = false;
        IsApplicationFinished = false;
        base.OnPostCreate(savedInstanceState);

        FirebaseApp.InitializeApp(global::Android.App.Application.Context);

        // Instance must be set before RefreshLocale, which reads MainActivity.Instance for both
        // the activity and its application context; AndroidHelper.IsNetworkConnected also goes
        // through it.
        Instance = this;

        RefreshLocale();

        var d = this.Resources!.DisplayMetrics;
        // Screen size is stored in dp: pixels divided by density and rounded, e.g. 1080 px at
        // density 2.625 gives 411. DensityIntern is the factor AndroidHelper.GetPixelsFromDp
        // multiplies by to go back to pixels.
        DeviceHook.ScreenWidthIntern = Convert.ToInt32(d.WidthPixels / d.Density);
        DeviceHook.ScreenHeightIntern = Convert.ToInt32(d.HeightPixels / d.Density);
        DeviceHook.DensityIntern = d.Density;
        DeviceHook.FontScaleIntern = global::Android.Content.Res.Resources.System!.Configuration!.FontScale;

        // Portrait is the starting orientation; OnConfigurationChanged may switch it for pages
        // that ask for landscape.
        RequestedOrientation = ScreenOrientation.Portrait;

        // Folders are created parents first: the base folder, then medias, then audios and
        // pictures inside medias, which AndroidHelper.GetBitmapFromUrl reads from.
        var fileSystemHook = new Hooks.FileSystemHook();
        fileSystemHook.CheckAndCreateFolder(string.Empty, string.Empty);
        fileSystemHook.CheckAndCreateFolder(string.Empty, "medias");
        fileSystemHook.CheckAndCreateFolder("medias", "audios");
        fileSystemHook.CheckAndCreateFolder("medias", "pictures");

        foreach (var kvp in SpecificLogicConstants.InitialAssetsToCopy)
        {
            fileSystemHook.CopyFromAssets(kvp.Key, kvp.Value);
        }

        // NativeMedia gets the activity and saved state here so OnActivityResult can hand its
        // results back to it.
        NativeMedia.Platform.Init(this, savedInstanceState);

        if (AndroidHelper.IsAndroidSdkOver((int) BuildVersionCodes.VanillaIceCream))
        {
            // Set a WindowInsetsListener on the root view
            ViewCompat.SetOnApplyWindowInsetsListener(this.Window!.DecorView, new WindowInsetsListener());
        }

        this.IsActivityCreated = true;
    }

    /// <summary>
    /// On new intent
    /// </summary>
    /// <param name="intent">Android intent</param>
    protected override void OnNewIntent(Intent? intent)
    {
        // Activity.Intent still holds the launching intent here, so the extras are read from the
        // new intent passed in; they replace any notification not yet delivered.
        base.OnNewIntent(intent);
        if (intent?.Extras != null)
        {
            this.notificationMessage = intent.Extras.GetString(IntentExtrasKeys.RemoteNotificationMessage);
            this.notificationOptions = intent.Extras.GetString(IntentExtrasKeys.RemoteNotificationOption);
            this.notificationNewsId = intent.Extras.GetString(IntentExtrasKeys.RemoteNotificationItemId);
        }
    }

    /// <summary>
    /// On prepare options menu
    /// Définition de DeviceHook.IsLandscape utilisée pour corriger webview sur iOs
    /// Appelé à chaque changement de orientation
    /// </summary>
    /// <param name="menu">Menu (pas utilisé)</param>
    /// <returns>Préparation Options du menu</returns>
    public override bool OnPrepareOptionsMenu(IMenu? menu)
    {
        // The finally block clears the pending notification even if NotificationHook throws, so a
        // failing message is not retried on the next call; the exception still propagates.
        try
        {
            // NOTIFICATIONS
            if (String.IsNullOrEmpty(this.notificationMessage) == false)
            {
                NotificationHook.OnMessageReceived(this.notificationMessage, this.notificationNewsId, this.notificationOptions);
            }
        }
        finally
        {
            this.notificationMessage = null;
            this.notificationOptions = null;
            this.notificationNewsId = null;
        }

        // The landscape flag is only updated when a configuration is available; otherwise the
        // previous value is kept.
        var config = Resources?.Configuration;
        if (config != null)
        {
            DeviceHook.IsLandscapeIntern = config.Orientation == global::Android.Content.Res.Orientation.Landscape;
        }

        return base.OnPrepareOptionsMenu(menu);
    }

    /// <summary>
    /// Called when this activity is no longer visible
    /// </summary>
    protected override void OnDestroy()
    {
        try
        {
            // The flag is static, so resetting it here lets the next activity created in the same
            // process see a first start again in OnStart.
            FirstStart = true;
        }
        catch (Exception) { /* Do nothing */ }

        try
        {
            // Any exception from the base teardown is swallowed as well.
            base.OnDestroy();
        }
        catch (Exception) { /* Do nothing */ }
    }

    /// <inheritdoc/>
    public override void OnBackPressed()
    {
        if (UiHelper.IsRootPage() == true)
        {
            // The double-press close only applies when App.ManageBackPressed reports that it did
            // not handle the press.
            if (App.ManageBackPressed(throwEvent: true) == false)
            {
                bool finishApp = false;
                // A second press counts only within five seconds of the first. Example: a first
                // press at 0 s stores the time and shows the toast; a press at 3 s finds 0 > -2,
                // takes the else branch and closes the app; a press at 6 s instead finds 0 <= 1
                // and starts a new window.
                if ((lastCloseRequest == null) || (lastCloseRequest.Value <= DateTime.Now.AddSeconds(-5)))
                {
                    lastCloseRequest = DateTime.Now;
                    UiHelper.BeginInvokeOnMainThreadSafe(
                    () =>
                    {
                        Toast.MakeText(global::Android.App.Application.Context, Translations.GlobalResources.CloseConfirmTwice, ToastLength.Short)!.Show();
                    });
                    return;
                }
                else
                {
                    lastCloseRequest = null;
                    finishApp = true;
                }

                if (finishApp == true)
                {
                    // IsApplicationFinished is raised before App.CloseApp runs; OnPostCreate
                    // lowers it again if the activity is created anew.
                    IsApplicationFinished = true;
                    App.CloseApp();
                }
            }
        }
        else
        {
            // On any page other than the root, the default back behaviour applies.
            base.OnBackPressed();
        }
    }

    /// <summary>
    /// Called when activity is starting
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();

        if (FirstStart == true)
        {
            // Cleared on the first start; it stays false for later starts until OnDestroy sets it
            // back.
            FirstStart = false;
        }

        // Same delivery as in OnPrepareOptionsMenu: whichever of the two runs first sends the
        // message and clears the fields, so the other finds nothing.
        try
        {
            // NOTIFICATIONS
            if (string.IsNullOrEmpty(this.notificationMessage) == false)
            {
                NotificationHook.OnMessageReceived(this.notificationMessage, this.notificationNewsId, this.notificationOptions);
            }
        }
        finally
        {
            this.notificationMessage = null;
            this.notificationOptions = null;
            this.notificationNewsId = null;
        }
    }

    /// <summary>
    /// Called when this activity is visible to user
    /// </summary>
    protected override void OnResume()
    {
        base.OnResume();
    }
    /// <summary>
    /// On configuration changed
    /// </summary>
    /// <param name="newConfig"></param>
    public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
    {
        // The top of the navigation stack decides: ForceLandscape gives landscape, no page or no
        // landscape support gives portrait, and a page that supports landscape keeps whatever the
        // device reports. newConfig is changed before the base call so the base class and the flag
        // below see the chosen orientation.
        var activeContentPage = UiHelper.SafeNavigation()?.NavigationStack?.LastOrDefault();
        var page = activeContentPage as IPageCommon;
        if ((page != null) && (page.ForceLandscape == true))
        {
            this.RequestedOrientation = ScreenOrientation.Landscape;
            newConfig.Orientation = global::Android.Content.Res.Orientation.Landscape;
        }
        else if ((page == null) || (page.SupportLandscape == false))
        {
            this.RequestedOrientation = ScreenOrientation.Portrait;
            newConfig.Orientation = global::Android.Content.Res.Orientation.Portrait;
        }

        base.OnConfigurationChanged(newConfig);

        ArgumentNullException.ThrowIfNull(newConfig, nameof(newConfig));

        DeviceHook.IsLandscapeIntern = newConfig.Orientation == global::Android.Content.Res.Orientation.Landscape;

        // évite d'avoir la page des médias derrière les flèches de défilement des pages html
        if (FullScreenEnableWebChromeClient.LayoutParams != null)
        {
            // The margin is set on every configuration change, so it follows each rotation;
            // margins of layout params are in pixels, so 150 is not scaled by density.
            FullScreenEnableWebChromeClient.LayoutParams.BottomMargin = DeviceHook.IsLandscapeIntern ? 0 : 150;
        }
    }

    /// <summary>
    /// On activity result
    /// </summary>
    /// <param name="requestCode">Request code</param>
    /// <param name="resultCode">Result code</param>
    /// <param name="data">Data</param>
    protected override void OnActivityResult(int requestCode, global::Android.App.Result resultCode, Intent? data)
    {
        // NativeMedia only receives results it reports it can process; the base class gets every
        // result either way.
        if (NativeMedia.Platform.CheckCanProcessResult(requestCode, resultCode, data) == true)
        {
            NativeMedia.Platform.OnActivityResult(requestCode, resultCode, data);
        }

        base.OnActivityResult(requestCode, resultCode, data);
    }

    /// <summary>
    /// On request permission result
    /// </summary>
    /// <param name="requestCode">Request code</param>
    /// <param name="permissions">Permissions</param>
    /// <param name="grantResults">Result code</param>
    public override void OnRequestPermissionsResult(int requestCode, string[]? permissions, global::Android.Content.PM.Permission[] grantResults)
    {
        base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        // 998 is also the code of the repeated request below; a result is acted on only while a
        // web permission request and its resources are pending.
        if ((requestCode == 998) &&
            (GeoWebChromeClient.LastPermissionRequest != null) && (GeoWebChromeClient.LastPermissionRequestResources != null))
        {
            // An empty permission list within 30 seconds of the request start re-requests the
            // stored permissions after 2000 ms and returns, keeping the web request pending.
            // Example: an empty result 10 s after the request is retried; one after 40 s falls
            // through to the grant.
            if (((permissions == null) || (permissions.Length == 0)) && ((GeoWebChromeClient.LastPermissionRequestStartDate > DateTime.Now.AddSeconds(-30))))
            {
                // cas bug
                UiHelper.BeginInvokeOnMainThreadSafeForceBeginDelay(
                    2000,
                    () => ActivityCompat.RequestPermissions(Instance!, GeoWebChromeClient.LastRequestPermissions!, 998));
                return;
            }

            // Grant hands the stored resources to the web request; clearing the request afterwards
            // makes later results with code 998 do nothing.
            GeoWebChromeClient.LastPermissionRequest.Grant(GeoWebChromeClient.LastPermissionRequestResources);
            GeoWebChromeClient.LastPermissionRequest = null;
        }
    }

    /// <summary>
    /// Refresh locale
    /// </summary>
    /// <param name="localContext"></param>
    public static void RefreshLocale(Context? localContext = null)
    {
        // Applies the current app language to the application context, the activity and an
        // optional extra context; ChangeLocal skips null ones, so before Instance is set only
        // localContext changes.
        var mainActivity = MainActivity.Instance;
        var applicationContext = MainActivity.Instance?.ApplicationContext;

        // Only the two-letter language code is passed, so any region in the culture is dropped.
        var locale = new Java.Util.Locale(Languages.CultureForLanguage(Settings.CurrentLanguage).TwoLetterISOLanguageName);

        ChangeLocal(applicationContext, locale);
        ChangeLocal(mainActivity, locale);
        ChangeLocal(localContext, locale);
    }

    /// <summary>
    /// Writes the locale into the context's configuration, sets the process default display locale
    /// and the layout direction that goes with it (right-to-left for such languages), then applies
    /// the configuration to the context's resources.
    /// </summary>
    private static void ChangeLocal(Context? context, Java.Util.Locale locale)
    {
        if (context == null)
        {
            return;
        }

        var configuration = context.Resources?.Configuration;
        if (configuration != null)
        {
            configuration.Locale = locale;
            Java.Util.Locale.SetDefault(Java.Util.Locale.Category.Display, locale);
            configuration.SetLayoutDirection(configuration.Locale);
            context.Resources?.UpdateConfiguration(configuration, context.Resources.DisplayMetrics);
        }
    }
}
