// Stands in for the match-report app's back end: the API its repositories call (013 Repositories: POST oauth/token
// with a password grant, then "Authorization: Bearer <token>" on api/v3/…) and the reporting site its web view and
// PDF page open (pages by the "Api-Authorize" token header the platform's web view sends, guidance pages, a PDF),
// data held in memory (Store.cs). The question types and statuses go as the 012 contract's values.
// Start: dotnet run --project stubs/MatchReportServer -- --urls http://127.0.0.1:5160
using System.Net;
using System.Text;
using MatchReportServer;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using MobileApp.Contracts.Enums;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5160");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
// The app's models keep their own member names.
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();
var store = new Store();
app.Lifetime.ApplicationStarted.Register(() =>
{
    var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses;
    Console.WriteLine($"MatchReportServer listening on {string.Join(", ", addresses)}");
    Console.WriteLine($"[official] {store.Official.Login} / {store.Official.Password}");
});

string SiteOf(HttpContext http) => $"{http.Request.Scheme}://{http.Request.Host}/";

// Whether the request carries a token given at log-in; the API takes "Authorization: Bearer <token>", the reporting site "Api-Authorize: <token>".
bool SignedIn(HttpContext http, bool site = false)
{
    var header = site ? http.Request.Headers["Api-Authorize"].ToString() : http.Request.Headers.Authorization.ToString();
    var token = site ? header : header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..] : null;
    lock (store) return !string.IsNullOrEmpty(token) && store.Tokens.ContainsKey(token);
}

// The 401 carries the error only in a JSON body. Under the OAuth bearer-token scheme, a server
// also sends a WWW-Authenticate: Bearer challenge header, which clients of this stub never get.
IResult Unauthorized() => Results.Json(new { error = "invalid_token", error_description = "Sign in again." }, statusCode: 401);

IResult Api(HttpContext http, Func<IResult> handle)
{
    if (!SignedIn(http)) return Unauthorized();
    lock (store) return handle();
}

object MatchJson(Match match) => new
{
    MatchId = match.Id, ReportStatus = store.Status(match), Team1Name = match.Team1, Team2Name = match.Team2, DateStart = match.Start, DateEnd = match.End, IsTeam1 = (bool?)null,
    MatchReports = new[] { new { ReportName = match.Report.Name, ReportStatus = store.Status(match), ReportUniqueId = match.Report.UniqueId, ReportTypeId = match.Report.TypeId } }
};

object AnswerJson(Answer answer, int reportId) => answer == null ? null : new { answer.QuestionId, answer.UniqueId, answer.OptionId, answer.Comments, answer.AnswerParts, ReportId = reportId };

object ReportJson(Match match, string site)
{
    var report = match.Report;
    var readOnly = report.Submitted != null;
    return new
    {
        MatchId = match.Id, report.ReportId, IsCompleted = readOnly, IsReadonly = readOnly, ReportName = report.Name,
        Description = $"{match.Team1} v {match.Team2}, {match.Start:d MMM yyyy}" + (readOnly ? $", submitted {report.Submitted:d MMM yyyy}" : ""),
        ExternalLink = new { Label = "Open this report on the reporting site", Value = $"reports/{match.Id}", Authorize = true },
        Match = MatchJson(match),
        ReportParts = new[]
        {
            new
            {
                Name = "Observation", ReportType = report.TypeId, report.ReportId, ReportUniqueId = report.UniqueId,
                ReportSections = Store.Form.Select(s => new
                {
                    s.SectionId, SectionName = s.Name, s.Order,
                    ExternalReportLink = s.ReportLink is { } link ? new { link.Label, Value = $"reports/{match.Id}/{link.Page}", Authorize = true } : null,
                    Questions = s.Questions.Select(q =>
                    {
                        var answer = report.Answers.GetValueOrDefault(q.UniqueId);
                        return new
                        {
                            q.QuestionId, q.UniqueId, Code = "Q" + q.QuestionId, Question = q.Text, q.Description, q.DuplicateLabel, MobileQuestionType = q.Type,
                            q.Options, NestedQuestions = q.Nested, NestedAnswers = answer?.AnswerParts, Answer = AnswerJson(answer, report.ReportId),
                            q.IsRequired, IsReadonly = readOnly, IsPitchRatingQuestion = q.RatedFrom != null, PitchRatingCalculationQuestionsIds = q.RatedFrom,
                            ExternalInfoLink = q.InfoLink is { } info ? new { info.Label, Value = site + info.Path } : null
                        };
                    })
                })
            }
        }
    };
}

#region API

