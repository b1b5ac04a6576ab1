// Stands in for the bank's mobile server: one POST route at the root carrying the DrameLix client's
// SessionRequestWrapper → ControllerActionRequestWrapper (JSON of 021 with the 024 and QuaroNo types), the handshake
// the client runs (session id, the server's RSA key, the client's AES key, the endpoint key; then everything
// encrypted), and the 024 I*Controller interfaces implemented over an in-memory bank (Bank.cs). What the bank would
// send by letter or show in web banking is printed ("[letter] …", "[web banking] …"); the routes under /webbanking,
// /itsme and /shop do what the customer, itsme and a shop do outside the app.
// Start: dotnet run --project stubs/BankServer -- --urls http://127.0.0.1:5180
using BankServer;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5180");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
var server = new Server(new Bank());

app.MapPost("/", async (HttpContext http) =>
{
    using var body = new MemoryStream();
    await http.Request.Body.CopyToAsync(body);
    var (status, reason, reply) = await server.Handle(body.ToArray());
    http.Response.StatusCode = status;
    if (reason != null) http.Response.Headers["mobile-reason-phrase"] = reason;
    http.Response.ContentType = "application/json";
    await http.Response.Body.WriteAsync(reply);
});

// What the customer does in web banking: confirm the code the app shows at enrolment.
app.MapPost("/webbanking/confirm", (string subscription, string code) => server.Bank.Locked(() =>
    server.Bank.ConfirmRegistration(subscription, code) ? Results.Ok("confirmed") : Results.BadRequest("no registration of that subscription waits for that code")));

// What the customer does in the itsme app: identify (or refuse) for the reference the bank opened.
app.MapPost("/itsme/confirm", (string reference, string nationalNumber, bool? refuse) => server.Bank.Locked(() =>
    server.Bank.ConfirmItsme(reference, nationalNumber, refuse == true) ? Results.Ok("confirmed") : Results.BadRequest("no itsme request with that reference")));

// What a shop does: ask the customer for a Bancontact payment, giving the QR code it shows.
app.MapPost("/shop/payment", (decimal amount, string shop) => server.Bank.Locked(() => Results.Ok(server.Bank.NewShopPayment(amount, shop))));

// What a third party provider does: ask the customer's consent for account information or a payment.
app.MapPost("/tpp/consent", (string subscription, string provider, string type) => server.Bank.Locked(() =>
    server.Bank.NewConsentRequest(subscription, provider, type) is { } identifier ? Results.Ok(identifier) : Results.BadRequest("unknown subscription or consent type")));

app.Lifetime.ApplicationStarted.Register(() =>
{
    var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses;
    Console.WriteLine($"BankServer listening on {string.Join(", ", addresses)}");
    server.Bank.PrintLetters();
});

app.Run();
