using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;

/// <summary>
/// The canvassing API for the tests on a free 127.0.0.1 port: a token for ana with code 12345, one campaign with
/// one street, one address (Sydney town hall) and its household of two; it keeps every call.
/// </summary>
public sealed class CanvassApi : IDisposable
{
    public const double Lat = -33.8732, Long = 151.2061;
    readonly HttpListener listener = new HttpListener();

    public record Call(string Path, Dictionary<string, string> Query, string Body, string Token);

    public ConcurrentQueue<Call> Calls { get; } = new ConcurrentQueue<Call>();
    public string Url { get; }
    public string HouseholdStatus { get; set; } = "None";

    public CanvassApi()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
        probe.Stop();
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public Call Last(string path) => Calls.LastOrDefault(c => c.Path == path);

    public void Dispose() => listener.Close();

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (HttpListenerException)
            {
                return;
            }
            var query = HttpUtility.ParseQueryString(context.Request.Url.Query);
            var call = new Call(context.Request.Url.AbsolutePath, query.AllKeys.ToDictionary(k => k, k => query[k]),
                new StreamReader(context.Request.InputStream).ReadToEnd(), context.Request.Headers["Authorization"]?.Replace("Bearer ", ""));
            Calls.Enqueue(call);
            var (status, reply) = Answer(call);
            var bytes = Encoding.UTF8.GetBytes(reply is string text ? text : JsonConvert.SerializeObject(reply));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    (int, object) Answer(Call call)
    {
        if (call.Path == "/api/authtoken")
        {
            var form = HttpUtility.ParseQueryString(call.Body);
            return form["username"]?.StartsWith("ana$") == true && form["password"] == "12345"
                ? (200, new { access_token = "tok-ana", token_type = "bearer", expires_in = "3600", userName = "ana" })
                : (400, new { error = "invalid_grant", error_description = "The code is wrong." });
        }
        if (call.Path != "/api/Doorknock/SendLoginCode" && call.Token != "tok-ana")
            return (401, "");
        return call.Path switch
        {
            "/api/Doorknock/SendLoginCode" => (200, call.Query["userName"] == "ana" ? "\"Success:789\"" : "\"Failed:Unknown user\""),
            "/api/Doorknock/GetUserID" => (200, "7"),
            "/api/Doorknock/PushAddUpdateDevice" or "/api/Doorknock/SendEmail" => (200, "true"),
            "/api/Doorknock/GetAppVersion" => (200, new { Message = "", Code = 0 }),
            "/api/Doorknock/GetCampaignsForCurrentUser" => (200, new[]
            {
                new { CampaignID = 1, Name = "North Ward", Active = true, CampaignType = 2, DivisionName = "Sydney", State = "NSW", TalkingPoints = "<p>Parks</p>",
                    StartDate = DateTime.UtcNow.AddDays(-1), EndDate = DateTime.UtcNow.AddDays(10) }
            }),
            "/api/Doorknock/GetStreetsForCampaign" => (200, new[] { new { StreetID = 3, StreetName = "George", StreetType = "St", Locality = "Sydney", Postcode = 2000 } }),
            "/api/Doorknock/GetAddressesForCampaign" => (200, new[]
            {
                new { Status = HouseholdStatus, StreetID = 3, StreetNumber = "483", AddressID = 100, Lat = (decimal)Lat, Long = (decimal)Long, ConstituentCount = 2, Indicator = "1,,1" }
            }),
            "/api/Doorknock/GetHousehold" => (200, new
            {
                CompletedID = 5, AddressID = 100, Status = HouseholdStatus, History = new[] { "Visited 2023" }, ContactItems = new object[0],
                Constituents = new[]
                {
                    new { FeedbackID = 11, GivenName = "Ana", Surname = "Lima", Gender = "Female", Age = "34", Status = "None" },
                    new { FeedbackID = 12, GivenName = "Rui", Surname = "Lima", Gender = "Male", Age = "36", Status = "None" }
                }
            }),
            "/api/Doorknock/SaveHouseHold" => (200, "1"),
            _ => (404, "")
        };
    }
}
