using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MobileApp;
using MobileApp.Views;
using Xunit;
using Xunit.Abstractions;

// The jobs as a volunteer does them: the app started as hosts/Canvass starts it, on the console device, against the
// stand-in server. Every run is a fresh start of the app, so it begins at the splash screen and the log-in.
public class JobTests
{
    // A few metres from 483 George St, the first household of the North Ward walk list.
    const double Lat = -33.8733, Long = 151.2062;
    readonly ITestOutputHelper log;

    public JobTests(ITestOutputHelper log) => this.log = log;

    /// <summary>Starts the app with the GPS fix given, logs in as the volunteer, runs the commands and gives the screen.</summary>
    string Run(string user, double lat, double lon, params string[] commands) => Run(CanvassFixture.LogIn(user).Concat(commands));

    string Run(IEnumerable<string> commands, double lat = Lat, double lon = Long)
    {
        Canvass.Program.Start();
        FormsDevice.Device.SetLocation(lat, lon);
        vwSplashScreen.isFinish = false;
        var screen = new StringWriter();
        FormsDevice.Screen.Run(new App(), new CanvassFixture.Script(commands), screen);
        log.WriteLine(screen.ToString());
        return screen.ToString();
    }

    /// <summary>The part of the screen's output after the last time the command was given.</summary>
    static string After(string screen, string command) => screen.Substring(screen.LastIndexOf("> " + command, StringComparison.Ordinal));

    [Fact]
    public void CAN_1_LogIn_WithTheTextedCode_RegistersTheDevice_AndOpensTheCanvasses()
    {
        var sent = CanvassFixture.Lines.Count;

        var screen = Run("ana", Lat, Long);

        Assert.Contains("SMS has been sent to mobile number ending with 789", screen);
        CanvassFixture.WaitForLine(sent, "[device] ana (user 7)", "device " + FormsDevice.Device.DeviceId, "push token " + FormsDevice.Device.PushToken);
        Assert.Contains("== Available Canvasses ==", screen);
    }

    [Fact]
    public void CAN_1_AWrongCode_IsRefused_AndTheLogInStays()
    {
        var screen = Run(CanvassFixture.LogIn("ana", wrongCode: "00000"));

        Assert.Contains("The user name or code is incorrect.", screen);
        Assert.DoesNotContain("== Available Canvasses ==", screen);
    }

    [Fact]
    public void CAN_2_OnADeviceWithoutPasscode_TheCanvassesStayLocked()
    {
        Environment.SetEnvironmentVariable("FORMSDEVICE_PASSCODE", "off");
        try
        {
            var screen = Run("ana", Lat, Long, "back");

            Assert.Contains("Passcode Lock Required", After(screen, "back"));
            Assert.DoesNotContain("North Ward", screen);
        }
        finally
        {
            Environment.SetEnvironmentVariable("FORMSDEVICE_PASSCODE", null);
        }
    }

    [Fact]
    public void CAN_3_MyCampaigns_OnlyTheStartedOneOpens()
    {
        var screen = Run("ana", Lat, Long, "tap South", "tap North");

        var list = After(screen, "tap South");
        Assert.Matches(@"North Ward Doorknock \| .* \| Available Now, expires in", list);
        Assert.Contains("South Ward Doorknock | Available in 2 days", list);
        Assert.Contains("== Available Canvasses ==", list.Split("> tap North")[0]);
        Assert.Contains("== Walk List ==", After(screen, "tap North"));
    }

    [Fact]
    public void CAN_4_CampaignMap_ShowsTheHouseholdsAsPins_AndAPinOpensItsHousehold()
    {
        var screen = Run("ana", Lat, Long, "tap North", "tap Map", "answer Allow", "tap 483 George");

        var map = After(screen, "answer Allow").Split("\n> ")[0];
        Assert.Equal(3, map.Split("(pin: ").Length - 1);
        Assert.Matches(@"\(pin: (Pending|Doorknocked|Sorry I Missed You) \| 4/ 200 Pitt St  Sydney 2000\)", map);
        Assert.Contains("== 483 George St  Sydney 2000 ==", After(screen, "tap 483 George"));
    }