app.MapPost("/oauth/token", (HttpContext http) =>
{
    // The token request has to arrive form-encoded: in ASP.NET Core, reading Form on any other
    // content type throws and the client gets a 500. A missing username or password falls through
    // to invalid_grant, whereas an OAuth token endpoint answers invalid_request when a request is
    // malformed or incomplete.
    var form = http.Request.Form;
    if (form["grant_type"] != "password")
        return Results.Json(new { error = "unsupported_grant_type", error_description = "Only the password grant is supported." }, statusCode: 400);
    string token;
    lock (store) token = store.Login(form["username"], form["password"]);
    // A granted token comes back with only access_token and token_type. It has no expires_in and
    // no refresh_token, which an OAuth token response may carry, so a client here never learns a
    // lifetime and has no refresh to use.
    return token == null
        ? Results.Json(new { error = "invalid_grant", error_description = "The user name or password is incorrect." }, statusCode: 400)
        : Results.Json(new { access_token = token, token_type = "bearer" });
});

app.MapGet("/api/v3/me", (HttpContext http) => Api(http, () =>
{
    var official = store.Official;
    return Results.Json(new { UserLoginName = official.Login, UserFirstName = official.FirstName, UserLastName = official.LastName, UserEmail = official.Email, Roles = new[] { "MatchOfficial" } });
}));

app.MapGet("/api/v3/matches", (HttpContext http, bool completedReports) => Api(http, () => Results.Json(store.Played(completedReports).Select(MatchJson))));
app.MapGet("/api/v3/matches/overdue", (HttpContext http) => Api(http, () => Results.Json(store.Overdue().Select(MatchJson))));
app.MapGet("/api/v3/fixtures", (HttpContext http) => Api(http, () => Results.Json(store.Fixtures().Select(MatchJson))));

// One match's report; the type and unique id, when given, must name its report.
Match ReportOf(Guid id, string reportTypeId, string reportUniqueId)
{
    var match = store.Find(id);
    return match != null && (reportTypeId ?? match.Report.TypeId) == match.Report.TypeId && (reportUniqueId ?? match.Report.UniqueId) == match.Report.UniqueId ? match : null;
}

app.MapGet("/api/v3/matches/{id:guid}/report", (HttpContext http, Guid id, string reportTypeId, string reportUniqueId) => Api(http, () =>
{
    var match = ReportOf(id, reportTypeId, reportUniqueId);
    if (match == null) return Results.NotFound();
    return match.Start > DateTime.Now ? Results.Json(new { }, statusCode: 403) : Results.Json(ReportJson(match, SiteOf(http)));
}));

// Saving stores each part's answers; a part with IsCompleted submits the report once every required question is answered.
app.MapPost("/api/v3/matches/{id:guid}/report", (HttpContext http, Guid id, string reportTypeId, string reportUniqueId, List<SavedPart> parts) => Api(http, () =>
{
    var match = ReportOf(id, reportTypeId, reportUniqueId);
    if (match == null) return Results.NotFound();
    if (match.Start > DateTime.Now) return Results.Json(new { }, statusCode: 403);
    object Reply(string error, string done = null) => new { SaveSuccessful = error == null, SuccessMsg = done, ErrorMsg = error, ReportStatus = store.Status(match) };
    var report = match.Report;
    if (report.Submitted != null)
        return Results.Json(Reply($"This report was submitted on {report.Submitted:d MMM yyyy} and can no longer be changed."));
    var part = parts?.FirstOrDefault(p => p.ReportUniqueId == report.UniqueId);
    if (part == null || parts.Count != 1)
        return Results.Json(Reply("The answers name another report."));
    var fault = store.Save(report, part.Answers ?? new List<Answer>());
    if (fault != null)
        return Results.Json(Reply(fault));
    if (part.IsCompleted != true)
        return Results.Json(Reply(null, "Report saved"));
    var missing = store.Missing(report).Select(q => q.Text).Distinct().ToList();
    if (missing.Any())
        return Results.Json(Reply("Your answers are saved. Please answer before completing: " + string.Join(", ", missing) + "."));
    report.Submitted = DateTime.Now;
    return Results.Json(Reply(null, "Report completed"));
}));

app.MapPost("/api/v3/pitchrating/calculate", (HttpContext http, RatingRequest request) => Api(http, () =>
{
    if (store.Find(request.MatchId) == null) return Results.NotFound();
    try
    {
        var rating = Store.PitchRating(request.PitchRatingMatrix.SelectMany(q => q.DayRatings.Select(d => (q.QuestionId, d.OptionId))));
        return rating == null
            ? Results.Json(new { error = "no_ratings", error_description = "Rate the pitch on at least one day first." }, statusCode: 400)
            : Results.Json(new { rating.OptionId });
    }
    catch (ArgumentException e)
    {
        return Results.Json(new { error = "invalid_rating", error_description = e.Message }, statusCode: 400);
    }
}));

