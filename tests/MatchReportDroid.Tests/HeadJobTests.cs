using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using MobileApp.Droid;
using Xunit;

namespace MatchReportDroid.Tests
{
    /// <summary>
    /// Job AND-16: the head from its launcher as hosts/MatchReportDroid starts it (the splash, then the main activity
    /// loading the App), its loading dialog and push service, on the host's screen against stubs/MatchReportServer.
    /// </summary>
    public class HeadJobTests
    {
        static HeadJobTests()
        {
            var server = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "MatchReportServer.dll")}\" --urls http://127.0.0.1:0")
            {
                RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory
            });
            AppDomain.CurrentDomain.ProcessExit += (_, _) => { try { server.Kill(true); } catch (InvalidOperationException) { } };
            string line;
            while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("MatchReportServer listening on "))
            {
            }
            var uri = (line ?? throw new InvalidOperationException("MatchReportServer did not start")).Substring(31).Split(',')[0].Trim().TrimEnd('/') + "/";
            Environment.SetEnvironmentVariable("MATCHREPORT_API_BASE_URL", uri);
            Environment.SetEnvironmentVariable("MATCHREPORT_REPORTING_BASE_URL", uri);
            var folder = Directory.CreateTempSubdirectory("matchreport-droid-tests").FullName;
            Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Path.Combine(folder, "device"));
            Environment.SetEnvironmentVariable("ANDROID_DATA", Path.Combine(folder, "android"));
            Environment.SetEnvironmentVariable("FORMSDEVICE_WAIT_MS", "30000");
            // On a thread of its own: outside FormsDevice.Device.Run no test thread is the device's main thread.
            var init = new Thread(() => Program.Start(null));
            init.Start();
            init.Join();
        }

        [Fact]
        public void AND_16_LoadingDialogAndPushOnTheAppStartedFromTheLauncher()
        {
            var output = new StringWriter();
            FormsDevice.Device.Run(() =>
            {
                FormsDevice.Screen.Run(Xamarin.Forms.Application.Current, new StringReader("type 2 jsmith\ntype 4 Whistle#2024\ntap Log In\ntap Rovers v United\ntap Save\n"
                    + "push {\"title\":\"Report due\",\"body\":\"Rovers v United\"}\nquit\n"), output);
                return Task.CompletedTask;
            });

            Assert.IsType<MainActivity>(ActivityStack.Top);
            Assert.Contains("(busy) Saving Report...", output.ToString());
            // The open activity shows the push message itself.
            Assert.Contains("!! Report due", output.ToString());
        }
    }
}