    [Fact]
    public void CAN_5_RecordAHouseholdVisit_IsSavedAndReadBack()
    {
        var sent = CanvassFixture.Lines.Count;

        // Doorknocked, Maria ticked, on her page a federal vote for Labor, back, save; then open the household again.
        var screen = Run("ana", Lat, Long, "tap North", "tap Map", "answer Allow", "tap 483 George", "tap 9", "tap 14", "tap Maria", "tap 5", "answer Labor", "back",
            "tap SAVE", "answer Allow", "answer No", "tap Return", "tap 483 George");

        CanvassFixture.WaitForLine(sent, "[visit] ana saved 483 George St (North Ward Doorknock): Doorknocked, 3 contact items");
        var again = After(screen, "tap 483 George");
        Assert.Contains("[x] switch", again.Split("Doorknocked")[0]);
        Assert.Matches(@"\d\d/\d\d/\d{4} \d\d:\d\d Doorknocked by ana", again);
    }

    [Fact]
    public void CAN_5_AFollowUp_IsMailedToTheCampaignCoordinator()
    {
        var sent = CanvassFixture.Lines.Count;

        Run("ana", Lat, Long, "tap North", "tap Map", "answer Allow", "tap 501 George", "tap 11", "type 14 Call about the bus stop", "tap FOLLOW UP", "answer OK");

        CanvassFixture.WaitForLine(sent, "[mail] To north.ward@campaign.example: follow up 501 George St (North Ward Doorknock)", "from ana: Call about the bus stop");
    }

    [Fact]
    public void CAN_5_Doorknocked_WithNoResidentTicked_IsRefused()
    {
        var sent = CanvassFixture.Lines.Count;

        var screen = Run("ana", Lat, Long, "tap North", "tap Map", "answer Allow", "tap 501 George", "tap 9", "tap SAVE", "answer Allow");

        Assert.Contains("Please select at least 1 constituent", screen);
        Assert.DoesNotContain(CanvassFixture.Lines.Skip(sent), l => l.StartsWith("[visit]"));
    }

    /// <summary>A visit is saved only at the address: 500 m or more away is refused.</summary>
    [Fact]
    public void CAN_5_SavingAwayFromTheAddress_IsRefused()
    {
        var sent = CanvassFixture.Lines.Count;

        var screen = Run(CanvassFixture.LogIn("ana").Concat(new[] { "tap North", "tap Map", "answer Allow", "tap 501 George", "tap 11", "tap SAVE", "answer Allow" }), Lat + 0.005, Long);

        Assert.Contains("You need to be at the address to make an update", screen);
        Assert.DoesNotContain(CanvassFixture.Lines.Skip(sent), l => l.StartsWith("[visit]"));
    }

    /// <summary>A resident ticked and unticked is listed once; a save refused on leaving keeps the page and its changes.</summary>
    [Fact]
    public void CAN_5_ASaveRefusedOnLeaving_KeepsAskingToSave()
    {
        var screen = Run("ana", Lat, Long, "tap North", "tap Map", "answer Allow", "tap 501 George", "tap 14", "tap 14", "tap 9", "tap Return", "answer Yes", "answer OK", "tap Return");

        Assert.Single(Regex.Matches(After(screen, "tap 14").Split("\n> ")[0], "Grace Nguyen"));
        Assert.Contains("Save before moving away from this household?", After(screen, "tap Return"));
    }

    [Fact]
    public void CAN_6_SwitchAccount_LogsOutAndInAsAnotherVolunteer()
    {
        var screen = Run(CanvassFixture.LogIn("ana").Concat(new[] { "tap Account", "tap LOGOUT" }).Concat(CanvassFixture.LogIn("ben"))
            .Concat(new[] { "tap Canvasses", "tap refresh" }));

        Assert.Contains("mobile number ending with 432", screen);
        var canvasses = After(screen, "tap refresh");
        Assert.Contains("North Ward Doorknock", canvasses);
        Assert.DoesNotContain("South Ward Doorknock", canvasses);
    }
}
