// Stands in for the alarm-panel service server: the JSON API the panel app's APIHelper calls at
// http://{server}:{port}/api/{method} (reads: GET with query arguments; writes: POST with a JSON body, 2xx when taken),
// every method but "login" behind the "Authorization: Bearer <jwt>" the log-in issued; JSON names in snake_case.
// Data in memory (Store.cs). Start: dotnet run --project stubs/PanelServer -- --urls http://127.0.0.1:5140
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using System.Text.Unicode;
using PanelServer;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5140");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o =>
{
    o.SerializerOptions.PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower;
    o.SerializerOptions.Encoder = JavaScriptEncoder.Create(UnicodeRanges.All);
});
var app = builder.Build();
var store = new Store();
var tokens = new Tokens(Environment.GetEnvironmentVariable("PANEL_SERVER_KEY"));
app.Lifetime.ApplicationStarted.Register(() =>
{
    var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses;
    Console.WriteLine($"PanelServer listening on {string.Join(", ", addresses)}");
    Console.WriteLine($"[engineers] {string.Join(", ", store.Engineers.Select(e => e.Login))} (password Panel#2024)");
});

var api = app.MapGroup("/api");
api.MapPost("/login", (JsonObject body) =>
{
    lock (store)
    {
        var engineer = store.FindEngineer((string)body["login"]);
        return engineer != null && Tokens.CheckPassword(engineer, (string)body["password"])
            ? Results.Ok(new { token = tokens.Issue(engineer) })
            : Results.Unauthorized();
    }
});

// Every other method: the engineer of the bearer token, else 401; the store is changed by one call at a time.
var secured = api.MapGroup("").AddEndpointFilter((context, next) =>
{
    var engineer = store.FindEngineer(tokens.Validate(context.HttpContext.Request.Headers.Authorization));
    if (engineer == null)
        return ValueTask.FromResult<object>(Results.Unauthorized());
    context.HttpContext.Items["engineer"] = engineer;
    lock (store)
        return ValueTask.FromResult(next(context).AsTask().Result);
});
Engineer Me(HttpContext http) => (Engineer)http.Items["engineer"];
IResult Done(string refusal) => refusal == null ? Results.Ok(new { }) : Results.Conflict(new { error = refusal });
IResult Found<T>(T found, Func<T, object> answer) where T : class => found == null ? Results.NotFound() : Results.Ok(answer(found));

secured.MapGet("/check_token", (HttpContext http) => Results.Ok(new { login = Me(http).Login }));
secured.MapGet("/get_performers", () => store.Engineers.Select(e => e.Name).ToList());
secured.MapGet("/get_templates", () => store.Templates);

secured.MapGet("/get_performer_requests", (HttpContext http) => store.Requests.Where(r => r.Performer == Me(http).Name).ToList());
secured.MapGet("/get_request_details", (long request_id) => Found(store.FindRequest(request_id), r => r));
secured.MapGet("/get_request_templates", (long request_id, int group_type_id) => Found(store.FindRequest(request_id), r => store.ChosenTemplates(r, group_type_id)));
secured.MapGet("/get_request_changelogs", (long request_id) => Found(store.FindRequest(request_id), r => r.Changelogs));
secured.MapPost("/set_request_templates", (HttpContext http, long request_id, List<ChosenTemplate> templates) =>
    store.FindRequest(request_id) is { } request ? Done(store.SetTemplates(request, templates, Me(http))) : Results.NotFound());
secured.MapPost("/update_request", (HttpContext http, ServiceRequest edited) =>
    store.FindRequest(edited.RequestId) is { } request ? Done(store.Update(request, edited, Me(http))) : Results.NotFound());
secured.MapPost("/update_request_state", (HttpContext http, JsonObject body) =>
    store.FindRequest((long)body["request_id"]) is { } request ? Done(store.ChangeState(request, (int)body["state_id"], Me(http))) : Results.NotFound());

secured.MapGet("/get_panel_card_info", (string panel_id) => Found(store.FindPanel(panel_id), p => p.Card));
secured.MapGet("/get_panel_devices", (string panel_id) => Found(store.FindPanel(panel_id), p => new { lun_device = p.LunDevice, central = p.Central }));
secured.MapGet("/get_panel_stand_state", (string panel_id) => Found(store.FindPanel(panel_id), p => p.Stand));
secured.MapGet("/get_panel_zones", (string panel_id) => Found(store.FindPanel(panel_id), store.ZonesOf));
secured.MapGet("/get_panel_groups", (string panel_id) => Found(store.FindPanel(panel_id), p => p.Groups));
secured.MapGet("/get_panel_events", (string panel_id) => Found(store.FindPanel(panel_id), p => p.Events));
secured.MapGet("/get_panel_responsibles", (string panel_id) => Found(store.FindPanel(panel_id), p => p.Responsibles.OrderBy(r => (int)r["group"]).ThenBy(r => (int)r["num"]).ToList()));
secured.MapGet("/get_panel_pictures", (string panel_id, string picture_type) => Found(store.FindPanel(panel_id), p => p.Pictures.Where(i => i.Type == picture_type).ToList()));
secured.MapPost("/send_remote_command", (HttpContext http, Dictionary<string, string> command) =>
{
    var panel = store.FindPanel(command.GetValueOrDefault("panel_id"));
    if (panel == null)
        return Results.NotFound();
    var refusal = store.Command(panel, command.GetValueOrDefault("command"), command.GetValueOrDefault("metadata"), Me(http));
    Console.WriteLine($"[command] {command.GetValueOrDefault("command")} panel {panel.Id} by {Me(http).Login}: {refusal ?? "done"}");
    return Done(refusal);
});

app.Run();