#endregion

#region Reporting site

IResult Page(string title, string body, int status = 200) =>
    Results.Content($"<html><head><title>{WebUtility.HtmlEncode(title)}</title></head><body><h1>{WebUtility.HtmlEncode(title)}</h1>{body}</body></html>", "text/html", Encoding.UTF8, status);

string Html(string text) => WebUtility.HtmlEncode(text);

// The report as the site shows it: the answers of each section (or of the one named), with the pitch rating.
app.MapGet("/reports/{id:guid}/{section?}", (HttpContext http, Guid id, string section) =>
{
    if (!SignedIn(http, site: true)) return Page("Sign in required", "<p>Open this page from the app.</p>", 401);
    lock (store)
    {
        var match = store.Find(id);
        var sections = Store.Form.Where(s => section == null || s.ReportLink?.Page == section).ToList();
        if (match == null || sections.Count == 0) return Page("Not found", "<p>No such report.</p>", 404);
        var body = new StringBuilder($"<p>{Html(match.Report.Name)}: {Html(store.Status(match).ToFriendlyString())}</p>");
        foreach (var s in sections)
        {
            body.Append($"<h2>{Html(s.Name)}</h2><ul>");
            foreach (var q in s.Questions)
            {
                var answer = match.Report.Answers.GetValueOrDefault(q.UniqueId);
                var shown = answer == null ? "-" : answer.AnswerParts?.Count > 0 ? $"{answer.AnswerParts.Count} entries"
                    : q.Options.FirstOrDefault(o => o.OptionId == answer.OptionId)?.Label ?? answer.Comments;
                body.Append($"<li>{Html(q.Text + (q.DuplicateLabel == null ? "" : $" ({q.DuplicateLabel})"))}: {Html(shown)}</li>");
            }
            body.Append("</ul>");
        }
        return Page($"{match.Team1} v {match.Team2}", body.ToString());
    }
});

app.MapGet("/guidance/{questionId:int}", (int questionId) =>
{
    var question = Store.Questions.FirstOrDefault(q => q.QuestionId == questionId && q.Description != null);
    return question == null ? Page("Not found", "<p>No guidance for this question.</p>", 404) : Page(question.Text, $"<p>{Html(question.Description)}</p>");
});

// The pitch rating guide: the day ratings and the mean each pitch rating needs, as a one-page PDF.
app.MapGet("/documents/pitch-rating-guide.pdf", () =>
{
    var lines = new List<string> { "Pitch rating guide", "Each day is rated Good (3), Fair (2) or Poor (1); the pitch rating follows the mean:" };
    lines.AddRange(Store.PitchRatings.Select(r => $"{r.Label}: mean of at least {r.Value / 100.0:0.00}"));
    return Results.Bytes(Pdf(lines), "application/pdf");
});

// A PDF of one page with one text line each.
static byte[] Pdf(IEnumerable<string> lines)
{
    var text = new StringBuilder("BT /F1 12 Tf 50 780 Td 16 TL");
    foreach (var line in lines)
        text.Append($" ({line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")}) '");
    text.Append(" ET");
    var objects = new[]
    {
        "<< /Type /Catalog /Pages 2 0 R >>",
        "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
        "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
        $"<< /Length {Encoding.ASCII.GetByteCount(text.ToString())} >>\nstream\n{text}\nendstream",
        "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
    };
    var pdf = new StringBuilder("%PDF-1.4\n");
    var offsets = new List<int>();
    for (var i = 0; i < objects.Length; i++)
    {
        offsets.Add(Encoding.ASCII.GetByteCount(pdf.ToString()));
        pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
    }
    var xref = Encoding.ASCII.GetByteCount(pdf.ToString());
    pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
    foreach (var offset in offsets)
        pdf.Append($"{offset:D10} 00000 n \n");
    pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
    return Encoding.ASCII.GetBytes(pdf.ToString());
}

#endregion

app.Run();

record SavedPart(string ReportUniqueId, bool? IsCompleted, List<Answer> Answers);

record DayRating(int OptionId);

record RatedQuestion(int QuestionId, List<DayRating> DayRatings);

record RatingRequest(Guid MatchId, List<RatedQuestion> PitchRatingMatrix);
