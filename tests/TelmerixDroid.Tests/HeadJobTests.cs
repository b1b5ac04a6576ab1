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
        static readonly CustomApplication App;

        static HeadJobTests()
        {
            var folder = Path.Combine(Path.GetTempPath(), "telmerix-droid-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Path.Combine(folder, "device"));
            Environment.SetEnvironmentVariable("ANDROID_DATA", Path.Combine(folder, "android"));
            // No content server: the engine's start-up calls fail at once.
            Environment.SetEnvironmentVariable("TELMERIX_API_ROOT", "http://127.0.0.1:9");
            var init = new Thread(() => FormsDevice.Device.Init("Telmerix"));
            init.Start();
            init.Join();

            // The device starts the application, then the launcher activity, which starts the main one.
            App = new CustomApplication();
            App.OnCreate();
            var splash = new SplashScreen();
            Call(splash, "OnCreate", (Android.OS.Bundle)null);
            var started = AndroidDevice.Current.StartedActivities.Last();
            FormsDevice.Device.Run(() =>
            {
                var main = (MainActivity)Activator.CreateInstance(started.ComponentType);
                main.Intent = started;
                Call(main, "OnCreate", (Android.OS.Bundle)null);
                Call(main, "OnStart");
                Call(main, "OnResume");
                return System.Threading.Tasks.Task.CompletedTask;
            });
        }

        static void Call(object target, string method, params object[] arguments)
            => target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, arguments.Select(a => a?.GetType() ?? typeof(Android.OS.Bundle)).ToArray(), null).Invoke(target, arguments);

        static NotificationManager Notifications => (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);

        [Fact]
        public void AND_1_StartLoadsTheEngineWithTheHeadsHooks()
        {
            Assert.Equal(typeof(MainActivity), AndroidDevice.Current.StartedActivities.First().ComponentType);
            Assert.NotNull(MainActivity.Instance);
            Assert.IsType<MobileApp.App>(Xamarin.Forms.Application.Current);
            Assert.IsType<DeviceHook>(DependencyService.Get<IDeviceHook>());
            Assert.IsType<BeaconHook>(DependencyService.Get<IBeaconHook>());
            // The screen's size in density-independent units, as the engine lays its pages out.
            var metrics = Application.Context.Resources.DisplayMetrics;
            Assert.Equal(Convert.ToInt32(metrics.WidthPixels / metrics.Density), DependencyService.Get<IDeviceHook>().ScreenWidth());
        }

        [Fact]
        public void AND_2_LocationFixesReachTheEngineUntilStopped()
        {
            var hook = DependencyService.Get<IDeviceLocationHook>();
            Assert.IsType<DeviceLocationHook>(hook);
            var fixes = new List<LocationEventArgs>();
            EventHandler<LocationEventArgs> handler = (s, e) => { lock (fixes) fixes.Add(e); };
            hook.LocationUpdated += handler;
            var manager = (LocationManager)Application.Context.GetSystemService(Context.LocationService);

            var id = hook.StartUpdatingLocation();
            manager.SetTestProviderLocation(LocationManager.GpsProvider, new Location(LocationManager.GpsProvider) { Latitude = 46.2, Longitude = 6.15 });
            // A network fix after a GPS one is dropped.
            manager.SetTestProviderLocation(LocationManager.NetworkProvider, new Location(LocationManager.NetworkProvider) { Latitude = 1, Longitude = 1 });
            hook.StopUpdatingLocation(id);
            manager.SetTestProviderLocation(LocationManager.GpsProvider, new Location(LocationManager.GpsProvider) { Latitude = 2, Longitude = 2 });
            hook.LocationUpdated -= handler;

            Assert.NotEmpty(fixes);
            Assert.All(fixes, f => Assert.Equal((6.15, 46.2), (f.Longitude, f.Latitude)));
        }

        [Fact]
        public void AND_3_EnteringABeaconRegionPostsItsNotification()
        {
            LogicState.CurrentDataContent = new DataContent { BeaconFeature = BeaconFeature.WithBackground, BeaconRegionEntryNotification = "Welcome to the hall", BeaconRegionEntryMessage = "Hall" };
            var beacons = BeaconHook.SharedBeaconHook;
            beacons.DefineMajorAndMinorsForRegions("75", new List<string> { "12" });
            beacons.IsReadyForRanging();
            var before = Notifications.Posted.Count;

            var heard = new Beacon.Builder().SetId1("e6f43d5c-bc74-4879-8af1-5140312385fa").SetId2("75").SetId3("12").SetRssi(-65).SetTxPower(-59).Build();
            BeaconManager.GetInstanceForApplication(App).ReportScan(new[] { heard });
            beacons.StopMonitoringBeacons();

            var posted = Notifications.Posted.Values.Last();
            Assert.Equal(before + 1, Notifications.Posted.Count);
            Assert.Equal(("ObvaDex", "Welcome to the hall"), (posted.Title, posted.Text));
            Assert.Equal("Hall", posted.ContentIntent.Intent.GetStringExtra("BeaconExtraMessage"));
            Assert.Equal(typeof(MainActivity), posted.ContentIntent.Intent.ComponentType);
        }

        [Fact]
        public void AND_4_AreaMapDrawsItsCircleOnceTheMapAndItsElementsAreReady()
        {
            FormsDevice.Device.Run(() =>
            {
                var map = new MapExtended { ContentType = MapContentType.Circle, CircleRadius = 300, OverlayPoints = new List<Position> { new Position(46.2, 6.15) } };
                // The renderer the head exports for maps, as the platform makes it for the map shown.
                var renderer = Assert.IsType<MapExtendedRenderer>(Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext(map, MainActivity.Instance));
                map.MapElementsReady = true;

                var googleMap = (GoogleMap)typeof(Xamarin.Forms.Maps.Android.MapRenderer).GetProperty("NativeMap", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(renderer);
                var circle = Assert.Single(googleMap.Circles);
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

            push.OnMessageReceived(new RemoteMessage(new Dictionary<string, string> { ["message"] = "Match tonight", ["itemId"] = "42" }));
            Assert.Empty(received);
            hook.AreEventsSet = true;
            // A message with no body is dropped.
            push.OnMessageReceived(new RemoteMessage(new Dictionary<string, string> { ["itemId"] = "43" }));

            var message = Assert.Single(received);
            Assert.Equal(("Match tonight", "42"), (message.Message, message.NewsId));
        }
    }
}
