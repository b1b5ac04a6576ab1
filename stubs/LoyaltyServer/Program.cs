// Stand-in for the loyalty app's server: the JSON API that MobileApps.Common posts to
// (POST /api/<path>, the session's access token as bearer), the container's web pages the app shows in web views
// (/wca/container, /wca/messages), the documents pages link to (/files/<name>) and the two Amazon SNS actions of the
// push registration (/sns: CreatePlatformEndpoint, Subscribe; AMAZON_SNS_URL points the app here). Data in memory
// (Store.cs). Prints its address, the codes the counters show, and the push registrations it takes.
using System.Net;
using System.Text;
using System.Text.Json;
using LoyaltyServer;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using MobileApps.Common.Models;
using MobileApps.Common.Models.ContainerApp;
using MobileApps.Common.Models.Ecommerce;
using MobileApps.Common.Models.Loyalty;
using MobileApps.Common.Models.Notification;
using MobileApps.Common.Models.Request;
using MobileApps.Common.Models.Response;
using static MobileApps.Common.SharedMobileHelper;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5190");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
var store = new Store();
var json = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
app.Lifetime.ApplicationStarted.Register(() =>
{
    var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses;
    Console.WriteLine($"LoyaltyServer listening on {string.Join(", ", addresses)}");
    foreach (var merchant in store.Apps)
        foreach (var program in merchant.Programs)
            Console.WriteLine($"[codes] {merchant.Title} / {program.Tile.Reward}: {string.Join(", ", program.Codes.Keys)}");
    foreach (var merchant in store.Apps)
        foreach (var offer in merchant.Offers)
            Console.WriteLine($"[codes] {merchant.Title} / {offer.Tile.Title}: {string.Join(", ", offer.Codes)}");
});

// The server's own address as the caller reached it (for the addresses of its images).
var origin = "";

// A call of the API: the request's JSON, the caller's session (null without a valid token); the answer as JSON.
void Api<TRequest>(string path, Func<TRequest, Session, ApiResponse> handle) => app.MapPost("/api/" + path, async (HttpContext http) =>
{
    var request = await JsonSerializer.DeserializeAsync<TRequest>(http.Request.Body, json);
    var header = http.Request.Headers.Authorization.ToString();
    ApiResponse response;
    lock (store.Gate)
    {
        origin = $"{http.Request.Scheme}://{http.Request.Host}";
        store.Sessions.TryGetValue(header.StartsWith("Bearer ") ? header.Substring(7) : "", out var session);
        response = handle(request, session);
    }
    return Results.Json((object)response, json);
});

T Refused<T>(ErrorCode code) where T : ApiResponse, new() => new T { Success = false, Errors = { code } };

Session Open(string appKey, int? memberId)
{
    var session = new Session { Token = Convert.ToHexString(Guid.NewGuid().ToByteArray()).ToLowerInvariant(), AppKey = appKey, MemberId = memberId };
    store.Sessions[session.Token] = session;
    return session;
}

