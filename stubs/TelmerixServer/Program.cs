// Stands in for the content engine's servers, data in memory:
//   content server  /api/v1|v2/{lang}/App/…, Helper/…  (TELMERIX_API_ROOT), media under /media (TELMERIX_MEDIA_ROOT),
//   the store's version check /api/v2/fr/Helper/ApplicationVersionOnStore (TELMERIX_STORE_ROOT),
//   push service /api/Push/… (TELMERIX_PUSH_ROOT),
//   the customer's own API (the content's CustomApiLink: this server) /{lang}/api/v1/account|mail|WorkTime|… .
// Mails, SMS and pushes it would send are printed ("[mail] …", "[sms] …", "[push] …"), as are the seeded accounts.
// Start: dotnet run --project stubs/TelmerixServer -- --urls http://127.0.0.1:5120
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using MobileApp.DataObjects.App;
using MobileApp.DataObjects.Helper;
using Newtonsoft.Json;
using TelmerixServer;

// Serves every endpoint from in-memory stores (the customer apps, the accounts, the collected
// forms and the set of used tickets), so a restart clears any forms, push registrations and used
// tickets. The handlers in this file touch these stores only inside Locked, which serialises them
// on the apps object. Request bodies are read before the lock is taken.
var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5120");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
var apps = new CustomerApps();
// The build the stores hold (--StoreVersion 1.1.0 makes the apps of version 1.0.0 ask for an update).
foreach (var customerApp in apps.Apps.Values)
    customerApp.StoreVersion = builder.Configuration["StoreVersion"] ?? customerApp.StoreVersion;
var accounts = new Accounts(apps);
var obvadex = new ObvaDex(accounts);
var forms = new List<string>();
app.Lifetime.ApplicationStarted.Register(() =>
{
    var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses;
    Console.WriteLine($"TelmerixServer listening on {string.Join(", ", addresses)}");
    foreach (var account in accounts.All)
        Console.WriteLine($"[account] {account.Email} / {account.Password} ({string.Join(", ", account.Roles)})");
});

#region Wire

static string Root(HttpContext http) => $"{http.Request.Scheme}://{http.Request.Host}";
static IResult Json(object value) => Results.Content(JsonConvert.SerializeObject(value), "application/json");
static async Task<T> Read<T>(HttpContext http) where T : class
{
    string body = await new StreamReader(http.Request.Body).ReadToEndAsync();
    try
    {
        return JsonConvert.DeserializeObject<T>(body);
    }
    catch (JsonException)
    {
        return null;
    }
}
static object Errors(params string[] messages) => new { errs = messages.Select((m, i) => new { ErrorCode = i + 1, ErrorMessage = m }) };

// One lock for the whole store: requests are short.
IResult Locked(Func<IResult> handle)
{
    lock (apps)
        return handle();
}

void Content(string version, string path, Func<HttpContext, string, Task<IResult>> handle) =>
    app.MapMethods($"/api/{version}/{{lang}}/{path}", new[] { "GET", "POST" }, (HttpContext http, string lang) => handle(http, lang));

#endregion

#region Content server

Content("v1", "App/Hash", (http, lang) => Task.FromResult(Locked(() =>
{
    int.TryParse(http.Request.Query["id"], out int id);
    if (!apps.Apps.TryGetValue(id, out var customerApp))
        return Results.NotFound();
    apps.Content(customerApp, lang, accounts.RolesOf(http.Request.Query["token"]), Root(http), Root(http) + "/media", out string hash);
    return Json(new { Hash = hash });
})));

// Demo mode asks without naming its app: the hash covers every demo app.
Content("v1", "App/HashDemo", (http, lang) => Task.FromResult(Locked(() => Json(new
{
    Hash = CustomerApps.Hash(string.Concat(apps.Apps.Values.Where(a => a.IsDemo).Select(a =>
    {
        apps.Content(a, lang, null, Root(http), Root(http) + "/media", out string hash);
        return hash;
    })))
}))));

Content("v2", "App/Get", async (http, lang) =>
{
    var request = await Read<GetAppRequest>(http);
    return Locked(() =>
    {
        if (request == null || !apps.Apps.TryGetValue(request.Id, out var customerApp))
            return Json(Errors("Unknown application"));
        string content = apps.Content(customerApp, lang, accounts.RolesOf(request.Token), Root(http), Root(http) + "/media", out string hash);
        Console.WriteLine($"[content] app {customerApp.Id} ({lang}) sent, hash {hash[..8]}");
        return Results.Content(content, "application/json");
    });
});

Content("v2", "App/GetDemo", async (http, lang) =>
{
    var request = await Read<GetDemoAppRequest>(http);
    return Locked(() =>
    {
        var demo = apps.Apps.Values.FirstOrDefault(a => a.IsDemo && (request?.ApplicationId > 0
            ? a.Id == request.ApplicationId
            : a.DemoUser != null && a.DemoUser == request?.UserName && a.DemoPassword == request?.Password));
        // No such demo: an app of id 0, which the engine refuses.
        return demo == null
            ? Json(new { id = 0, errs = new[] { new { ErrorCode = 1, ErrorMessage = "Unknown demo application, user or password" } } })
            : Sent(demo, apps.Content(demo, lang, accounts.RolesOf(request.Token), Root(http), Root(http) + "/media", out _), lang);
    });
});

