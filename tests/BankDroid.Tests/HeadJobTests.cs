/*
 * Starts the Android head the way a real launch does, with the bank server running as a child
 * process the app is pointed at. It waits for the log-in page on the Android platform, then opens
 * a third-party consent link. It checks that the log-in switches to Xs2a mode and that the link's
 * token is stored.
 */
using System.Diagnostics;
using DrameLix;
using DrameLix.Platforms.Android;
using DrameLix.Util;
using MobileApp.Shared.Configuration;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Startup;
using Xunit;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Enums;

/// <summary>
/// AND-17: the bank app's Android head started as hosts/BankDroid starts it (Android creates the application, the
/// launcher starts the activity marked MainLauncher) on DrameLix's Android platform, against stubs/BankServer.
/// </summary>
public class HeadJobTests
{
    [Fact]
    public void AND_17_TheLauncherStartsTheBankOnItsAndroidPlatformAndATppLinkStartsTheLogInInItsMode()
    {
        // A fresh temporary folder per run keeps device and Android data from earlier runs out.
        var folder = Directory.CreateTempSubdirectory("bank-droid-tests-").FullName;
        Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Path.Combine(folder, "device"));
        Environment.SetEnvironmentVariable("ANDROID_DATA", Path.Combine(folder, "android"));
        var server = StartServer();
        var application = BankDroid.Program.Start();

        MauiDevice.Device.Run(async () =>
        {
            MauiDevice.Device.Start(application.MauiApp);
            Assert.IsType<AndroidPlatform>(DependencyUtils.GetDependency<IPlatform>());
            await Until(() => (Microsoft.Maui.Controls.Shell.Current?.CurrentItem?.CurrentItem?.CurrentItem as Microsoft.Maui.Controls.IShellContentController)?.GetOrCreateContent()
                is MobileApp.Shared.Views.Phone.Login.LoginPageGalvelio);

            // A third party's request opened on the phone: the activity keeps its token and the log-in's mode.
            var token = await new HttpClient().PostAsync(server + "tpp/consent?subscription=735000010189&provider=BudgetApp&type=ais", null).Result.Content.ReadAsStringAsync();
            // The server's reply comes in quotes, which are trimmed before the token goes into the
            // link and into the comparison.
            AndroidDevice.Screen.Open(StartupConstants.URI_INTENT_XS2A_TPP + "?" + StartupConstants.URI_QUERY_XS2A_TOKEN + "=" + token.Trim('"'));
            await Until(() => DependencyUtils.GetDependency<ILoginManager>().StartupMode == StartupModus.Xs2a);
            Assert.Equal(token.Trim('"'), PreferencesUtils.GetObject<Xs2aIntentDataModel>(AppConstants.MEM_KEY_XS2A_DATA).ScaSessionToken);
        });
    }

    private static async Task Until(Func<bool> condition)
    {
        // Checks every 50 ms for up to 10 000 ms, about 200 checks, and the final assert fails if
        // the condition is still false after that.
        for (var waited = 0; waited < 10_000 && !condition(); waited += 50)
        {
            await Task.Delay(50);
        }

        Assert.True(condition());
    }

    /// <summary>stubs/BankServer on a free port; the app pointed at it.</summary>
    private static string StartServer()
    {
        // Port 0 lets the server take a free port, and the real URL is read from its output.
        var server = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "BankServer.dll")}\" --urls http://127.0.0.1:0")
        {
            RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory
        });
        // The server's whole process tree is killed when the test process exits.
        AppDomain.CurrentDomain.ProcessExit += (_, _) => server.Kill(true);
        string line;
        while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("BankServer listening on "))
        {
        }

        // Skips the 24 characters of the "BankServer listening on " prefix, keeps the first of the
        // comma-separated URLs and makes it end in exactly one slash.
        var url = line![24..].Split(',')[0].Trim().TrimEnd('/') + "/";
        // The rest of the output keeps being read so the redirected pipe never fills and stalls
        // the server.
        Task.Run(() => server.StandardOutput.ReadToEnd());
        Environment.SetEnvironmentVariable("BANK_SERVER_URL", url);
        Environment.SetEnvironmentVariable("BANK_ENVIRONMENT", "Local");
        return url;
    }
}