Api<LoginAppApiRequest>("account/login", (request, _) =>
{
    var merchant = store.App(request.ApplicationKey);
    if (merchant == null)
        return Refused<LoginAppApiResponse>(ErrorCode.NotFound);
    Member member = null;
    if (request.MemberLogin && !string.IsNullOrEmpty(request.OAuthProvider))
    {
        // The stand-in Facebook's token names its user ("fb." + base64 of "First Last <e-mail>").
        string profile = null;
        try { profile = request.OAuthProvider == "Facebook" && request.OAuthExternalAccessToken.StartsWith("fb.") ? Encoding.UTF8.GetString(Convert.FromBase64String(request.OAuthExternalAccessToken.Substring(3))) : null; }
        catch (FormatException) { }
        var open = profile?.IndexOf('<') ?? -1;
        if (open < 0 || !profile.EndsWith(">"))
            return Refused<LoginAppApiResponse>(ErrorCode.CouldNotContactAuthenticator);
        var email = profile.Substring(open + 1, profile.Length - open - 2);
        var names = profile.Substring(0, open).Trim().Split(' ', 2);
        member = store.Find(email);
        if (member != null && !member.Facebook)
        {
            // An e-mail account of the same address is linked once its password is given.
            if (member.PasswordHash != null && member.PasswordHash != Store.Hash(email, request.LinkEmailAccountPassword ?? ""))
                return Refused<LoginAppApiResponse>(ErrorCode.PasswordVerificationNeeded);
            member.Facebook = true;
        }
        member ??= store.AddMember(email, null, Salutation.None, names[0], names.Length > 1 ? names[1] : "");
        member.Facebook = true;
    }
    else if (request.MemberLogin)
    {
        member = store.Find(request.Username);
        var hash = member == null ? null : request.PasswordCrypted ? request.Password : Store.Hash(member.Email, request.Password ?? "");
        if (member == null || member.PasswordHash == null || member.PasswordHash != hash)
            return Refused<LoginAppApiResponse>(ErrorCode.MemberLoginInvalid);
    }
    var firstLogin = member != null && merchant.Key != Store.ContainerKey && merchant.Members.Add(member.Id);
    var session = Open(merchant.Key, member?.Id);
    var container = store.App(Store.ContainerKey);
    return new LoginAppApiResponse
    {
        Success = true, AccessToken = session.Token, ApplicationKey = merchant.Key, AppTitle = merchant.Title, VendorName = merchant.Vendor,
        AppShareUrl = "https://norvinor.example/app/" + merchant.Key, VendorLogoImageUrl = merchant.Key == Store.ContainerKey ? null : $"{origin}/img/logo.png", PromptLoginOnStartup = merchant.PromptLogin, PromptLoginOnStartupAllowSkip = merchant.AllowSkip,
        BackgroundColor = merchant.Color, BackgroundColorSecondary = merchant.Color2, ButtonColor = merchant.Color2,
        PrimarySystemTopicArn = "arn:aws:sns:eu-west-1:000000000000:norvinor-system", ContainerTopicArn = container.TopicArn,
        StandaloneTopicArn = merchant.TopicArn, AdminTopicArn = "arn:aws:sns:eu-west-1:000000000000:norvinor-admin",
        MemberLoggedIn = member != null, IsFirstLogin = firstLogin, CryptedPassword = member?.PasswordHash,
        ContactSalutation = member?.Salutation ?? Salutation.None, ContactFirstName = member?.FirstName, ContactLastName = member?.LastName,
        ContactPhoneNumber = member?.Phone, ContactPostcode = member?.Postcode,
    };
});

Api<SignupMemberApiRequest>("account/signup", (request, session) =>
{
    if (session == null)
        return Refused<SignupMemberApiResponse>(ErrorCode.Unauthorised);
    if (string.IsNullOrWhiteSpace(request.EmailAddress) || !request.EmailAddress.Contains('@') || string.IsNullOrEmpty(request.Password)
        || string.IsNullOrWhiteSpace(request.FirstName) || string.IsNullOrWhiteSpace(request.LastName))
        return Refused<SignupMemberApiResponse>(ErrorCode.Invalid);
    if (store.Find(request.EmailAddress) != null)
        return Refused<SignupMemberApiResponse>(ErrorCode.SignupMemberDuplicateEmailAddress);
    var member = store.AddMember(request.EmailAddress, request.Password, request.Salutation, request.FirstName.Trim(), request.LastName.Trim());
    member.Birthday = request.Birthday;
    Console.WriteLine($"[signup] {member.Email} ({member.FirstName} {member.LastName}) in {store.App(session.AppKey).Title}");
    return new SignupMemberApiResponse { Success = true };
});

Api<RegisterDeviceEndpointRequest>("account/device-endpoint", (request, session) =>
{
    if (session == null)
        return Refused<RegisterDeviceEndpointResponse>(ErrorCode.Unauthorised);
    Console.WriteLine(request.Unregister
        ? $"[push] endpoint {request.EndpointArn} unregistered from app {request.ApplicationKey}"
        : $"[push] endpoint {request.EndpointArn} registered for app {request.ApplicationKey}, topic {request.TopicArn} ({request.Platform}, {request.DeviceType})");
    return new RegisterDeviceEndpointResponse { Success = true };
});

