// Stands in for the utility portal's gateway: the WCF service IPortalGateway (BasicHttpBinding, SOAP 1.1) that
// 009_MobileApp/src/EngagePortalServices/PortalGatewayClient.cs calls, and the two payment web pages the app opens.
// Every operation takes its parameters as <parameter name="…">…</parameter> XML and answers a 001 Message (DataContract,
// namespace http://tempuri.org/); the work is Portal.cs over the data of Store.cs. Texts and mails are printed.
// Start: dotnet run --project stubs/EngageGatewayServer -- --urls http://127.0.0.1:5110
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using EngageGatewayServer;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using ValtaTra.Engage.Models.Mobile;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5110");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
var portal = new Portal(new Store());
app.Lifetime.ApplicationStarted.Register(() =>
{
    var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses;
    Console.WriteLine($"EngageGatewayServer listening on {string.Join(", ", addresses)}");
});

const string Tempuri = "http://tempuri.org/";

// The SOAP endpoint: the operation is the body's element, its parts paramsXml, authToken and (ProcessPayment) enums.
app.MapPost("/PortalGateway.svc", async context =>
{
    XElement call;
    try
    {
        call = (await XDocument.LoadAsync(context.Request.Body, LoadOptions.None, context.RequestAborted))
            .Descendants().First(e => e.Name.LocalName == "Body").Elements().First();
    }
    catch (Exception e) when (e is XmlException || e is InvalidOperationException)
    {
        await Fault(context, "a:BadRequest", "The request is no SOAP envelope.");
        return;
    }
    var operation = call.Name.LocalName;
    string Part(string name) => (string)call.Elements().FirstOrDefault(e => e.Name.LocalName == name);
    var parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    foreach (var parameter in XElement.Parse("<p>" + (Part("paramsXml") ?? "") + "</p>").Elements("parameter"))
        parameters[(string)parameter.Attribute("name") ?? ""] = parameter.Value;
    var enums = call.Elements().FirstOrDefault(e => e.Name.LocalName == "enums")?.Elements().Select(e => (int)e).ToList() ?? new List<int>();
    var baseUrl = $"{context.Request.Scheme}://{context.Request.Host}";

    Message message;
    try
    {
        message = portal.Call(operation, parameters, Part("authToken"), enums, baseUrl);
    }
    catch (NotSupportedException e)
    {
        await Fault(context, "a:ActionNotSupported", e.Message);
        return;
    }
    var body = new StringBuilder();
    if (message != null)
    {
        using var writer = XmlWriter.Create(body, new XmlWriterSettings { OmitXmlDeclaration = true });
        new DataContractSerializer(typeof(Message), operation + "Result", Tempuri).WriteObject(writer, message);
    }
    await Reply(context, 200, $"<{operation}Response xmlns=\"{Tempuri}\">{body}</{operation}Response>");
});

// The card payment page of an authenticated payment (AuthenticatedConfiguration.Payments.RENREBEX.MobileHandlerUrl):
// it checks the signature HashRequest gave and sends the browser back with the gateway's answer. This stand-in takes
// no card payments: a signed request is declined.
app.MapGet("/pay", context => Redirect(context, portal.Pay(context.Request.Query["refPaymentInfo"], context.Request.Query["refSecure"])));

// The quick-pay page (Constants.QuickPayGateWayURL): the payment info carries the one-time code the app had validated.
app.MapGet("/quickpay", context => Redirect(context, portal.QuickPay(context.Request.Query["refPaymentInfo"])));

// Where both pages send the browser back: the app reads refResultCode and refResultMessage from this address.
app.MapGet("/payment-result", context => context.Response.WriteAsync($"{context.Request.Query["refResultCode"]}: {context.Request.Query["refResultMessage"]}"));

// The page GetUnauthenticatedConfiguration links for the terms and the privacy notice.
app.MapGet("/terms", context => context.Response.WriteAsync("Terms of use of the customer portal (stand-in)."));

app.Run();

static Task Redirect(HttpContext context, (string Code, string Message, string TrackId) result)
{
    context.Response.Redirect($"/payment-result?refResultCode={Uri.EscapeDataString(result.Code)}&refResultMessage={Uri.EscapeDataString(result.Message)}"
        + (result.TrackId == null ? "" : "&trackId=" + Uri.EscapeDataString(result.TrackId)));
    return Task.CompletedTask;
}

static Task Fault(HttpContext context, string code, string text) =>
    Reply(context, 500, $"<s:Fault><faultcode xmlns:a=\"http://schemas.microsoft.com/ws/2005/05/addressing/none\">{code}</faultcode><faultstring xml:lang=\"en-US\">{System.Security.SecurityElement.Escape(text)}</faultstring></s:Fault>");

static async Task Reply(HttpContext context, int status, string body)
{
    context.Response.StatusCode = status;
    context.Response.ContentType = "text/xml; charset=utf-8";
    await context.Response.WriteAsync($"<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>{body}</s:Body></s:Envelope>");
}
