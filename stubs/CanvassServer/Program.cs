// Stands in for the canvassing app's back end (the door-knock API behind APPPROPERTIES.apiUrl), which cannot be had.
// Every call is a POST with query-string parameters: /api/authtoken (OAuth password grant, form body "user$device" and
// the one-time code texted by /api/Doorknock/SendLoginCode), then the /api/Doorknock/* calls with the bearer token.
// Data in memory: volunteers, campaigns with streets, addresses and households, the visits saved and the contact items
// they carry. Texted codes and sent e-mails are printed on the console ("[sms] …", "[mail] …").
// Start: dotnet run --project stubs/CanvassServer -- --urls http://127.0.0.1:5150
using System.Security.Cryptography;
using System.Text.Json;
using CanvassServer;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5150");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
var store = new Store();
var json = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
// The lowest app version the server still serves (GetAppVersion); older apps are told to update.
var minimumVersion = Version.Parse(Environment.GetEnvironmentVariable("CANVASS_MIN_APP_VERSION") ?? "1.0");
app.Lifetime.ApplicationStarted.Register(() =>
{
    var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses;
    Console.WriteLine($"CanvassServer listening on {string.Join(", ", addresses)}");
});

// The token grant: the volunteer's name joined to the device id by "$", and the code last texted to them.
app.MapPost("/api/authtoken", async (HttpContext http) =>
{
    var form = await http.Request.ReadFormAsync();
    var parts = ((string)form["username"] ?? "").Split('$', 2);
    lock (store)
    {
        var user = store.Users.FirstOrDefault(u => u.UserName.Equals(parts[0], StringComparison.OrdinalIgnoreCase));
        if (form["grant_type"] != "password")
            return Results.Json(new { error = "unsupported_grant_type", error_description = "Only the password grant is supported." }, statusCode: 400);
        if (user == null || parts.Length < 2 || user.Code == null || user.CodeExpires < DateTime.UtcNow || form["password"] != user.Code)
            return Results.Json(new { error = "invalid_grant", error_description = "The user name or code is incorrect." }, statusCode: 400);
        user.Code = null;
        var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
        store.Tokens[token] = new Session(user, parts[1], DateTime.UtcNow.AddDays(1));
        return Results.Json(new { access_token = token, token_type = "bearer", expires_in = "86399", userName = user.UserName });
    }
});

// Texts a new five-digit code to the volunteer's mobile (a code still valid is sent again) and names its last digits.
app.MapPost("/api/Doorknock/SendLoginCode", (string userName) =>
{
    lock (store)
    {
        var user = store.Users.FirstOrDefault(u => u.UserName.Equals(userName ?? "", StringComparison.OrdinalIgnoreCase));
        if (user == null)
            return Results.Json("Failed:No volunteer is registered under that username");
        if (user.Code == null || user.CodeExpires < DateTime.UtcNow)
            user.Code = RandomNumberGenerator.GetInt32(0, 100000).ToString("D5");
        user.CodeExpires = DateTime.UtcNow.AddMinutes(10);
        Console.WriteLine($"[sms] To {user.Mobile} ({user.UserName}): your log-in code is {user.Code}");
        return Results.Json("Success:" + user.Mobile[^3..]);
    }
});

// The calls below need the bearer token of a session.
void Api(string name, Func<HttpContext, User, Task<IResult>> handle) =>
    app.MapPost("/api/Doorknock/" + name, async (HttpContext http) =>
    {
        var header = (string)http.Request.Headers.Authorization ?? "";
        User user;
        lock (store)
            user = store.Tokens.TryGetValue(header.StartsWith("Bearer ") ? header[7..] : "", out var session) && session.Expires > DateTime.UtcNow ? session.User : null;
        return user == null ? Results.Json(new { Message = "Authorization has been denied for this request." }, statusCode: 401) : await handle(http, user);
    });

void Locked(string name, Func<HttpContext, User, IResult> handle) =>
    Api(name, (http, user) => { lock (store) return Task.FromResult(handle(http, user)); });

// "4/200 Pitt St": the address as the volunteer reads it.
string Place(Campaign campaign, Address address) =>
    $"{address.FlatNumber}{address.StreetNumber} {campaign.Streets.First(s => s.StreetID == address.StreetID).StreetName} {campaign.Streets.First(s => s.StreetID == address.StreetID).StreetType}";

int Query(HttpContext http, string name) => int.TryParse(http.Request.Query[name], out var value) ? value : 0;

Locked("GetUserID", (http, user) => Results.Json(user.UserID));

app.MapPost("/api/Doorknock/GetAppVersion", (string appVersion) =>
    Version.TryParse(appVersion, out var version) && version >= minimumVersion
        ? Results.Json(new { Message = "", Code = 0 })
        : Results.Json(new { Message = $"Please update the app to version {minimumVersion} or later to continue using this application", Code = 1 }));