Api<UpdateNotificationCountRequest>("account/notification-count", (request, session) =>
{
    var merchant = store.App(session?.AppKey);
    if (merchant == null)
        return Refused<UpdateNotificationCountResponse>(ErrorCode.Unauthorised);
    var count = merchant.Messages.Count(m => !m.Data.IsAnnouncement && (m.MemberId == null || m.MemberId == session.MemberId) && session.MemberId is int id && !m.ReadBy.Contains(id));
    return new UpdateNotificationCountResponse { Success = true, Count = count };
});

Api<GetDashboardAppApiRequest>("app/home", (request, session) =>
{
    var merchant = store.App(session?.AppKey);
    if (merchant == null)
        return Refused<GetDashboardAppApiResponse>(ErrorCode.Unauthorised);
    var messages = merchant.Messages.Where(m => m.MemberId == null || m.MemberId == session.MemberId)
        .Select(m => new AppApiMessage { UniqueID = m.Data.UniqueID, Title = m.Data.Title, Body = m.Data.Body, IsAnnouncement = m.Data.IsAnnouncement, HasRead = session.MemberId is int id && m.ReadBy.Contains(id) }).ToList();
    // The pages as the member sees them (a copy): each with its count of likes, the member's own marked.
    var pages = JsonSerializer.Deserialize<List<AppApiPage>>(JsonSerializer.Serialize(merchant.Pages));
    void Liked(List<AppApiPage> list)
    {
        foreach (var page in list)
        {
            var likes = store.Likes.TryGetValue(page.UniqueID, out var by) ? by : new HashSet<int>();
            (page.HasLiked, page.LikeCount) = (session.MemberId is int id && likes.Contains(id), likes.Count);
            Liked(page.ChildPages);
        }
    }
    Liked(pages);
    return new GetDashboardAppApiResponse
    {
        Success = true, Pages = pages, LoyaltyPrograms = merchant.Programs.Select(p => p.Tile).ToList(), Offers = merchant.Offers.Select(o => o.Tile).ToList(),
        Messages = messages, UsesMessaging = merchant.UsesMessaging,
        Menus = merchant.UsesMessaging ? new List<AppApiMenu> { new AppApiMenu { Key = "title-bar", MenuItems = { new AppApiMenuItem { Key = "chat", Name = "Chat" } } } } : new List<AppApiMenu>(),
    };
});

// The member's card of the program (an empty one without a member).
(LoyaltyProgram, Card) CardOf(Session session, Guid programId)
{
    var program = store.App(session?.AppKey)?.Programs.FirstOrDefault(p => p.Tile.UniqueID == programId);
    return (program, program == null ? null : session.MemberId is int id ? store.Card(id, programId) : new Card { ProgramId = programId });
}

Api<GetLoyaltyProgramApiRequest>("app/loyalty-program", (request, session) =>
{
    var (program, card) = CardOf(session, request.LoyaltyProgramUniqueID);
    if (program == null)
        return Refused<GetLoyaltyProgramApiResponse>(ErrorCode.NotFound);
    return new GetLoyaltyProgramApiResponse
    {
        Success = true, Reward = program.Tile.Reward, RewardDescription = program.Description, CongratsSubTitle = program.CongratsSubTitle,
        PointsRequired = program.PointsRequired, PointsRemaining = program.PointsRequired - card.Points, RewardsNotRedeemed = card.Earned - card.Redeemed,
        MaxRepeatsReached = program.MaxRepeats <= card.Earned,
    };
});

