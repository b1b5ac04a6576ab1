/*
 * Main Xamarin.Forms host activity. OnCreate initializes the image, SVG, barcode, popup, media and
 * maps libraries and records screen metrics in DeviceHook. It then loads the App, captures
 * notification data from the launching intent and prepares media folders and assets. Notification
 * data from intent extras is kept in three fields and handed to NotificationHook by whichever of
 * OnStart or OnPrepareOptionsMenu runs first, after which the fields are cleared. Ranging for the
 * RangedBeacons feature starts when ranging becomes ready and on each resume, and stops on
 * destroy. Orientation stays portrait unless the current page asks for landscape, and at the root
 * page a second back press within five seconds closes the app.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Content;
using Android.Runtime;
using AndroidX.AppCompat.App;
using MobileApp.Droid.Camera;
using FFImageLoading.Forms.Platform;
using System.Net.Http;
using FFImageLoading;
using static Android.Provider.Settings;
using Xamarin.Essentials;
using MobileApp.Ui.Container;
using ZXing.Net.Mobile.Android;
using XamSvg.XamForms.Droid;
using Rg.Plugins.Popup;
using FFImageLoading.Config;
using MobileApp.Droid.Helpers;
using Android.Widget;
using Android.Locations;

using FFImageLoading.Helpers;
using Android.Views.InputMethods;
using Android;
using MobileApp.Common.Helper;
using MobileApp.Resources;
using Xamarin.Forms;
using MobileApp.Ui.ViewElement;
using MobileApp.Logic;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Droid.Control;
using MobileApp.Specific.Logic;
using MobileApp.Droid.Hook;
using Application = Android.App.Application;
using System.Diagnostics.CodeAnalysis;
using Rg.Plugins.Popup.Popups;
using MobileApp.Common;
using MobileApp.Ui.Helper;
using Java.IO;

namespace MobileApp.Droid
{
    [Activity(Theme = "@style/Theme.Main", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, LaunchMode = LaunchMode.SingleTop, Exported = true)]
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "No different way.")]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity, IDialogInterfaceOnClickListener
	{
        #region Fields

        /// <summary>
        /// Pending notification message; when non-empty, the next OnStart or OnPrepareOptionsMenu
        /// passes it on with the options and news id below.
        /// </summary>
        private string notificationMessage;
        private string notificationOptions;
        private string notificationNewsId;
        /// <summary>
        /// Static, so the time of the first back press is shared by all instances of this activity.
        /// </summary>
        private static DateTime? lastCloseRequest;
        private int licenceRetryCount;

        #endregion

        #region Properties

        /// <summary>
        /// Set in OnCreate before base.OnCreate runs, so code reached during initialization can
        /// already find this activity.
        /// </summary>
        public static MainActivity Instance { get; private set; } //Instance to activity (to interact from another classes)

        /// <summary>
        /// Cleared by the first OnStart and set back to true in OnDestroy.
        /// </summary>
        public static bool FirstStart { get; set; } = true;

        /// <summary>
        /// Becomes true only when the double back press finishes the activity, and is reset on
        /// every OnCreate.
        /// </summary>
        public static bool IsApplicationFinished { get; private set; }

        #endregion

        #region Methods

        [SuppressMessage("Microsoft.Security", "CA2140:TransparentMethodsMustNotReferenceCriticalCodeFxCopRule", Justification = "No better way.")]
        protected override void OnCreate(Bundle savedInstanceState)
        {
            licenceRetryCount = 0;
            // Each creation of the activity starts with no paid-state info and an Error state.
            DeviceHook.PaidStateInfo = null;
            DeviceHook.PaidState = PaidAppState.Error;
            IsApplicationFinished = false;
            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");

			Instance = this;
			// Both layouts are set before base.OnCreate, which inflates the toolbar and tabs from
			// them.
			ToolbarResource = Resource.Layout.toolbar;
			TabLayoutResource = Resource.Layout.tabs;

			base.OnCreate(savedInstanceState);
            CachedImageRenderer.Init(true);
            // Image downloads go through a new HttpClient given to the image service.
            var config = new Configuration()
            {
                HttpClient = new HttpClient()
            };
            ImageService.Instance.Initialize(config);

            SvgImageRenderer.InitializeForms();
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            Rg.Plugins.Popup.Popup.Init(this);
            NativeMedia.Platform.Init(this, savedInstanceState); // initialize for media picking

            // The support action bar is available here because base.OnCreate has already set up
            // the toolbar.
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Forms must be initialized before LoadApplication creates the App.
            Xamarin.Forms.Forms.Init(this, savedInstanceState);

            Xamarin.FormsMaps.Init(this, savedInstanceState);

            var display = Resources.DisplayMetrics;
            // Pixels are converted to density-independent units; for example 1080 px at density
            // 3.0 gives 360, rounded to the nearest integer by Convert.ToInt32.
            DeviceHook.ScreenWidthIntern = Convert.ToInt32(display.WidthPixels / display.Density);
            DeviceHook.ScreenHeightIntern = Convert.ToInt32(display.HeightPixels / display.Density);
            DeviceHook.DensityIntern = display.Density;
            // Font scale comes from the system resources configuration, not from this activity's
            // resources.
            DeviceHook.FontScaleIntern = global::Android.Content.Res.Resources.System.Configuration.FontScale;

            CustomNavigationRenderer.Init(this);

            LoadApplication(new App());
            RequestedOrientation = ScreenOrientation.Portrait;

            // Remote notification extras are read first, and beacon extras below overwrite them
            // when the beacon flag is set.
            if (Intent.Extras != null)
            {
                this.notificationMessage = Intent.Extras.GetString(MobileApp.Droid.Helpers.IntentExtrasKeys.RemoteNotificationMessage);
                this.notificationOptions = Intent.Extras.GetString(MobileApp.Droid.Helpers.IntentExtrasKeys.RemoteNotificationOption);
                this.notificationNewsId = Intent.Extras.GetString(MobileApp.Droid.Helpers.IntentExtrasKeys.RemoteNotificationItemId);
            }

            // Search for beacons
            BeaconHook.SharedBeaconHook.ReadyForRanging += ReadyForRanging;

            // Beacon notifications mark their intent with BeaconExtraShowContent and use their own
            // extra keys.
            if (Intent.GetBooleanExtra("BeaconExtraShowContent", false))
            {
                this.notificationMessage = Intent.GetStringExtra("BeaconExtraMessage");
                this.notificationOptions = Intent.GetStringExtra("BeaconExtraOptions");
                this.notificationNewsId = Intent.GetStringExtra("BeaconExtraNewsId");
            }

            FileSystemHook fileSystemHook = new FileSystemHook();
            // The medias folder is created at the root first, then its audios and pictures
            // subfolders.
            fileSystemHook.CheckAndCreateFolder(string.Empty, "medias");
            fileSystemHook.CheckAndCreateFolder("medias", "audios");
            fileSystemHook.CheckAndCreateFolder("medias", "pictures");

            // Each entry is copied from the app assets on every creation of the activity, with the
            // key and value passed in that order.
            foreach (var assetsPair in SpecificLogicConstants.InitialAssetsToCopy)
            {
                fileSystemHook.CopyFromAssets(assetsPair.Key, assetsPair.Value);
            }
        }

        /// <summary>
        /// Called from OnNewIntent after Intent has been replaced; when the intent has extras, all
        /// three fields are overwritten, even with nulls, and the data waits for the next OnStart
        /// or OnPrepareOptionsMenu.
        /// </summary>
        public void NewIntent(Intent intent)
        {
			if (intent.Extras != null)
			{
                string message = intent.Extras?.GetString(MobileApp.Droid.Helpers.IntentExtrasKeys.RemoteNotificationMessage);
                // A remote message takes priority; the local notification key is used only when
                // the remote one is missing or empty.
                if (string.IsNullOrEmpty(message))
                {
                    message = intent.Extras?.GetString(MobileApp.Droid.Helpers.IntentExtrasKeys.NotificationMessage);
                }
                string newsId = intent.Extras?.GetString(MobileApp.Droid.Helpers.IntentExtrasKeys.RemoteNotificationItemId);
                string options = intent.Extras?.GetString(MobileApp.Droid.Helpers.IntentExtrasKeys.RemoteNotificationOption);

                this.notificationMessage = message;
                this.notificationOptions = options;
                this.notificationNewsId = newsId;
			}
		}

        public override bool OnPrepareOptionsMenu(global::Android.Views.IMenu menu)
        {
            try
            {
                // The fields are cleared in finally even if OnMessageReceived throws, so the same
                // message is not handled again on the next menu preparation.
                if (!string.IsNullOrEmpty(this.notificationMessage))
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

            Android.Content.Res.Configuration configuration = Resources.Configuration;
            if (configuration != null)
            {
                DeviceHook.IsLandscapeIntern = configuration.Orientation == Android.Content.Res.Orientation.Landscape;
            }

            // Zero means not yet measured, so the value is computed once; it stores the action bar
            // height plus the status bar height, for example 168 px plus 72 px gives 240 px.
            if (DeviceHook.NavigationBarHeightIntern == 0)
            {
                Android.Content.Res.TypedArray styledAttributes = this.ApplicationContext.Theme.ObtainStyledAttributes(new int[] { Android.Resource.Attribute.ActionBarSize });
                DeviceHook.NavigationBarHeightIntern = (int)styledAttributes.GetDimension(0, 0);
                styledAttributes.Recycle();

                // GetIdentifier returns 0 when the system dimension is not found, in which case
                // only the action bar height is stored.
                int statusBarHeight = Resources.GetIdentifier("status_bar_height", "dimen", "android");
                if (statusBarHeight > 0)
                {
                    DeviceHook.NavigationBarHeightIntern += (int)Resources.GetDimension(statusBarHeight);
                    DeviceHook.StatusBarHeightIntern = (int)Resources.GetDimension(statusBarHeight);
                }
            }

            // Before any navigation page exists, true is returned without calling the base
            // implementation.
            if (NavigationState.NavigationPage == null)
            {
                return true;
            }

            // Sólo mostramos el contenido en la UI si hay página mostradas.
            if (NavigationState.NavigationPage.CurrentPage != null)
            {
                return base.OnPrepareOptionsMenu(menu);
            }

            // A navigation page with no current page gives false, so no menu is shown.
            return false;
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            var pageCommon = NavigationState.NavigationPage?.CurrentPage as IPageCommon;

            // ForceLandscape wins; a page that supports landscape without forcing it keeps the
            // requested orientation, and a missing page or one without landscape support is forced
            // to portrait.
            if (pageCommon != null && pageCommon.ForceLandscape)
            {
                RequestedOrientation = ScreenOrientation.Landscape;
                newConfig.Orientation = Android.Content.Res.Orientation.Landscape;
            }
            else if (pageCommon == null || !pageCommon.SupportLandscape)
            {
                RequestedOrientation = ScreenOrientation.Portrait;
                newConfig.Orientation = Android.Content.Res.Orientation.Portrait;
            }

            base.OnConfigurationChanged(newConfig);

            if (newConfig == null)
            {
                throw new ArgumentNullException(nameof(newConfig));
            }
            // DeviceHook follows the orientation after any override above has been applied.
            DeviceHook.IsLandscapeIntern = newConfig.Orientation == Android.Content.Res.Orientation.Landscape;
        }

        protected override void OnStart()
        {
            base.OnStart();

            // FirstStart is cleared only here and reset in OnDestroy.
            if (FirstStart)
            {
                FirstStart = false;
            }

            try
            {
                if (!string.IsNullOrEmpty(this.notificationMessage))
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

        protected override void OnResume()
        {
            base.OnResume();

            // Ranging is restarted on every resume whenever the current content uses
            // RangedBeacons.
            if (LogicState.CurrentDataContent != null && LogicState.CurrentDataContent.BeaconFeature == BeaconFeature.RangedBeacons)
            {
                BeaconHook.SharedBeaconHook.StartMonitoringBeacons();
            }

            (Xamarin.Forms.Application.Current as App)?.ApplicationActivatedAgain();
        }

        protected override void OnDestroy()
        {
            // Separate try blocks make sure a failure while stopping the beacons does not skip
            // base.OnDestroy; exceptions from both are swallowed.
            try
            {
                FirstStart = true;

                if (LogicState.CurrentDataContent != null && LogicState.CurrentDataContent.BeaconFeature == BeaconFeature.RangedBeacons)
                {
                    BeaconHook.SharedBeaconHook.StopMonitoringBeacons();
                }
            }
            catch (Exception)
            {
                // Nothing to do
            }

            try
            {
                base.OnDestroy();
            }
            catch (Exception)
            {
                // Nothing to do
            }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Waiting user feedback.")]
        public override void OnBackPressed()
        {
            if (UiHelper.IsRootPage())
            {
                // At the root page the App gets the first chance to handle back; false means it
                // was not handled.
                if (!App.ManageBackPressed(true))
                {
                    // For example, a first press at 10:00:00 stores that time; a second press at
                    // 10:00:03 is within five seconds and finishes the activity, while one at
                    // 10:00:06 counts as a new first press.
                    if (lastCloseRequest.HasValue && lastCloseRequest.Value > DateTime.Now.AddSeconds(-5))
                    {
                        lastCloseRequest = null;
                        // Set before Finish so other code can tell a deliberate close from other
                        // ways of finishing.
                        IsApplicationFinished = true;
                        Finish();
                    }
                    else
                    {
                        lastCloseRequest = DateTime.Now;

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Toast.MakeText(Application.Context, GlobalResources.CloseConfirmTwice, ToastLength.Short).Show();
                        });
                    }
                }
            }
            else
            {
                base.OnBackPressed();
            }
        }

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
			// Both Xamarin.Essentials and PermissionsHandler receive the result before the base
			// implementation.
			Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Any button of a dialog that uses this activity as its click listener finishes the
        /// activity.
        /// </summary>
        public void OnClick(IDialogInterface dialog, int which)
        {
            Finish();
        }

        /// <summary>
        /// Subscribed in OnCreate, so every new instance of the activity adds one more handler.
        /// </summary>
        protected void ReadyForRanging(object sender, EventArgs e)
        {
            if (LogicState.CurrentDataContent != null && LogicState.CurrentDataContent.BeaconFeature == BeaconFeature.RangedBeacons)
            {
                BeaconHook.SharedBeaconHook.StartMonitoringBeacons();
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {

            // Only results the media plugin recognizes are forwarded to it; the base
            // implementation always runs.
            if (NativeMedia.Platform.CheckCanProcessResult(requestCode, resultCode, data))
			{
				NativeMedia.Platform.OnActivityResult(requestCode, resultCode, data);
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // Replacing Intent makes later reads see the new intent; with SingleTop launch mode, a
            // new launch arrives here instead of creating another activity.
            Intent = intent;
            NewIntent(intent);
        }

        #endregion
    }
}