// The engine reads these apps under their full names (Common/ApiContainer MobileAppIdentifier), not the wire class's short ones.
static IResult Sent(CustomerApp demo, string content, string lang)
{
    Console.WriteLine($"[content] demo app {demo.Id} ({lang}) sent");
    return Results.Content(content, "application/json");
}

IResult AppList(bool demos) => Locked(() => Json(new
{
    Apps = apps.Apps.Values.Where(a => a.IsDemo == demos && a.DemoUser == null)
        .Select(a => new { a.Id, a.Name, a.Version, Picture = $"data/pictures/app{a.Id}.png" })
}));
Content("v1", "App/GetAllApps", (http, lang) => Task.FromResult(AppList(false)));
Content("v1", "App/GetDemoApps", (http, lang) => Task.FromResult(AppList(true)));

Content("v1", "Helper/SendForm", async (http, lang) =>
{
    var form = await Read<Dictionary<string, object>>(http);
    return Locked(() =>
    {
        string Field(string name) => form != null && form.TryGetValue(name, out var value) ? value?.ToString() : null;
        int.TryParse(Field("ElementId"), out int elementId);
        int.TryParse(Field("ApplicationId"), out int appId);
        var element = apps.Apps.TryGetValue(appId, out var customerApp) ? apps.AllElements(customerApp).OfType<ElementForm>().FirstOrDefault(e => e.Id == elementId) : null;
        var errors = new List<string>();
        if (element == null) errors.Add("Unknown form");
        if (string.IsNullOrWhiteSpace(Field("Message")) && string.IsNullOrEmpty(Field("PictureContent"))) errors.Add("The message is empty");
        string sender = Field("SenderEmail");
        if (!string.IsNullOrEmpty(sender) && !System.Net.Mail.MailAddress.TryCreate(sender, out _)) errors.Add("The e-mail address is not valid");
        if (errors.Count > 0)
            return Json(Errors(errors.ToArray()));
        // The receiver picked in the form, when it is one the form offers, else the form's own address.
        string to = element.ObjectsList.Any(o => o.Email == Field("ReceiverEmail")) ? Field("ReceiverEmail") : element.Email;
        forms.Add($"{elementId}: {Field("Message")}");
        Console.WriteLine($"[mail] To {to}: {Field("Theme") ?? element.Title} from {Field("SenderFirstName")} {Field("SenderLastName")} <{sender}>: {Field("Message")}"
            + (string.IsNullOrEmpty(Field("PictureContent")) ? "" : " (with a picture)") + (string.IsNullOrEmpty(Field("Location")) ? "" : " at " + Field("Location")));
        return Json(new { });
    });
});

Content("v1", "Helper/CreateNotification", async (http, lang) =>
{
    var request = await Read<CreateNotificationWire>(http);
    return Locked(() =>
    {
        if (request == null || !accounts.RolesOf(request.Token).Contains(CustomerApps.AdminRole))
            return Json(Errors("Only an administrator may send notifications"));
        if (request.Message == null || request.Message.Values.All(string.IsNullOrWhiteSpace))
            return Json(Errors("The notification has no text"));
        int sent = accounts.Notify(request.MobileApplicationId, request.NotificationCategoryIds, request.Message, request.EmailEnabled ? request.Body : null, request.SmsEnabled, request.LinkedPageId);
        Console.WriteLine($"[notification] {string.Join(" / ", request.Message.Values.Where(v => !string.IsNullOrEmpty(v)))} to {sent} device(s)" + (request.ScheduledDate.HasValue ? $" at {request.ScheduledDate}" : ""));
        return Json(new { });
    });
});

Content("v2", "Helper/GetMapRoute", (http, lang) => Task.FromResult(Locked(() =>
{
    int.TryParse(http.Request.Query["id"], out int id);
    var route = apps.Apps.Values.SelectMany(a => a.Routes).FirstOrDefault(r => r.Key == id);
    return route.Value == null ? Json(new { eid = id, errors = new[] { new { code = 1, message = "No route for this element" } } }) : Json(new GetMapRouteResponse { ElementId = id, Points = route.Value });
})));

Content("v2", "Helper/GetAvailableLinkablePages", (http, lang) => Task.FromResult(Locked(() =>
{
    int.TryParse(http.Request.Query["mobileApplicationId"], out int id);
    var response = new AvailableLinkablePagesResponse();
    if (apps.Apps.TryGetValue(id, out var customerApp))
    {
        foreach (var page in customerApp.Pages.Where(p => p.Page.Element != null))
            response.AvailablePages.Add(new AvailableLinkablePage { ElementId = page.Page.Element.Id, ElementText = page.Page.Title });
        foreach (var role in customerApp.Pages.Select(p => p.Role).Where(r => r != null).Distinct())
            response.AvailableRoles.Add(new AvailableRole { RoleId = role, RoleText = role });
    }
    return Json(response);
})));