Api<ScanLoyaltyCodeApiRequest>("app/loyalty-scan", (request, session) =>
{
    var (program, card) = CardOf(session, request.LoyaltyProgramUniqueID);
    if (program == null || session.MemberId == null)
        return Refused<ScanLoyaltyCodeApiResponse>(program == null ? ErrorCode.NotFound : ErrorCode.Unauthorised);
    var failed = (ErrorCode? error) => new ScanLoyaltyCodeApiResponse
    {
        Success = false, Result = LoyaltyScanResult.Failed, Errors = { error.Value }, PointsRequired = program.PointsRequired, PointsRemaining = program.PointsRequired - card.Points,
        RewardsNotRedeemed = card.Earned - card.Redeemed, MaxRepeatsReached = program.MaxRepeats <= card.Earned,
        ResultTitle = error == ErrorCode.Loyalty_Program_Max_Repeats_Reached ? "Card complete" : null,
        ResultMessage = error == ErrorCode.Loyalty_Program_Max_Repeats_Reached ? $"You have had all {program.MaxRepeats} rewards this card offers." : null,
    };
    if (!program.Codes.TryGetValue(WebUtility.UrlDecode(request.Code ?? "").Trim(), out var points))
        return failed(ErrorCode.Invalid_QR_Code_For_Loyalty_Program);
    if (program.MaxRepeats <= card.Earned)
        return failed(ErrorCode.Loyalty_Program_Max_Repeats_Reached);
    if (card.Day != DateTime.Today)
        (card.Day, card.ScansToday) = (DateTime.Today, 0);
    if (card.ScansToday >= program.MaxDailyScans)
        return failed(ErrorCode.Loyalty_Program_Max_Daily_Scans_Reached);
    card.ScansToday++;
    card.Points += points;
    var unlocked = card.Points >= program.PointsRequired;
    if (unlocked)
    {
        card.Points -= program.PointsRequired;
        card.Earned++;
    }
    Console.WriteLine($"[scan] member {session.MemberId} {program.Tile.Reward}: +{points}, {card.Points}/{program.PointsRequired}, rewards {card.Earned - card.Redeemed}");
    return new ScanLoyaltyCodeApiResponse
    {
        Success = true, Result = unlocked ? LoyaltyScanResult.RewardUnlocked : LoyaltyScanResult.Success, PointsAdded = points,
        PointsRequired = program.PointsRequired, PointsRemaining = program.PointsRequired - card.Points, RewardsNotRedeemed = card.Earned - card.Redeemed,
        MaxRepeatsReached = program.MaxRepeats <= card.Earned, CongratsTitle = unlocked ? program.CongratsTitle : null, Reward = program.Tile.Reward,
    };
});

Api<RedeemLoyaltyRewardApiRequest>("app/loyalty-redeem", (request, session) =>
{
    var (program, card) = CardOf(session, request.LoyaltyProgramUniqueID);
    if (program == null || session.MemberId == null)
        return Refused<RedeemLoyaltyRewardApiResponse>(program == null ? ErrorCode.NotFound : ErrorCode.Unauthorised);
    if (card.Earned - card.Redeemed <= 0)
        return new RedeemLoyaltyRewardApiResponse { Success = false, Errors = { ErrorCode.NoRewardToRedeem }, MaxRepeatsReached = program.MaxRepeats <= card.Earned };
    card.Redeemed++;
    Console.WriteLine($"[redeem] member {session.MemberId} {program.Tile.Reward}: {card.Earned - card.Redeemed} left");
    return new RedeemLoyaltyRewardApiResponse { Success = true, RedemptionsRemaining = card.Earned - card.Redeemed, MaxRepeatsReached = program.MaxRepeats <= card.Earned };
});

Offer OfferOf(Session session, Guid id) => store.App(session?.AppKey)?.Offers.FirstOrDefault(o => o.Tile.UniqueID == id);

Api<GetOfferApiRequest>("app/offer", (request, session) =>
{
    var offer = OfferOf(session, request.OfferUniqueID);
    if (offer == null)
        return Refused<GetOfferApiResponse>(ErrorCode.NotFound);
    return new GetOfferApiResponse { Success = true, RedemptionsRemaining = session.MemberId is int id && offer.Bought.TryGetValue(id, out var bought) ? bought : 0 };
});

