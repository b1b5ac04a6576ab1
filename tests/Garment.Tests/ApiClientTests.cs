/*
 * Checks how the app's GarmentApi client turns server replies into results or ConnectionException
 * messages, using a scripted server whose reply for each path is set per test and whose received
 * requests are kept. The constructor resets it, so replies set by one test never reach the next.
 * One test goes through the app's start-up and GlobalAccess instead of calling the client
 * directly, and one uses a port where nothing listens.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.BLL;
using Newtonsoft.Json.Linq;
using Xunit;

// GarmentApi's answers as the pages get them: a refused call reaches the page as a ConnectionException with the
// reason to show, whatever the server answered (a listener gives the replies the stand-in server never gives).
public class ApiClientTests
{
    static readonly ScriptedApi Server = ScriptedApi.Instance;

    public ApiClientTests() => Server.Reset();

    static GarmentApi Api() => new GarmentApi(Server.Url + "/api/garment");

    /// <summary>
    /// Each row is status, body and expected message: a JSON Reason is shown as it is, a 500's body
    /// gives way to a fixed text, a 404's plain body is shown, and even a 204 counts as refused for
    /// Register, whose result is needed.
    /// </summary>
    [Theory]
    [InlineData(400, "{\"Reason\":\"Email already registered\"}", "Email already registered")]
    [InlineData(400, "", "")]
    [InlineData(500, "stack trace", "Internal Server Error")]
    [InlineData(408, "", "Connection to the server was lost, try again")]
    [InlineData(404, "No such method", "No such method")]
    [InlineData(204, "", "")]
    public async Task ARefusedCall_ReachesThePage_WithTheReasonToShow(int status, string body, string message)
    {
        Server.Replies["/api/garment/Register/"] = (status, body);

        using (var api = Api())
        {
            var refused = await Assert.ThrowsAsync<ConnectionException>(() => api.Register(new User()));

            Assert.Equal(message, refused.Message);
        }
    }

    [Fact]
    public async Task ACallWithoutResult_TakesNoContentAsDone()
    {
        // Here a 204 with no body counts as done, since SetNotificationKey returns nothing.
        Server.Replies["/api/garment/SetNotificationKey/"] = (204, "");

        using (var api = Api())
            await api.SetNotificationKey(new SetNotificationKeyInput { UserID = 42, RegistrationToken = "tok" });

        Assert.Equal(42, (long)JObject.Parse(Server.Last("/api/garment/SetNotificationKey/").Body)["UserID"]);
    }

    [Fact]
    public void ANotificationKeyTheServerRefused_IsSentAgainOnTheNextCall()
    {
        // A new device folder and the app's start-up come before GlobalAccess is used; the user id
        // is set by hand.
        Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Directory.CreateTempSubdirectory("garment-tests").FullName);
        Garment.Program.Start();
        GlobalAccess.UserAccount = new LoginResult { UserId = 42 };
        var url = Environment.GetEnvironmentVariable("GARMENT_API_URL");
        Environment.SetEnvironmentVariable("GARMENT_API_URL", Server.Url + "/api/garment");
        try
        {
            // The first attempt gets a 500, the second a 204; two requests show that the refused
            // key was not taken as sent.
            Server.Replies["/api/garment/SetNotificationKey/"] = (500, "");
            Task.Run(GlobalAccess.SetMyUri).Wait();
            Server.Replies["/api/garment/SetNotificationKey/"] = (204, "");
            Task.Run(GlobalAccess.SetMyUri).Wait();
        }
        finally
        {
            // Restored so later tests see the earlier API address.
            Environment.SetEnvironmentVariable("GARMENT_API_URL", url);
        }

        Assert.Equal(2, Server.Requests.Count(r => r.Path == "/api/garment/SetNotificationKey/"));
    }

    [Fact]
    public async Task AServerThatCannotBeReached_IsAConnectionProblem()
    {
        // Nothing listens on port 1 on loopback, so the call fails before any reply.
        using (var api = new GarmentApi("http://127.0.0.1:1/api/garment"))
        {
            var refused = await Assert.ThrowsAsync<ConnectionException>(() => api.Login(new LoginModel()));

            Assert.Equal("Failed to make a connection to the server", refused.Message);
        }
    }
}
