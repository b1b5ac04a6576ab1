using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Microsoft.Maui.Controls;
using MobileApp.Platforms.Android;
using MobileApp.Platforms.Android.Hooks;
using MobileApp.PlatformsHooks;
using MobileApp.PlatformsHooks.Events;
using MobileApp.Ui.Navigation;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelmerixMauiDroid.Tests
{
    /// <summary>
    /// Jobs AND-5 (its MAUI half) … AND-9: the head on the Android stand-in as the phone starts it (the application,
    /// then the launcher's activity), with the engine's MAUI app on the console device against stubs/TelmerixServer
    /// (a child process, ContentServer), its hooks, handlers and picture activities, on the device's screen.
    /// </summary>
    public class HeadJobTests
    {
        static readonly MainApplication App;

        static HeadJobTests()
        {
            var folder = Path.Combine(Path.GetTempPath(), "telmerix-maui-droid-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Path.Combine(folder, "device"));
            Environment.SetEnvironmentVariable("ANDROID_DATA", Path.Combine(folder, "android"));
            _ = Telmerix.Tests.ContentServer.Root;

            // The phone as hosts/TelmerixMauiDroid starts it (the application, then the launcher's activity), on a
            // thread of its own: the device's main thread runs MAUI's dispatcher and Android's main looper alike.
            MainApplication application = null;
            var start = new Thread(() => application = (MainApplication)TelmerixMauiDroid.Program.Start(null));
            start.Start();
            start.Join();
            App = application;
            Run(async () =>
            {
                for (var waited = 0; NavigationState.NavigationPage == null && waited < 20_000; waited += 100)
                    await Task.Delay(100);
            });
        }

        static void Run(Func<Task> work) => MauiDevice.Device.Run(work);

        // The device's screen on the app, as the host runs it (after what is done first): what it printed.
        static string Screen(string commands, Action first = null)
        {
            var screen = new StringWriter();
            Run(() =>
            {
                first?.Invoke();
                MauiDevice.Screen.Run(App.MauiApp, new StringReader(commands + "\nquit\n"), screen);
                return Task.CompletedTask;
            });
            return screen.ToString();
        }

        [Fact]
        public void AND_5_PushMessageReachesTheHeadsMessagingService()
        {
            // The device's push goes to the head's Firebase service, whose hook hands it to the engine's App: its text shows.
            var screen = Screen("push {\"message\":\"Concert tonight\",\"itemId\":\"3\"}\nanswer Ok");

            Assert.Contains("!! Concert tonight", screen);
            // Firebase's token reached the App, which registered the device with the push server.
            Telmerix.Tests.ContentServer.WaitForLine("[push] registered device " + MobileApp.Logic.Settings.PhoneId);
        }

        [Fact]
        public void AND_6_LauncherStartsTheEngineOnItsContentsFirstPage()
        {
            Assert.Same(MainActivity.Instance, ActivityStack.Top);
            Assert.True(MainActivity.Instance.IsActivityCreated);
            Assert.Same(NavigationState.NavigationPage, Microsoft.Maui.Controls.Application.Current.Windows.Single().Page);
            Assert.Equal("News", NavigationState.NavigationMenu.CurrentItem.CurrentItem.Title);
            var metrics = App.Resources.DisplayMetrics;
            Assert.Equal(Convert.ToInt32(metrics.WidthPixels / metrics.Density), DependencyService.Get<IDeviceHook>().ScreenWidth());
        }

        [Fact]
        public void AND_7_EngineKeepsItsContentInTheAppsFilesThroughTheHeadsHook()
        {
            Assert.IsType<FileSystemHook>(DependencyService.Get<IFileSystemHook>());
            Assert.IsType<AudioHook>(DependencyService.Get<IAudioHook>());
            Assert.True(File.Exists(Path.Combine(App.FilesDir.Path, "datacontent.json")));
            Assert.True(Directory.Exists(Path.Combine(App.FilesDir.Path, "medias", "pictures")));
        }

        [Fact]
        public void AND_7_TextFileNotInTheAppsFilesReadsEmpty()
        {
            string text = null;
            Run(async () => text = await DependencyService.Get<IFileSystemHook>().ReadTextAsync(Path.Combine("medias", "pictures"), "missing.svg"));

            Assert.Equal(string.Empty, text);
        }

        [Fact]
        public void AND_8_ContentsMapShowsItsRouteAndMarkersThroughTheRegisteredHandler()
        {
            var screen = Screen("tap 1\ntap Map\nwait 2000");

            Assert.Contains("[route] 46.2276,7.3591 to 46.2353,7.3625, 0.94 km", screen);
            Assert.Contains("([marker] Tourist office (46.2276,7.3591))", screen);
        }

        [Fact]
        public void AND_9_PictureChosenInTheGalleryReachesTheEngineReduced()
        {
            var picture = Path.Combine(App.FilesDir.Path, "gallery.png");
            using (var bitmap = new SkiaSharp.SKBitmap(2000, 1000))
            using (var file = File.Create(picture))
                bitmap.Encode(file, SkiaSharp.SKEncodedImageFormat.Png, 100);
            var results = new List<MediaPickerEventArgs>();
            // The picture dialog as the engine opens it: its button and the gallery are answered on the screen.
            Screen($"answer Select picture\nanswer {picture}", () =>
            {
                var hook = DependencyService.Get<IDeviceMediaPickerHook>();
                hook.PictureResult += (s, e) => results.Add(e);
                hook.TakeOrSelectPicture();
            });

            var result = Assert.Single(results);
            using var received = SkiaSharp.SKBitmap.Decode(result.PictureBytes);
            Assert.Equal((1600, 800), (received.Width, received.Height));
            Assert.Same(MainActivity.Instance, ActivityStack.Top);
        }
    }
}