Api<PurchaseOfferApiRequest>("app/offer-purchase", (request, session) =>
{
    var offer = OfferOf(session, request.OfferUniqueID);
    if (offer == null)
        return Refused<PurchaseOfferApiResponse>(ErrorCode.NotFound);
    if (request.Quantity < 1)
        return Refused<PurchaseOfferApiResponse>(ErrorCode.Invalid);
    var member = store.Member(session.MemberId);
    if (member == null)
    {
        // A buyer without a log-in signs up with the purchase (or gives the password of the account).
        member = store.Find(request.EmailAddress);
        if (member != null && member.PasswordHash != Store.Hash(member.Email, request.Password ?? ""))
            return Refused<PurchaseOfferApiResponse>(ErrorCode.EMAIL_TAKEN);
        if (member == null && (string.IsNullOrWhiteSpace(request.EmailAddress) || string.IsNullOrEmpty(request.Password)))
            return Refused<PurchaseOfferApiResponse>(ErrorCode.Invalid);
        member ??= store.AddMember(request.EmailAddress, request.Password, request.Salutation, request.FirstName, request.LastName);
        session.MemberId = member.Id;
    }
    member.Phone = request.PhoneNumber ?? member.Phone;
    member.Postcode = request.Postcode ?? member.Postcode;
    offer.Bought[member.Id] = (offer.Bought.TryGetValue(member.Id, out var had) ? had : 0) + request.Quantity;
    Console.WriteLine($"[purchase] {member.Email}: {request.Quantity} x {offer.Tile.Title}");
    return new PurchaseOfferApiResponse { Success = true, PurchaseSuccessText = $"Thank you {member.FirstName}! You bought {request.Quantity} x {offer.Tile.Title} for {offer.Tile.Cost * request.Quantity:0.00}." };
});

// A bought offer collected at the counter: the code its counter shows, one of the member's purchases used.
Api<RedeemOfferApiRequest>("app/offer-redeem", (request, session) =>
{
    var offer = OfferOf(session, request.OfferUniqueID);
    if (offer == null || session.MemberId == null)
        return Refused<RedeemOfferApiResponse>(offer == null ? ErrorCode.NotFound : ErrorCode.Unauthorised);
    var remaining = offer.Bought.TryGetValue(session.MemberId.Value, out var bought) ? bought : 0;
    if (!offer.Codes.Contains(WebUtility.UrlDecode(request.Code ?? "").Trim()))
        return new RedeemOfferApiResponse { Success = false, Errors = { ErrorCode.Invalid }, RedemptionsRemaining = remaining };
    if (remaining <= 0)
        return new RedeemOfferApiResponse { Success = false, Errors = { ErrorCode.NoRedemptionsRemaining } };
    offer.Bought[session.MemberId.Value] = --remaining;
    Console.WriteLine($"[redeem] member {session.MemberId} {offer.Tile.Title}: {remaining} left");
    return new RedeemOfferApiResponse { Success = true, RedemptionsRemaining = remaining };
});

Api<MarkMessageAsReadApiRequest>("app/message-read", (request, session) =>
{
    var message = store.App(session?.AppKey)?.Messages.FirstOrDefault(m => m.Data.UniqueID == request.MessageUniqueID);
    if (message == null || session.MemberId == null)
        return Refused<MarkMessageAsReadApiResponse>(ErrorCode.NotFound);
    if (request.HasRead) message.ReadBy.Add(session.MemberId.Value); else message.ReadBy.Remove(session.MemberId.Value);
    return new MarkMessageAsReadApiResponse { Success = true };
});

