using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;
using Microsoft.Maui.ApplicationModel;
using MobileApp.Platforms.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelmerixMauiDroid.Tests
{
    public class HeadJobTests
    {
        static MainApplication App;

        static HeadJobTests()
        {
            var folder = Path.Combine(Path.GetTempPath(), "telmerix-maui-droid-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Path.Combine(folder, "device"));
            Environment.SetEnvironmentVariable("ANDROID_DATA", Path.Combine(folder, "android"));
            var server = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "TelmerixServer.dll")}\" --urls http://127.0.0.1:0")
            {
                RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory
            });
            AppDomain.CurrentDomain.ProcessExit += (_, _) => server.Kill(true);
            string line;
            while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("TelmerixServer listening on ")) { }
            var root = line.Substring(28).Split(',')[0].Trim();
            foreach (var setting in new[] { "TELMERIX_API_ROOT", "TELMERIX_PUSH_ROOT", "TELMERIX_STORE_ROOT" })
                Environment.SetEnvironmentVariable(setting, root);
            Environment.SetEnvironmentVariable("TELMERIX_MEDIA_ROOT", root + "/media");
            var init = new Thread(() =>
            {
                MauiDevice.Device.Init("TelmerixMauiDroid");
                Android.OS.Looper.PrepareMainLooper(SynchronizationContext.Current, () => MainThread.IsMainThread);
            });
            init.Start();
            init.Join();
            MauiDevice.Device.Run(async () =>
            {
                App = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                // On Android, .NET's documents folder is the app's files folder.
                Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Directory.CreateDirectory(App.FilesDir.Path).FullName);
                App.OnCreate();
                Application.Context.StartActivity(new Intent(Application.Context, typeof(MainActivity)).SetAction(Intent.ActionMain).AddCategory(Intent.CategoryLauncher).SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask));
                await Task.Delay(3000);
            });
        }

        [Fact]
        public void AND_6_Start()
        {
            Assert.NotNull(MainActivity.Instance);
            var window = Microsoft.Maui.Controls.Application.Current.Windows.Single();
            Console.WriteLine(window.Page);
            Console.WriteLine(MobileApp.Ui.Navigation.NavigationState.NavigationPage?.CurrentPage?.Title);
        }
    }
}
