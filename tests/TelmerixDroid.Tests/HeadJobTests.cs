/*
 * Drives the Android head through its own entry points on the emulated device and checks what
 * reaches the engine. The static constructor runs once for the class. It points the device and
 * Android data at a new temporary folder and initialises FormsDevice on a separate thread. It then
 * creates the CustomApplication and runs SplashScreen.OnCreate, builds the activity that call
 * started, and takes it through OnCreate, OnStart and OnResume inside FormsDevice.Device.Run. The
 * tests then read the state that start-up leaves: MainActivity.Instance, the DependencyService
 * registrations, the notification manager and LogicState.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AltBeaconOrg.BoundBeacon;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Locations;
using Firebase.Messaging;
using MobileApp;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Droid;
using MobileApp.Droid.Control;
using MobileApp.Droid.Hook;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Ui.Extension;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xunit;
using Application = Android.App.Application;
using Location = Android.Locations.Location;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelmerixDroid.Tests
{
    /// <summary>
    /// Jobs AND-1 … AND-5: the head on the Android stand-in as the device runs it (the application, the splash
    /// screen, the main activity loading the engine's App), its hooks, renderers and push service.
    /// </summary>
    public class HeadJobTests
    {
        /// <summary>
        /// The one application instance, created in the static constructor; AND_3 passes it to
        /// BeaconManager.GetInstanceForApplication so the scan is reported for this same
        /// application.
        /// </summary>
        static readonly CustomApplication App;

        static HeadJobTests()
        {
            // A new GUID-named folder on each run, so device storage and Android data from earlier
            // runs do not carry over into this one.
            var folder = Path.Combine(Path.GetTempPath(), "telmerix-droid-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Path.Combine(folder, "device"));
            Environment.SetEnvironmentVariable("ANDROID_DATA", Path.Combine(folder, "android"));
            // No content server: the engine's start-up calls fail at once.
            Environment.SetEnvironmentVariable("TELMERIX_API_ROOT", "http://127.0.0.1:9");
            // Init runs on a thread of its own and is joined, so start-up goes on only after it
            // has returned.
            var init = new Thread(() => FormsDevice.Device.Init("Telmerix"));
            init.Start();
            init.Join();

            // The device starts the application, then the launcher activity, which starts the main one.
            App = new CustomApplication();
            App.OnCreate();
            var splash = new SplashScreen();
            // OnCreate is not public, so it is called through Call. The null is cast to Bundle so
            // the params array holds one null element instead of the null being taken as the array
            // itself.
            Call(splash, "OnCreate", (Android.OS.Bundle)null);
            // The activity the splash screen launched is the last one the device recorded as
            // started; its ComponentType names the class to build.
            var started = AndroidDevice.Current.StartedActivities.Last();
            FormsDevice.Device.Run(() =>
            {
                var main = (MainActivity)Activator.CreateInstance(started.ComponentType);
                // The intent is set before OnCreate, so the activity sees the intent it was
                // started with.
                main.Intent = started;
                Call(main, "OnCreate", (Android.OS.Bundle)null);
                Call(main, "OnStart");
                Call(main, "OnResume");
                return System.Threading.Tasks.Task.CompletedTask;
            });
        }

        /// <summary>
        /// Finds the method by name and by the runtime types of the arguments, public or not. A
        /// null argument is matched as Bundle, which is the only null any caller here passes. With
        /// no arguments it finds the parameterless overload, as for OnStart.
        /// </summary>
        static void Call(object target, string method, params object[] arguments)
            => target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, arguments.Select(a => a?.GetType() ?? typeof(Android.OS.Bundle)).ToArray(), null).Invoke(target, arguments);

        /// <summary>
        /// Read from the context each time. Tests compare the Posted count before and after, so
        /// only their own notification counts.
        /// </summary>
        static NotificationManager Notifications => (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);

        [Fact]
        public void AND_1_StartLoadsTheEngineWithTheHeadsHooks()
        {
            // The first started activity must already be the main one.
            Assert.Equal(typeof(MainActivity), AndroidDevice.Current.StartedActivities.First().ComponentType);
            Assert.NotNull(MainActivity.Instance);
            Assert.IsType<MobileApp.App>(Xamarin.Forms.Application.Current);
            Assert.IsType<DeviceHook>(DependencyService.Get<IDeviceHook>());
            Assert.IsType<BeaconHook>(DependencyService.Get<IBeaconHook>());
            // The screen's size in density-independent units, as the engine lays its pages out.
            var metrics = Application.Context.Resources.DisplayMetrics;
            // Example: 1080 pixels at density 2.75 gives 392.7, which Convert.ToInt32 rounds to
            // 393; the hook must report that same rounded width.
            Assert.Equal(Convert.ToInt32(metrics.WidthPixels / metrics.Density), DependencyService.Get<IDeviceHook>().ScreenWidth());
        }

        [Fact]
        public void AND_2_LocationFixesReachTheEngineUntilStopped()
        {
            var hook = DependencyService.Get<IDeviceLocationHook>();
            Assert.IsType<DeviceLocationHook>(hook);
            var fixes = new List<LocationEventArgs>();
            // The list is locked because a fix may be added from a thread other than the test's.
            EventHandler<LocationEventArgs> handler = (s, e) => { lock (fixes) fixes.Add(e); };
            hook.LocationUpdated += handler;
            var manager = (LocationManager)Application.Context.GetSystemService(Context.LocationService);

            // The id returned here is what StopUpdatingLocation takes to end this subscription.
            var id = hook.StartUpdatingLocation();
            // A GPS fix at latitude 46.2 and longitude 6.15, the only position every recorded
            // event may carry.
            manager.SetTestProviderLocation(LocationManager.GpsProvider, new Location(LocationManager.GpsProvider) { Latitude = 46.2, Longitude = 6.15 });
            // A network fix after a GPS one is dropped.
            manager.SetTestProviderLocation(LocationManager.NetworkProvider, new Location(LocationManager.NetworkProvider) { Latitude = 1, Longitude = 1 });
            hook.StopUpdatingLocation(id);
            // A fix after stopping: had it reached the handler, the Assert.All below would fail on
            // latitude 2.
            manager.SetTestProviderLocation(LocationManager.GpsProvider, new Location(LocationManager.GpsProvider) { Latitude = 2, Longitude = 2 });
            hook.LocationUpdated -= handler;

            Assert.NotEmpty(fixes);
            // Compared as tuples with longitude first, so swapped coordinates also fail.
            Assert.All(fixes, f => Assert.Equal((6.15, 46.2), (f.Longitude, f.Latitude)));
        }

        [Fact]
        public void AND_3_EnteringABeaconRegionPostsItsNotification()
        {
            // Background beacon monitoring is on. The entry notification text must show as the
            // notification's text, and the entry message must travel as an intent extra.
            LogicState.CurrentDataContent = new DataContent { BeaconFeature = BeaconFeature.WithBackground, BeaconRegionEntryNotification = "Welcome to the hall", BeaconRegionEntryMessage = "Hall" };
            var beacons = BeaconHook.SharedBeaconHook;
            // Region with major 75 and the single minor 12, matching Id2 and Id3 of the beacon
            // built below.
            beacons.DefineMajorAndMinorsForRegions("75", new List<string> { "12" });
            beacons.IsReadyForRanging();
            var before = Notifications.Posted.Count;

            var heard = new Beacon.Builder().SetId1("e6f43d5c-bc74-4879-8af1-5140312385fa").SetId2("75").SetId3("12").SetRssi(-65).SetTxPower(-59).Build();
            // Reporting the scan to the application's beacon manager is what must lead to the
            // entry notification.
            BeaconManager.GetInstanceForApplication(App).ReportScan(new[] { heard });
            beacons.StopMonitoringBeacons();

            var posted = Notifications.Posted.Values.Last();
            // Exactly one new notification: entering the region posts once.
            Assert.Equal(before + 1, Notifications.Posted.Count);
            // Only the text comes from DataContent; the title is fixed by the head.
            Assert.Equal(("ObvaDex", "Welcome to the hall"), (posted.Title, posted.Text));
            // Tapping the notification opens MainActivity with the region's entry message in the
            // BeaconExtraMessage extra.
            Assert.Equal("Hall", posted.ContentIntent.Intent.GetStringExtra("BeaconExtraMessage"));
            Assert.Equal(typeof(MainActivity), posted.ContentIntent.Intent.ComponentType);
        }

        [Fact]
        public void AND_4_AreaMapDrawsItsCircleOnceTheMapAndItsElementsAreReady()
        {
            FormsDevice.Device.Run(() =>
            {
                // A circle overlay of radius 300 around one point, at latitude 46.2 and longitude
                // 6.15.
                var map = new MapExtended { ContentType = MapContentType.Circle, CircleRadius = 300, OverlayPoints = new List<Position> { new Position(46.2, 6.15) } };
                // The renderer the head exports for maps, as the platform makes it for the map shown.
                var renderer = Assert.IsType<MapExtendedRenderer>(Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext(map, MainActivity.Instance));
                // Set after the renderer exists; the circle checked below must follow from this
                // change.
                map.MapElementsReady = true;

                // NativeMap is a non-public property of the base MapRenderer, so reflection reads
                // it from that type and not from MapExtendedRenderer.
                var googleMap = (GoogleMap)typeof(Xamarin.Forms.Maps.Android.MapRenderer).GetProperty("NativeMap", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(renderer);
                var circle = Assert.Single(googleMap.Circles);
                // The circle's center and radius must equal the element's one overlay point and
                // its CircleRadius.
                Assert.Equal((46.2, 6.15, 300d), (circle.Center.Latitude, circle.Center.Longitude, circle.Radius));
                return System.Threading.Tasks.Task.CompletedTask;
            });
        }

        [Fact]
        public void AND_5_PushMessageReachesTheEngineOnceItListens()
        {
            var hook = DependencyService.Get<INotificationHook>();
            var received = new List<MessageEventArgs>();
            hook.MessageReceived += (s, e) => received.Add(e);
            var push = new MyFirebaseMessagingService();

            // Sent while AreEventsSet is still false, so MessageReceived must not be raised yet,
            // as the next line checks.
            push.OnMessageReceived(new RemoteMessage(new Dictionary<string, string> { ["message"] = "Match tonight", ["itemId"] = "42" }));
            Assert.Empty(received);
            hook.AreEventsSet = true;
            // A message with no body is dropped.
            push.OnMessageReceived(new RemoteMessage(new Dictionary<string, string> { ["itemId"] = "43" }));

            // The single event is the first message, held until AreEventsSet turned true; the
            // message without a body adds none.
            var message = Assert.Single(received);
            // The itemId value arrives as NewsId.
            Assert.Equal(("Match tonight", "42"), (message.Message, message.NewsId));
        }

        [Fact]
        public void SpriteAnimationPlaysItsFirstSequenceAndResumesAfterAPause()
        {
            // Frames 0-1 play once (one frame gap of 300 ms), then frames 2-4 loop.
            var idle = new MobileApp.Ui.Controls.AnimationSequence { FileName = "idle_{0}", FromIndex = 2, ToIndex = 4, Loop = true };
            // FrameRate sets the 300 ms gap between frames.
            var sprite = new MobileApp.Ui.Controls.SpriteAnimationSequence { Animate = true, FrameRate = 300 };
            sprite.Sequences.Add(new MobileApp.Ui.Controls.AnimationSequence { FileName = "intro_{0}", FromIndex = 0, ToIndex = 1 });
            sprite.Sequences.Add(idle);
            var renderer = new SpriteAnimationSequenceRenderer(MainActivity.Instance);
            // Counts the frames of the AnimationDrawable the renderer set as the control's
            // background, which is the sequence now loaded.
            int shownFrames() => ((Android.Graphics.Drawables.AnimationDrawable)renderer.Control.Background).NumberOfFrames;

            FormsDevice.Device.Run(async () =>
            {
                renderer.SetElement(sprite);
                // The image is hidden once a sequence plays.
                while (renderer.Control.ImageAlpha != 0)
                    await System.Threading.Tasks.Task.Delay(10);
                // Paused right after the intro started; the intro spans frames 0 to 1, so two
                // frames are expected.
                sprite.Animate = false;
                Assert.Equal(2, shownFrames());

                // Paused past the intro's play time, then resumed with a sequence queued.
                await System.Threading.Tasks.Task.Delay(600);
                // The idle sequence is queued while paused. Resuming must load it, frames 2 to 4,
                // so three frames are expected.
                sprite.NextSequence.Add(idle);
                sprite.Animate = true;
                // Yields once so the renderer can react to Animate before the frame count is read.
                await System.Threading.Tasks.Task.Yield();
                Assert.Equal(3, shownFrames());
                sprite.AnimationDisposedInvoke();
            });
        }

        [Fact]
        public void LeavingAFullScreenVideoRestoresThePagesOrientation()
        {
            var activity = MainActivity.Instance;
            var before = activity.RequestedOrientation;
            // Portrait is set first, so the restored value can be told apart from the User
            // orientation that full screen sets.
            activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
            try
            {
                var chrome = new WebViewExtendedRenderer.FullScreenEnableWebChromClient();
                chrome.OnShowCustomView(new Android.Views.View(activity), new CustomViewCallback());
                Assert.Equal(Android.Content.PM.ScreenOrientation.User, activity.RequestedOrientation);
                chrome.OnHideCustomView();
                // Hiding the custom view must give back the orientation that was requested before
                // it was shown.
                Assert.Equal(Android.Content.PM.ScreenOrientation.Portrait, activity.RequestedOrientation);
            }
            finally
            {
                // Put back whatever the activity had, so later tests see the orientation that
                // start-up left.
                activity.RequestedOrientation = before;
            }
        }

        /// <summary>
        /// A callback with no behaviour, enough for OnShowCustomView to take one.
        /// </summary>
        class CustomViewCallback : Java.Lang.Object, Android.Webkit.WebChromeClient.ICustomViewCallback
        {
            public void OnCustomViewHidden() { }
        }

        [Fact]
        public void RenderersLetGoOfTheirElement()
        {
            FormsDevice.Device.Run(() =>
            {
                var context = MainActivity.Instance;
                // Each renderer is paired with an element of the type it draws. The test passes if
                // attaching and then detaching raises nothing.
                var rendered = new (Xamarin.Forms.Platform.Android.IVisualElementRenderer Renderer, VisualElement Element)[]
                {
                    (new Canvas2DRenderer(context), new MobileApp.Ui.Controls.Canvas2D { WidthRequest = 100, HeightRequest = 50 }),
                    (new ImageExtendedRenderer(context), new Image()),
                    (new RadioButtonRenderer(context), new MobileApp.Ui.Controls.CustomRadioButton { Text = "Yes" }),
                    (new SwitchExtendedRenderer(context), new SwitchExtended()),
                    (new WebViewExtendedRenderer(context), new WebViewExtended()),
                };
                foreach (var (renderer, element) in rendered)
                {
                    renderer.SetElement(element);
                    // The element leaves the page: the renderer is detached from it.
                    renderer.SetElement(null);
                }
                return System.Threading.Tasks.Task.CompletedTask;
            });
        }

        [Fact]
        public void ImageGalleryCreatedEmptyTakesAnImageAddedLater()
        {
            var images = new System.Collections.ObjectModel.ObservableCollection<MobileApp.Common.ImageContainer>();
            var gallery = new MobileApp.Ui.Controls.ImageGallery { ItemsSource = images, HeightRequest = 200 };
            FormsDevice.Device.Run(() =>
            {
                new ImageGalleryRenderer(MainActivity.Instance).SetElement(gallery);
                // Added after SetElement inside the same Run, so the renderer must take a change
                // to a collection it is already bound to.
                images.Add(new MobileApp.Common.ImageContainer { FileName = "hall.jpg", FileLink = "hall.jpg" });
                return System.Threading.Tasks.Task.CompletedTask;
            });
            // Only checks that the item is in the source and that no exception left Run.
            Assert.Single(gallery.ItemsSource);
        }

        [Fact]
        public void GalleryElementShowsItsPicturesOnTheHead()
        {
            // Six image children, p1 to p6, to fill the gallery.
            var pictures = Enumerable.Range(1, 6).Select(i => new DataContentPageElement { Type = (int)ElementType.Image, Image = $"data/pictures/p{i}.jpg" }).ToArray();
            var element = new DataContentPageElement { Type = (int)ElementType.GalleryOnlyForPictures, Childs = pictures, DesignStylePage = DesignStylePage.Default };
            var renderer = new ImageGalleryRenderer(MainActivity.Instance);
            FormsDevice.Device.Run(() =>
            {
                renderer.SetElement(new MobileApp.Ui.ViewElement.ImageGalleryElement(null, element));
                return System.Threading.Tasks.Task.CompletedTask;
            });
            // More than five pictures: the head counts them over the pager.
            var shown = renderer.Control;
            // Searches the control's direct TextView children for the counter, "1 / 6" while the
            // first of six pictures shows.
            Assert.Contains("1 / 6", Enumerable.Range(0, shown.ChildCount).Select(shown.GetChildAt).OfType<Android.Widget.TextView>().Select(t => t.Text));
        }

        [Fact]
        public void BeaconHookReadyBeforeAnyContentIsLoadedDoesNotCrash()
        {
            // The content is saved so the finally block can restore it for later tests.
            var content = LogicState.CurrentDataContent;
            LogicState.CurrentDataContent = null;
            try
            {
                // Record.Exception returns null when the call throws nothing.
                Assert.Null(Record.Exception(() => BeaconHook.SharedBeaconHook.IsReadyForRanging()));
            }
            finally
            {
                LogicState.CurrentDataContent = content;
            }
        }

        [Fact]
        public void PictureFromAnUnreachableServerFallsBackToTheCachedCopy()
        {
            // The cached copy goes where the file-system hook keeps media, under a pictures
            // subfolder.
            var folder = Path.Combine(new Telmerix.Hooks.FileSystemHook().LocalBaseFolder("medias"), "pictures");
            Directory.CreateDirectory(folder);
            // A 2×2 PNG written to that folder, so a real image can be decoded from the cached
            // copy.
            using (var file = File.Create(Path.Combine(folder, "cached.png")))
                Android.Graphics.Bitmap.CreateBitmap(2, 2, Android.Graphics.Bitmap.Config.Argb8888).Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, file);

            // No content server listens (TELMERIX_API_ROOT): the download fails and the cached copy is shown.
            Assert.NotNull(MobileApp.Droid.Helpers.AndroidHelper.GetBitmapFromUrl("cached.png", "http://127.0.0.1:9/cached.png"));
        }
    }
}