Api<RegisterStatisticActionApiRequest>("app/statistic", (request, session) =>
{
    if (session == null)
        return Refused<RegisterStatisticActionApiResponse>(ErrorCode.Unauthorised);
    Console.WriteLine($"[statistic] {request.ActionType} {request.PageUniqueID} at {request.LatLng ?? "-"} in {store.App(session.AppKey).Title}");
    // A like is kept on the page it names, once per member however often it is sent.
    if (request.ActionType == StatisticActionType.PageLike && request.PageUniqueID is Guid page && session.MemberId is int member)
        (store.Likes.TryGetValue(page, out var likes) ? likes : store.Likes[page] = new HashSet<int>()).Add(member);
    return new RegisterStatisticActionApiResponse { Success = true };
});

Api<GetSessionTopicArnRequest>("container/topic-arn", (request, session) =>
{
    var merchant = store.App(request.AppUniqueID.ToString());
    if (session == null || merchant == null)
        return Refused<GetSessionTopicArnResponse>(session == null ? ErrorCode.Unauthorised : ErrorCode.NotFound);
    return new GetSessionTopicArnResponse { Success = true, TopicArn = merchant.TopicArn };
});

Api<RemoveDataAccessApiRequest>("container/remove-data-access", (request, session) =>
{
    var merchant = store.App(request.ApplicationKey);
    var member = store.Members.FirstOrDefault(m => m.Id == session?.MemberId);
    if (merchant == null || member == null)
        return Refused<RemoveDataAccessApiResponse>(ErrorCode.NotFound);
    merchant.Members.Remove(member.Id);
    return new RemoveDataAccessApiResponse { Success = true };
});

// The container's home page: the merchant apps to open; on load it hands the app the apps of its dashboard.
app.MapGet("/wca/container", (string at) =>
{
    lock (store.Gate)
    {
        if (at == null || !store.Sessions.ContainsKey(at))
            return Page("NORVINOR", "<p>Your session has expired.</p>");
        var merchants = store.Apps.Where(a => a.Key != Store.ContainerKey).ToList();
        var dashboard = Uri.EscapeDataString(JsonSerializer.Serialize(new ContainerDashboard { Apps = merchants.Select(a => a.Key).ToList() }));
        var body = new StringBuilder("<h1>Your shops</h1>");
        foreach (var merchant in merchants)
        {
            var launch = Uri.EscapeDataString(JsonSerializer.Serialize(new ContainerClientRequest { ApplicationKey = merchant.Key, AppTitle = merchant.Title }));
            body.Append($"<div><button onclick=\"MobileApp.Command('launch-app', '{launch}')\">{WebUtility.HtmlEncode(merchant.Title)}</button><p>{WebUtility.HtmlEncode(merchant.Vendor)}</p></div>");
        }
        return Page("NORVINOR", body.ToString(), $"MobileApp.Command('home-loaded', '{dashboard}')");
    }
});

// The chat of a member with the merchant: its messages, read once shown.
app.MapGet("/wca/messages", (string at) =>
{
    lock (store.Gate)
    {
        if (at == null || !store.Sessions.TryGetValue(at, out var session) || session.MemberId == null)
            return Page("Chat", "<p>Log in to chat with us.</p>");
        var merchant = store.App(session.AppKey);
        var body = new StringBuilder($"<h1>{WebUtility.HtmlEncode(merchant.Title)}</h1>");
        foreach (var message in merchant.Messages.Where(m => !m.Data.IsAnnouncement && (m.MemberId == null || m.MemberId == session.MemberId)))
        {
            body.Append($"<p>{(message.ReadBy.Contains(session.MemberId.Value) ? "" : "(new) ")}{WebUtility.HtmlEncode(message.Data.Title)}: {WebUtility.HtmlEncode(message.Data.Body)}</p>");
            message.ReadBy.Add(session.MemberId.Value);
        }
        return Page("Chat", body.ToString());
    }
});

app.MapGet("/files/{name}", (string name) =>
    store.Documents.TryGetValue(name, out var bytes) ? Results.File(bytes, name.EndsWith(".pdf") ? "application/pdf" : "application/octet-stream", name) : Results.NotFound());

