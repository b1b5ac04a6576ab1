using System.IO;
using System.Linq;
using MobileApp.BLL;
using MobileApp.Forms;
using Newtonsoft.Json.Linq;
using Xunit;
using Xunit.Abstractions;

// The jobs as a user does them: the app on the console device, its API on 127.0.0.1.
public class JobTests
{
    static readonly GarmentServer Server = GarmentServer.Instance;
    readonly ITestOutputHelper log;

    public JobTests(ITestOutputHelper log)
    {
        this.log = log;
        Server.Reset();
        Server.Replies["/api/garment/SearchItems/"] = (200, "[]");
        Server.Replies["/api/garment/GetProductCatagories/"] = (200, "[]");
    }

    /// <summary>Starts the app on a fresh install, version 2.3.1, runs the commands and gives what the screen showed.</summary>
    string Run(params string[] commands)
    {
        FormsDevice.Device.Init("GarmentTests");
        FormsDevice.Device.AppVersion = "2.3.1";
        Xamarin.Essentials.Preferences.Clear();
        var screen = new StringWriter();
        FormsDevice.Screen.Run(new App(), new StringReader(string.Join("\n", commands)), screen);
        log.WriteLine(screen.ToString());
        return screen.ToString();
    }

    static readonly string[] SignIn = { "tap menu", "tap Login", "type 3 ana@example.org", "type 5 s3cret", "tap Signin" };

    void SignedInReplies(bool termsAccepted)
    {
        Server.Replies["/api/garment/Login/"] = (200, "{\"DisplayName\":\"Ana\",\"UserId\":42,\"IsSuccessfull\":true}");
        Server.Replies["/api/garment/AccountStatus/"] = (200, "{\"DisplayName\":\"Ana\"}");
        Server.Replies["/api/garment/ValidateTaC/"] = (200, $"{{\"IsAccepted\":{(termsAccepted ? "true" : "false")}}}");
    }

    [Fact]
    public void GAR_1_SignIn_AsksForTheTermsUntilAccepted_ThenOpensTheSignedInMenu()
    {
        SignedInReplies(termsAccepted: false);
        Server.Replies["/api/garment/GetUser/"] = (200, "{\"UserId\":42,\"Email\":\"ana@example.org\",\"TermsAccepted\":false}");
        Server.Replies["/api/garment/Update/"] = (200, "true");

        var screen = Run(SignIn.Concat(new[] { "tap I Agree", "tap menu" }).ToArray());

        var status = JObject.Parse(Server.Last("/api/garment/AccountStatus/").Body);
        Assert.Equal((42, 2, "2.3.1"), ((int)status["Id"], (int)status["Type"], (string)status["Version"]));
        Assert.Contains("== Terms And Conditions ==", screen);
        Assert.True((bool)JObject.Parse(Server.Last("/api/garment/Update/").Body)["TermsAccepted"]);
        Assert.True(GlobalAccess.IsSignedIn && GlobalAccess.TermsAccepted);
        Assert.Contains("- Sign Out", screen.Split("> tap menu").Last());
    }

    [Fact]
    public void GAR_7_RejectingAParcel_SendsTheReasonWithAPhotoFromTheCamera()
    {
        SignedInReplies(termsAccepted: true);
        var yesterday = System.DateTime.Now.AddDays(-1).ToString("s");
        Server.Replies["/api/garment/GetTransactions/"] = (200, $"[{{\"ID\":9,\"StateID\":4,\"OwnerID\":5,\"Description\":\"Red dress\",\"DeliveryDate\":\"{yesterday}\"}}]");
        Server.Replies["/api/garment/CollectionStatus/"] = (200, "{\"Success\":true}");
        var photo = Path.GetTempFileName();
        File.WriteAllBytes(photo, new byte[] { 0xFF, 0xD8, 1, 2, 3 });

        Run(SignIn.Concat(new[] { "tap menu", "tap Transactions", "tap Red dress", "type 7 Torn sleeve", "tap Reject Parcel", "answer " + photo }).ToArray());

        var sent = JObject.Parse(Server.Last("/api/garment/CollectionStatus/").Body);
        Assert.Equal((42, 9, false, "Torn sleeve"), ((int)sent["UserId"], (int)sent["SaleId"], (bool)sent["Success"], (string)sent["Comment"]));
        Assert.Equal(new byte[] { 0xFF, 0xD8, 1, 2, 3 }, System.Convert.FromBase64String((string)sent["Photo"]));
    }
}
