using System.Threading.Tasks;
using MobileApp.BLL;
using Newtonsoft.Json.Linq;
using Xunit;

// GarmentApi as the pages use it: each call posts its argument as JSON to {api}/{method name}/ and reads the
// reply as the call's type; a refused call reaches the page as a ConnectionException with the reason to show.
public class ApiClientTests
{
    static readonly GarmentServer Server = GarmentServer.Instance;

    public ApiClientTests() => Server.Reset();

    [Fact]
    public async Task GAR_1_Login_PostsTheCredentials_ToTheLoginMethod_AndReadsTheResult()
    {
        Server.Replies["/api/garment/Login/"] = (200, "{\"DisplayName\":\"Ana\",\"UserId\":42,\"IsSuccessfull\":true}");

        using (var api = new GarmentApi())
        {
            var result = await api.Login(new LoginModel { Email = "ana@example.org", Password = "s3cret" });

            Assert.Equal((42L, true, "Welcome Ana"), (result.UserId, result.IsSuccessfull, result.DisplayText));
        }
        var sent = Server.Last("/api/garment/Login/");
        Assert.Equal(("POST", "application/json; charset=utf-8"), (sent.Method, sent.ContentType));
        Assert.Equal(("ana@example.org", "s3cret"), ((string)JObject.Parse(sent.Body)["Email"], (string)JObject.Parse(sent.Body)["Password"]));
    }

    [Theory]
    [InlineData(400, "{\"Reason\":\"Email already registered\"}", "Email already registered")]
    [InlineData(500, "stack trace", "Internal Server Error")]
    [InlineData(408, "", "Connection to the server was lost, try again")]
    [InlineData(404, "No such method", "No such method")]
    [InlineData(204, "", "")]
    public async Task GAR_2_ARefusedCall_ReachesThePage_WithTheReasonToShow(int status, string body, string message)
    {
        Server.Replies["/api/garment/Register/"] = (status, body);

        using (var api = new GarmentApi())
        {
            var refused = await Assert.ThrowsAsync<ConnectionException>(() => api.Register(new User()));

            Assert.Equal(message, refused.Message);
        }
    }

    [Fact]
    public async Task ACallWithoutResult_TakesNoContentAsDone()
    {
        Server.Replies["/api/garment/SetNotificationKey/"] = (204, "");

        using (var api = new GarmentApi())
            await api.SetNotificationKey(new SetNotificationKeyInput { UserID = 42, RegistrationToken = "tok" });

        Assert.Equal(42, (long)JObject.Parse(Server.Last("/api/garment/SetNotificationKey/").Body)["UserID"]);
    }

    [Theory]
    [InlineData("12025", "012025")]
    [InlineData("122025", "122025")]
    public async Task GAR_9_CardValidate_PadsAFiveDigitExpiry(string expiry, string sent)
    {
        Server.Replies["/api/garment/CardValidate/"] = (200, "{}");

        using (var api = new GarmentApi())
            await api.CardValidate(new CardValidationInput { Expiry = expiry });

        Assert.Equal(sent, (string)JObject.Parse(Server.Last("/api/garment/CardValidate/").Body)["Expiry"]);
    }

    [Fact]
    public async Task GAR_9_Countries_AreReadFromTheCountriesFile()
    {
        Server.Replies["/uploads/countries.json"] = (200, "[{\"Name\":\"Portugal\"}]");

        using (var api = new GarmentApi())
            Assert.Single(await api.GetCountries());

        Assert.Equal("GET", Server.Last("/uploads/countries.json").Method);
    }

    [Fact]
    public async Task AServerThatCannotBeReached_IsAConnectionProblem()
    {
        using (var api = new GarmentApi("http://127.0.0.1:1/api/garment"))
        {
            var refused = await Assert.ThrowsAsync<ConnectionException>(() => api.Login(new LoginModel()));

            Assert.Equal("Failed to make a connection to the server", refused.Message);
        }
    }
}