Content("v1", "Helper/CropPicture", (http, lang) =>
{
    int? Size(string name) => int.TryParse(http.Request.Query[name], out int size) ? size : null;
    return Task.FromResult(Results.Bytes(Media.Picture(http.Request.Query["picturePath"], Size("width"), Size("height")), "image/png"));
});

Content("v1", "Helper/Video", (http, lang) => Task.FromResult(Results.Bytes(Media.Sound(http.Request.Query["videoPath"]), "video/mp4")));

app.MapGet("/media/{**path}", (string path) => path.EndsWith(".svg", StringComparison.OrdinalIgnoreCase) ? Results.Content(Media.Svg(path), "image/svg+xml")
    : path.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) ? Results.Bytes(Media.Pdf(Path.GetFileNameWithoutExtension(path)), "application/pdf")
    : path.EndsWith(".wav", StringComparison.OrdinalIgnoreCase) || path.EndsWith(".mp3", StringComparison.OrdinalIgnoreCase) ? Results.Bytes(Media.Sound(path), "audio/wav")
    : Results.Bytes(Media.Picture(path, null, null), "image/png"));

app.MapGet("/web/{page}", (string page) => Results.Content($"<html><body><h1>{System.Net.WebUtility.HtmlEncode(Path.GetFileNameWithoutExtension(page))}</h1></body></html>", "text/html"));

// The ticket check behind the scanner: a code is valid once.
var usedTickets = new HashSet<string>();
app.MapGet("/web/ticket", (string code, string user) => Locked(() =>
{
    string state = string.IsNullOrEmpty(code) || !code.StartsWith("SION-") ? "not one of our tickets" : usedTickets.Add(code) ? "valid, welcome" : "already used";
    Console.WriteLine($"[ticket] {code}: {state}" + (string.IsNullOrEmpty(user) ? "" : $" ({user})"));
    return Results.Content($"<html><body><h1>Ticket {System.Net.WebUtility.HtmlEncode(code)}</h1><p>{state}</p></body></html>", "text/html");
}));

// "0" when the store holds a newer build than the one installed (the engine's VersionCheckHandler).
app.MapGet("/api/v2/{lang}/Helper/ApplicationVersionOnStore", (string packageName, string versionCheck) => Locked(() =>
{
    var customerApp = apps.Apps.Values.FirstOrDefault(a => "ch.telrevio.app" + a.Id == packageName);
    if (customerApp == null || !Version.TryParse(versionCheck, out var installed))
        return Results.Content("-1");
    return Results.Content(Version.Parse(customerApp.StoreVersion) > installed ? "0" : "1");
}));

#endregion

#region Push service

app.MapGet("/api/Push/RegisterV4", (HttpContext http) => Locked(() =>
{
    var q = http.Request.Query;
    if (string.IsNullOrEmpty(q["iddevice"]) || !int.TryParse(q["idphoneapp"], out int appId))
        return Results.Content("\"missing device or application\"", "application/json");
    accounts.Register(new PushRegistration(q["iddevice"], appId, q["userid"], q["devicetoken"], q["language"], q["optionspush"], q["optionsemail"], q["optionssms"], q["phonenumber"]));
    return Results.Content("\"ok\"", "application/json");
}));

IResult PushSend(HttpContext http, string kind, string contentKey, string keyName)
{
    var q = http.Request.Query;
    string content = q[contentKey];
    if (!int.TryParse(q["phoneappid"], out int appId) || string.IsNullOrEmpty(content))
        return Results.Content("\"missing content\"", "application/json");
    if (q[keyName] != Accounts.Md5(Accounts.PushSecret + content))
        return Results.Content("\"wrong key\"", "application/json");
    string text = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(content));
    return Locked(() =>
    {
        int sent = accounts.Send(kind, appId, text, q["langfilter"], q["optionfilter"], q["deviceidfilter"], q["useridfilter"]);
        return Results.Content(sent >= 0 ? "\"ok\"" : "\"nobody\"", "application/json");
    });
}
app.MapGet("/api/Push/CreateMobileAppNotification", (HttpContext http) => PushSend(http, "push", "contentbase64", "key"));
app.MapGet("/api/Push/CreateMobileAppSmsV3", (HttpContext http) => PushSend(http, "sms", "contentbase64", "key"));
app.MapGet("/api/Push/CreateMobileAppEmailV3", (HttpContext http) => PushSend(http, "mail", "bodybase64", "bodykey"));

#endregion

accounts.Map(app, Locked);
obvadex.Map(app, Locked);

app.Run();

/// <summary>The content server's notification request (the engine's Common/ApiContainer CreateNotificationRequest).</summary>
public class CreateNotificationWire
{
    public int MobileApplicationId { get; set; }
    public string Token { get; set; }
    public Dictionary<string, string> Message { get; set; }
    public Dictionary<string, string> Body { get; set; }
    public bool EmailEnabled { get; set; }
    public bool SmsEnabled { get; set; }
    public int? LinkedPageId { get; set; }
    public List<int> NotificationCategoryIds { get; set; }
    public DateTime? ScheduledDate { get; set; }
}
