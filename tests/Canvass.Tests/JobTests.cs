using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using MobileApp;
using MobileApp.Views;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xunit;
using Xunit.Abstractions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The jobs as a volunteer does them: the app on the console device, its API on 127.0.0.1.
public class JobTests : IDisposable
{
    static readonly CanvassApi Api = new CanvassApi();
    // Into the campaign's walk list, then the household at 483 George St.
    static readonly string[] OpenHousehold = { "tap North", "tap 8" };
    readonly ITestOutputHelper log;

    [ModuleInitializer]
    internal static void Device()
    {
        var home = Path.Combine(Path.GetTempPath(), "canvass-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", home);
        Environment.SetEnvironmentVariable("CANVASS_API_URL", Api.Url);
        // The volunteer allowed the app the location earlier.
        Directory.CreateDirectory(Path.Combine(home, "CanvassTests"));
        File.WriteAllText(Path.Combine(home, "CanvassTests", "permissions.json"), "{\"permissions\":{\"LocationWhenInUse\":\"Granted\"}}");
    }

    public JobTests(ITestOutputHelper log) => this.log = log;

    public void Dispose() => SecureStorage.Remove(SECURESTORAGE.AuthData);

    /// <summary>
    /// Starts the app on a device with a passcode and the given GPS fix (none: null), signed in unless told
    /// otherwise; runs the commands and gives what the screen showed.
    /// </summary>
    string Run(bool signedIn, double[] fix, params string[] commands)
    {
        FormsDevice.Device.Init("CanvassTests");
        typeof(Location).Assembly.GetType("Xamarin.Essentials.StandIn").GetField("Location", BindingFlags.NonPublic | BindingFlags.Static)
            .SetValue(null, fix == null ? null : new Location(fix[0], fix[1]));
        deviceParam.isPasscode = true;
        vwSplashScreen.isFinish = signedIn;
        if (signedIn)
            SecureStorage.SetAsync(SECURESTORAGE.AuthData, "{\"access_token\":\"tok-ana\",\"userName\":\"ana\"}").Wait();
        APPPROPERTIES.userID = "7";
        Api.Calls.Clear();
        var screen = new StringWriter();
        FormsDevice.Screen.Run(new App(), new StringReader(string.Join("\n", commands)), screen);
        log.WriteLine(screen.ToString());
        return screen.ToString();
    }

    static double[] Near => new[] { CanvassApi.Lat + 0.0001, CanvassApi.Long };

    [Fact]
    public void CAN_1_LogIn_WithTheTextedCode_RegistersTheDevice_AndOpensTheCanvasses()
    {
        var screen = Run(false, null, "wait 6000", "type 2 ana", "tap 2", "type 2 1", "type 3 2", "type 4 3", "type 5 4", "type 6 5");

        Assert.Contains("ending with 789", screen);
        var login = System.Web.HttpUtility.ParseQueryString(Api.Last("/api/authtoken").Body);
        Assert.Equal(("password", "ana$" + deviceParam.IdDevice, "12345"), (login["grant_type"], login["username"], login["password"]));
        var device = System.Web.HttpUtility.ParseQueryString(Api.Last("/api/Doorknock/PushAddUpdateDevice").Body);
        Assert.Equal(("tok-ana", "7", deviceParam.IdDevice), (Api.Last("/api/Doorknock/PushAddUpdateDevice").Token, device["UserID"], device["DeviceID"]));
        Assert.Contains("== Available Canvasses ==", screen);
        Assert.Contains("North Ward", screen);
    }

    [Fact]
    public void CAN_1_WrongCode_ShowsTheServersReason_AndStaysOnTheLogin()
    {
        var screen = Run(false, null, "wait 6000", "type 2 ana", "tap 2", "type 2 9", "type 3 9", "type 4 9", "type 5 9", "type 6 9");

        Assert.Contains("The code is wrong.", screen);
        Assert.Null(Api.Last("/api/Doorknock/PushAddUpdateDevice"));
    }

    [Fact]
    public void CAN_5_Doorknocked_SavesAContactForTheTickedResident_WithTheVotesRecorded()
    {
        // Doorknocked, Ana ticked, on her page a federal vote for Labor, back, save.
        Run(true, Near, OpenHousehold.Concat(new[] { "tap 9", "tap 14", "tap 16", "tap 5", "answer Labor", "back", "tap SAVE", "answer No" }).ToArray());

        var save = Api.Last("/api/Doorknock/SaveHouseHold");
        Assert.Equal(("1", "100", "5"), (save.Query["campaignID"], save.Query["addressID"], save.Query["completedID"]));
        var items = JArray.Parse(save.Body).Select(i => $"{i["FeedbackID"]} {i["Type"]} {i["Text"]} {i["Code"]} {i["CreatedBy"]}");
        Assert.Equal(new[] { "11 Federal Vote Labor 3 7", "11 Contact 17 0 7" }, items);
    }

    [Fact]
    public void CAN_5_SorryIMissedYou_SavesAMissedContactForEveryResident()
    {
        Run(true, Near, OpenHousehold.Concat(new[] { "tap 11", "tap SAVE", "answer No" }).ToArray());

        var items = JArray.Parse(Api.Last("/api/Doorknock/SaveHouseHold").Body).Select(i => $"{i["FeedbackID"]} {i["Type"]} {i["Text"]}");
        Assert.Equal(new[] { "11 Contact 26", "12 Contact 26" }, items);
    }

    [Fact]
    public void CAN_5_Doorknocked_WithNoResidentTicked_IsRefused()
    {
        var screen = Run(true, Near, OpenHousehold.Concat(new[] { "tap 9", "tap SAVE" }).ToArray());

        Assert.Contains("Please select at least 1 constituent", screen);
        Assert.Null(Api.Last("/api/Doorknock/SaveHouseHold"));
    }

    /// <summary>A change is saved only from the address: within 500 m of it, with a GPS fix.</summary>
    [Theory]
    [InlineData(0.0050, "You need to be at the address to make an update")]
    [InlineData(double.NaN, "Please check your location service permission")]
    public void CAN_5_SavingAwayFromTheAddress_IsRefused(double latitudeOffset, string alert)
    {
        var fix = double.IsNaN(latitudeOffset) ? null : new[] { CanvassApi.Lat + latitudeOffset, CanvassApi.Long };
        var screen = Run(true, fix, OpenHousehold.Concat(new[] { "tap 11", "tap SAVE" }).ToArray());

        Assert.Contains(alert, screen);
        Assert.Null(Api.Last("/api/Doorknock/SaveHouseHold"));
    }
}