Api("PushAddUpdateDevice", async (http, user) =>
{
    var form = await http.Request.ReadFormAsync();
    lock (store)
        store.Devices[form["DeviceID"]] = form.ToDictionary(p => p.Key, p => (string)p.Value);
    Console.WriteLine($"[device] {user.UserName} (user {form["UserID"]}): device {form["DeviceID"]}, {form["Platform"]} {form["Model"]}, app {form["AppVersion"]}, push token {form["TokenID"]}");
    return Results.Json(true);
});

Locked("GetCampaignsForCurrentUser", (http, user) => Results.Json(store.Campaigns.Where(c => c.Volunteers.Contains(user.UserName)).Select(c => new
{
    c.CampaignID, c.ElectorateID, c.Name, c.StartDate, c.EndDate, LastUpdated = c.StartDate, c.DivType, c.DivisionName, c.State, c.Active, c.TalkingPoints, c.CampaignType
})));

Locked("GetStreetsForCampaign", (http, user) =>
    store.Campaign(Query(http, "campaignID"), user) is Campaign campaign ? Results.Json(campaign.Streets) : Results.NotFound());

Locked("GetAddressesForCampaign", (http, user) =>
    store.Campaign(Query(http, "campaignID"), user) is Campaign campaign
        ? Results.Json(campaign.Addresses.Select(a => new
        {
            Status = store.Status(campaign, a), a.StreetID, a.FlatNumber, a.StreetNumber, campaign.Streets.First(s => s.StreetID == a.StreetID).StreetName,
            Indicator = store.Indicator(campaign, a), a.AddressID, a.MeshblockCode, a.Lat, a.Long, ConstituentCount = a.Residents.Count
        }))
        : Results.NotFound());

Locked("GetHousehold", (http, user) =>
{
    if (store.Campaign(Query(http, "campaignID"), user) is not Campaign campaign || campaign.Addresses.FirstOrDefault(a => a.AddressID == Query(http, "addressID")) is not Address address)
        return Results.NotFound();
    var last = store.LastVisit(campaign, address);
    return Results.Json(new
    {
        CompletedID = last?.CompletedID ?? 0,
        address.AddressID,
        Status = store.Status(campaign, address),
        Constituents = address.Residents.Select(r => new
        {
            r.FeedbackID, r.Surname, r.GivenName, r.Gender, r.Age,
            Status = last?.Items.Any(i => i.FeedbackID == r.FeedbackID && i.Type == "Contact" && i.Text == "17") == true ? "Doorknocked"
                : last?.Items.Any(i => i.FeedbackID == r.FeedbackID && i.Type == "Contact" && i.Text == "26") == true ? "SIMY" : "None"
        }),
        History = address.History.Concat(store.Visits.Where(v => v.CampaignID == campaign.CampaignID && v.AddressID == address.AddressID)
            .Select(v => $"{v.Saved:dd/MM/yyyy HH:mm} {v.Status} by {v.UserName}")).ToList(),
        ContactItems = last?.Items.Where(i => i.Type != "Contact") ?? address.Items
    });
});

// A visit: the household's contact items as the volunteer left them (the resident's data and one "Contact" item per
// resident reached: 17 door-knocked, 26 missed). Answers the new visit's id; the last visit gives the address its status.
Api("SaveHouseHold", async (http, user) =>
{
    var items = await JsonSerializer.DeserializeAsync<List<ContactItem>>(http.Request.Body, json) ?? new List<ContactItem>();
    lock (store)
    {
        if (store.Campaign(Query(http, "campaignID"), user) is not Campaign campaign || campaign.Addresses.FirstOrDefault(a => a.AddressID == Query(http, "addressID")) is not Address address)
            return Results.NotFound();
        foreach (var item in items.Where(i => i.ContactItemID == 0))
            item.ContactItemID = ++store.LastItemID;
        var status = items.Any(i => i.Type == "Contact" && i.Text == "17") ? "Doorknocked" : items.Any(i => i.Type == "Contact" && i.Text == "26") ? "SIMY" : "None";
        var visit = new Visit(++store.LastVisitID, campaign.CampaignID, address.AddressID, user.UserName, DateTime.UtcNow, status, items);
        store.Visits.Add(visit);
        Console.WriteLine($"[visit] {user.UserName} saved {Place(campaign, address)} ({campaign.Name}): {status}, {items.Count} contact items");
        return Results.Json(visit.CompletedID);
    }
});

// A follow-up for the campaign's coordinator, sent as a mail (printed), a copy to the volunteer when asked.
Locked("SendEmail", (http, user) =>
{
    if (store.Campaign(Query(http, "campaignID"), user) is not Campaign campaign || campaign.Addresses.FirstOrDefault(a => a.AddressID == Query(http, "addressID")) is not Address address)
        return Results.NotFound();
    var message = (string)http.Request.Query["message"] ?? "";
    if (message.Trim().Length == 0)
        return Results.Json(new { Message = "The message is empty" }, statusCode: 400);
    var cc = bool.TryParse(http.Request.Query["ccCanvasser"], out var copy) && copy ? $", cc {user.Email}" : "";
    Console.WriteLine($"[mail] To {campaign.CoordinatorEmail}{cc}: follow up {Place(campaign, address)} ({campaign.Name}) from {user.UserName}: {message}");
    return Results.Json(true);
});

app.Run();
