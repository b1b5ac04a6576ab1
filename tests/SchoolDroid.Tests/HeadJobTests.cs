using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using MobileApp.Droid;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SchoolDroid.Tests
{
    /// <summary>
    /// Jobs AND-10 and AND-11: the head from its launcher as hosts/SchoolDroid starts it (the device booted, the
    /// launcher's MainActivity loading the school App), its device services and receivers, on the host's screen
    /// against stubs/SchoolServer.
    /// </summary>
    public class HeadJobTests
    {
        static readonly string BaseUrl;

        static HeadJobTests()
        {
            var server = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "SchoolServer.dll")}\" --urls http://127.0.0.1:0")
            {
                RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory
            });
            AppDomain.CurrentDomain.ProcessExit += (_, _) => { try { server.Kill(true); } catch (InvalidOperationException) { } };
            string line;
            while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("SchoolServer listening on "))
            {
            }
            BaseUrl = (line ?? throw new InvalidOperationException("SchoolServer did not start")).Substring(26).Split(',')[0].Trim().TrimEnd('/');
            foreach (var name in new[] { "SCHOOL_API_URL", "SCHOOL_PORTAL_API_URL", "SCHOOL_DIARY_SERVICE_URL" })
                Environment.SetEnvironmentVariable(name, BaseUrl + "/api/");
            Environment.SetEnvironmentVariable("SCHOOL_FILES_URL", BaseUrl + "/files/");
            var folder = Directory.CreateTempSubdirectory("school-droid-tests").FullName;
            Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Path.Combine(folder, "device"));
            Environment.SetEnvironmentVariable("ANDROID_DATA", Path.Combine(folder, "android"));
            Environment.SetEnvironmentVariable("FORMSDEVICE_WAIT_MS", "30000");
            // On a thread of its own: outside FormsDevice.Device.Run no test thread is the device's main thread.
            var init = new Thread(() => Program.Start(null));
            init.Start();
            init.Join();
        }

        /// <summary>The parent signs in (already signed in, the commands do nothing), then the commands; the screen printed.</summary>
        static string Screen(params string[] commands)
        {
            var output = new StringWriter();
            FormsDevice.Device.Run(() =>
            {
                FormsDevice.Screen.Run(Xamarin.Forms.Application.Current, new StringReader(string.Join("\n", new[] { "type 2 ivanova", "type 4 parol", "tap Войти" }.Concat(commands)) + "\nquit\n"), output);
                return Task.CompletedTask;
            });
            return output.ToString();
        }

        [Fact]
        public void AND_10_HomeworkFileDownloadsThroughTheSystemsDownloadManager()
        {
            var screen = Screen("tap Дневник", "tap ПН", "tap Задачи к уроку", "tap Загрузить");

            Assert.Contains("(toast) Файл lessonhomework успешно загружен на устройство", screen);
            Assert.NotEmpty(Directory.GetFiles(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath));
            // The diary's database is in the app's own files (SQLite_Android).
            Assert.True(File.Exists(Path.Combine(Application.Context.FilesDir.Path, "mydb.db")));
        }

        [Fact]
        public void AND_11_BootReceiversAlarmBringsANewMarkAsANotification()
        {
            Screen();
            using (var http = new HttpClient())
                http.GetStringAsync(BaseUrl + "/office/mark?userId=2&value=4").Wait();
            var alarms = (AlarmManager)Application.Context.GetSystemService(Context.AlarmService);
            var notifications = (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);

            // The alarm the boot receiver set (or the background receiver set again) goes off now.
            var alarm = alarms.Alarms.Last();
            Assert.Equal(typeof(BackgroundReceiver), alarm.operation.Intent.ComponentType);
            FormsDevice.Device.Run(() =>
            {
                alarm.operation.Send();
                return Task.CompletedTask;
            });

            Assert.Contains(notifications.Posted.Values, n => n.Text?.Contains("Оценка: 4") == true);
        }
    }
}