// A blank image (the merchants' logos).
app.MapGet("/img/{name}", (string name) => Results.File(Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg=="), "image/png"));

// Stand-in for the Google Directions API (GOOGLE_DIRECTIONS_URL points the app here): a route that is the straight
// line from origin to destination, as an encoded polyline.
app.MapGet("/maps/api/directions/json", (string origin, string destination) =>
{
    // This stub reads origin and destination only as "lat,lng" number pairs, and any other text
    // throws while parsing; the real Directions API also accepts addresses and place IDs, and it
    // refuses calls without an API key, which is neither asked for nor checked here.
    var points = new[] { origin, destination }.Select(p => p.Split(',').Select(v => (int)Math.Round(double.Parse(v, System.Globalization.CultureInfo.InvariantCulture) * 1e5)).ToArray()).ToArray();
    var line = new StringBuilder();
    int lastLat = 0, lastLng = 0;
    foreach (var point in points)
    {
        foreach (var delta in new[] { point[0] - lastLat, point[1] - lastLng })
            for (var value = delta < 0 ? ~(delta << 1) : delta << 1; ; value >>= 5)
            {
                line.Append((char)((value >= 0x20 ? 0x20 | (value & 0x1f) : value) + 63));
                if (value < 0x20) break;
            }
        (lastLat, lastLng) = (point[0], point[1]);
    }
    // The answer holds only a status and one route's overview_polyline; the real Directions API
    // also returns legs with distances, durations and steps, bounds and waypoint data, none of
    // which this stub produces.
    return Results.Json(new { status = "OK", routes = new[] { new { overview_polyline = new { points = line.ToString() } } } });
});

// Amazon SNS (query protocol): a platform endpoint for a device's push token, a topic subscription for it.
app.MapPost("/sns", async (HttpContext http) =>
{
    // No request signature is checked here, while Amazon SNS rejects query calls without a valid
    // AWS signature; the Attributes and CustomUserData parameters that CreatePlatformEndpoint
    // takes are ignored as well.
    var form = await http.Request.ReadFormAsync();
    string result;
    lock (store.Gate)
    {
        switch (form["Action"].ToString())
        {
            case "CreatePlatformEndpoint":
                var token = form["Token"].ToString();
                // Endpoints are keyed by the device token alone, so a token already seen under one
                // platform application gets that same endpoint ARN back when registered under
                // another; SNS keeps a separate endpoint for each platform application.
                if (!store.Endpoints.TryGetValue(token, out var endpoint))
                    store.Endpoints[token] = endpoint = form["PlatformApplicationArn"].ToString().Replace(":app/", ":endpoint/") + "/" + Guid.NewGuid().ToString("N");
                result = $"<EndpointArn>{endpoint}</EndpointArn>";
                Console.WriteLine($"[sns] endpoint {endpoint} for token {token}");
                break;
            case "Subscribe":
                // Subscribe ignores the Protocol parameter, which SNS requires, and never checks
                // that the topic exists, where SNS answers NotFound; every call here gets a fresh
                // subscription ARN.
                var subscription = form["TopicArn"] + ":" + Guid.NewGuid().ToString("D");
                result = $"<SubscriptionArn>{subscription}</SubscriptionArn>";
                Console.WriteLine($"[sns] {form["Endpoint"]} subscribed to {form["TopicArn"]}");
                break;
            default:
                // An unknown Action gets a bare 400 with no body; SNS answers such calls with an
                // XML ErrorResponse that names the error.
                return Results.BadRequest();
        }
    }
    var action = form["Action"].ToString();
    return Results.Content($"<{action}Response xmlns=\"http://sns.amazonaws.com/doc/2010-03-31/\"><{action}Result>{result}</{action}Result>" +
        $"<ResponseMetadata><RequestId>{Guid.NewGuid()}</RequestId></ResponseMetadata></{action}Response>", "text/xml");
});

app.Run();

static IResult Page(string title, string body, string onload = null) => Results.Content(
    $"<!DOCTYPE html><html><head><title>{title}</title></head><body{(onload == null ? "" : $" onload=\"{WebUtility.HtmlEncode(onload)}\"")}>{body}</body></html>", "text/html");
