// Stands in for the school e-diary's back ends, over the small school of School.cs held in memory:
//   GET /api/{Method}?k=v&…       the diary API (also the school portal's school.view.get and the file service's
//                                 user.files.delete): {"result": rows, "error": {"code", "description"}}, code 200 = done;
//                                 app.version.get answers 999 (a newer version exists) or 666 (too old: the app closes)
//   POST /files/homework          a pupil's homework file (multipart form); GET /files/homework, /files/lessonhomework/ fetch files
//   /pay/{key}, /alga, /alga/pay, /faq   plain stand-in pages of the payment services and the help portal: no payment is taken
//   GET /office/pass|mark|message?userId=…   the school's side: a turnstile pass, a teacher's mark or message, told by push
// Start: dotnet run --project stubs/SchoolServer -- --urls http://127.0.0.1:5130 [--app-version 1.6] [--min-app-version 1.6]
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using SchoolServer;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5130");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
var school = new School();
var latestVersion = Version.Parse(builder.Configuration["app-version"] ?? "1.6");
var minimumVersion = Version.Parse(builder.Configuration["min-app-version"] ?? "1.6");
var json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, Converters = { new DiaryDate() } };
app.Lifetime.ApplicationStarted.Register(() =>
{
    var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses;
    Console.WriteLine($"SchoolServer listening on {string.Join(", ", addresses)}");
});

const int Done = 200;
static (int, string) Error(int code, string description) => (code, description);

// Each method takes the query and the caller's login (null when the token is missing or unknown) and gives rows or an error.
var methods = new Dictionary<string, Func<Query, object>>(StringComparer.OrdinalIgnoreCase);

// The answer for one pupil (or one class) of the caller's; an error when the login holds none such.
static object ForPupil(Query q, Func<User, object> answer, string name = "userId") { var (pupil, error) = q.Pupil(name); return error ?? answer(pupil); }
static object ForClass(Query q, Func<int, object> answer) { var (cls, error) = q.Class(); return error ?? answer(cls); }

void PupilTable<T>(string method, Func<IEnumerable<T>> rows) where T : IPupilRow =>
    methods[method] = q => ForPupil(q, pupil => rows().Where(r => r.UserId == pupil.Id && r.Id > q.LastId).ToList());

void ClassTable<T>(string method, Func<int, IEnumerable<T>> rows) => methods[method] = q => ForClass(q, cls => rows(cls).ToList());

methods["app.version.get"] = q => !Version.TryParse(q["version"], out var version) ? Error(400, "Не указана версия приложения")
    : version < minimumVersion ? Error(666, $"Версия {version} больше не поддерживается. Установите версию {latestVersion}.")
    : version < latestVersion ? Error(999, $"Доступна новая версия приложения: {latestVersion}")
    : new { version = latestVersion.ToString() };
methods["User.Logins.get"] = q => school.LogIn(q["login"], q["password"]) is { } login ? new[] { login } : Error(401, "Неверный логин или пароль");
methods["User.User.get"] = q => q.Login == null ? q.Refused : school.Pupils.Where(p => q.Login.Pupils.Contains(p.Id)).ToList();
methods["User.Department.get"] = q => ForPupil(q, pupil => new[] { school.DepartmentOf(pupil) });
methods["User.DepartmentGroup.get"] = q => ForPupil(q, _ => Array.Empty<object>());
PupilTable("User.Bill.get", () => school.Bills);
PupilTable("User.MarkValue.get", () => school.Marks);
PupilTable("User.MarkResult.get", () => school.MarkResults);
PupilTable("User.Presence.get", () => school.Presences);
PupilTable("User.FoodTransaction.get", () => school.FoodTransactions);
PupilTable("User.BillReplenishment.get", () => school.Replenishments);
PupilTable("User.Skud.get", () => school.Passes);
PupilTable("User.Files.get", () => school.UserFiles.Where(f => f.Active));
PupilTable("User.KshpHash.get", () => school.PaymentKeys);
PupilTable("User.Card.get", () => school.Cards);
PupilTable("User.Subscribe.get", () => school.Subscriptions);
// Chats whose last message is newer than lastId; messages of the pupil's chats (or of one) newer than lastId.
methods["User.Chat.get"] = q => ForPupil(q, pupil => school.Chats.Where(c => c.UserId == pupil.Id && c.LastMessageId > q.LastId).ToList());
methods["User.CMessage.get"] = q => ForPupil(q, pupil => school.Messages
    .Where(m => m.Id > q.LastId && school.Chats.Any(c => c.Id == m.ChatId && c.UserId == pupil.Id && (q["chatId"] == null || q["chatId"] == "0" || q["chatId"] == c.Id.ToString()))).ToList());
// News of the pupil's school newer than lastId (a news id), one row per pupil.
methods["User.News.get"] = q => ForPupil(q, pupil => school.News.Where(n => n.NewsId > q.LastId)
    .Select(n => new { n.NewsId, UserId = pupil.Id, n.Title, n.TextContent, n.StartDate, n.Visible, n.IsParent }).ToList(), "childId");
methods["Dictionary.DayType.get"] = q => q.Login == null ? q.Refused : school.DayTypes;
methods["Dictionary.MarkTypeValue.get"] = q => q.Login == null ? q.Refused : school.MarkTypeValues;
methods["Dictionary.MarkResultType.get"] = q => q.Login == null ? q.Refused : school.MarkResultTypes;
ClassTable("Department.Period.get", cls => school.Periods.Where(p => p.DepartmentId == cls));
ClassTable("Department.Discipline.get", _ => school.Disciplines);
ClassTable("Department.InstituteToDiscipline.get", _ => school.InstituteToDisciplines);
ClassTable("Department.Bell.get", _ => school.Bells);
ClassTable("Department.Room.get", _ => school.Rooms);
ClassTable("Department.Teacher.get", _ => school.Teachers);
ClassTable("Department.Lesson.get", cls => school.Lessons.Where(l => l.DepartmentId == cls));
ClassTable("Department.Schedule.get", cls => school.Schedules.Where(s => s.DepartmentId == cls));
ClassTable("Department.ScheduleToWeek.get", cls => school.ScheduleToWeeks.Where(w => school.Schedules.Any(s => s.Id == w.ScheduleId && s.DepartmentId == cls)));
ClassTable("Department.Calendar.get", cls => school.Calendars.Where(c => c.DepartmentId == null || c.DepartmentId == cls));
ClassTable("Teacher.Files.get", cls => school.TeacherFiles.Where(f => school.Lessons.Any(l => l.Id == f.LessonId && l.DepartmentId == cls)));
methods["Push.Push.get"] = q =>
{
    var logins = (q["tokens"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(school.FindLogin).Where(l => l != null).ToList();
    return logins.Count == 0 ? Error(401, "Требуется повторная авторизация") : school.TakePushes(logins);
};
methods["app.log.add"] = q =>
{
    if (q.Login == null) return q.Refused;
    school.UsageLog.Add($"{q["userId"]}: {q["page"]}");
    Console.WriteLine($"[log] pupil {q["userId"]} opened {q["page"]}");
    return Array.Empty<object>();
};
methods["bill.transfer"] = q => q.Login == null ? q.Refused
    : !double.TryParse(q["sum"], NumberStyles.Number, CultureInfo.InvariantCulture, out var sum) ? Error(400, "Неверная сумма")
    : school.Transfer(q.Login, q.Int("billId"), q.Int("toBillId"), sum) is { } refused ? Error(400, refused)
    : school.Bills.Where(b => b.Id == q.Int("billId") || b.Id == q.Int("toBillId")).ToList();
methods["department.avgmark.get"] = q => ForClass(q, cls => school.Averages(cls, DateTime.ParseExact(q["startDate"], "dd.MM.yyyy", CultureInfo.InvariantCulture),
    DateTime.ParseExact(q["endDate"], "dd.MM.yyyy", CultureInfo.InvariantCulture)).ToList());
methods["department.contingent.get"] = q => ForClass(q, cls => school.Contingent(cls).ToList());
methods["school.view.get"] = q => q.Login == null ? q.Refused : q.Int("instituteId") != School.InstituteId ? Error(404, "Школа не найдена")
    : new[] { new { info = new { FullTitle = School.SchoolTitle, RooTitle = "Управление образования города", Director = "Григорьева Наталья Владимировна",
        Email = "school1@example.org", Phones = "+7 (000) 000-00-00", Address = "ул. Школьная, 1", Schedule = "Пн–Пт 8:00–18:00" },
        depList = school.Classes.Select(c => new { Id = c.Key, Title = c.Value }).ToList() } };

// The file service answers the deletion in its own shape: {"Status": "success" | "error", "Message"}.
app.MapGet("/api/user.files.delete/", (HttpRequest request) =>
{
    lock (school)
    {
        var q = new Query(request, school);
        var file = school.UserFiles.FirstOrDefault(f => f.Id == q.Int("fileId") && f.Active);
        var allowed = file != null && q.Login != null && q.Login.Pupils.Contains(file.UserId);
        if (allowed) file.Active = false;
        return Results.Json(new { Status = allowed ? "success" : "error", Message = allowed ? "Файл удалён" : "Файл не найден" }, json);
    }
});

app.MapGet("/api/{method}/{**rest}", (string method, HttpRequest request) =>
{
    lock (school)
    {
        var q = new Query(request, school);
        var answer = methods.TryGetValue(method, out var handle) ? handle(q) : Error(404, "Неизвестный метод " + method);
        return Results.Json(answer is ValueTuple<int, string> error
            ? new { result = (object)null, error = new { code = error.Item1, description = error.Item2 } }
            : new { result = answer, error = new { code = Done, description = "" } }, json);
    }
});

#region The homework file service

app.MapPost("/files/homework", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    var upload = form.Files["HttpPostedFileBase"];
    using var content = new MemoryStream();
    if (upload != null) await upload.CopyToAsync(content);
    lock (school)
    {
        var login = school.FindLogin(form["Token"]);
        int.TryParse(form["UserId"], out var pupilId);
        int.TryParse(form["LessonId"], out var lessonId);
        if (login == null || !login.Pupils.Contains(pupilId) || upload == null || !school.Lessons.Any(l => l.Id == lessonId))
            return Results.Json(new { error = true, message = "Файл не принят" });
        var file = school.AddUserFile(pupilId, lessonId, form["Title"], upload.FileName, content.ToArray());
        Console.WriteLine($"[files] pupil {pupilId} attached {file.Title}{file.Type} to lesson {lessonId}");
        return Results.Json(new { error = false, message = "Файл принят" });
    }
});

IResult SendFile(string name, byte[] content) => content == null ? Results.NotFound() : Results.File(content, "application/octet-stream", name);

app.MapGet("/files/homework", (HttpRequest request) =>
{
    lock (school)
    {
        var q = new Query(request, school, "Token");
        var file = school.UserFiles.FirstOrDefault(f => f.Id == q.Int("Id") && f.Active && q.Login != null && q.Login.Pupils.Contains(f.UserId));
        return SendFile(file?.Title + file?.Type, file?.Content);
    }
});

app.MapGet("/files/lessonhomework/", (HttpRequest request) =>
{
    lock (school)
    {
        var q = new Query(request, school, "Token");
        var file = q.Login == null ? null : school.TeacherFiles.FirstOrDefault(f => f.Id == q.Int("Id") && f.Active);
        return SendFile(file?.Title + file?.Type, file?.Content);
    }
});

#endregion

#region Stand-in pages: payment services and the help portal (no payment is taken here)

static IResult Page(string title, string body) => Results.Content(
    $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{title}</title></head><body><h1>{title}</h1>{body}</body></html>", "text/html; charset=utf-8");

app.MapGet("/pay/{key}", (string key, string account, string payerName) =>
    Page("Пополнение счёта", $"<p>Счёт {Html(account)}, плательщик {Html(payerName)}.</p><p>Это страница-заглушка платёжного сервиса: оплата здесь не принимается.</p>"));
// The card service tells the card's balance in the Location of its answer ("…sum=0.00"); this stand-in holds no money.
app.MapPost("/alga", async (HttpRequest request) =>
{
    var card = (await request.ReadFormAsync())["cardnumber"];
    return Results.Created($"{request.Scheme}://{request.Host}/alga/pay?cardnumber={Uri.EscapeDataString(card)}&sum=0.00", null);
});
app.MapGet("/alga/pay", () => Page("Оплата картой", "<p>Это страница-заглушка платёжного сервиса: оплата здесь не принимается.</p>"));
app.MapGet("/faq", () => Page("Вопросы и ответы",
    "<h2>Где взять логин и пароль?</h2><p>У классного руководителя: отдельно для учащегося и для родителя.</p>" +
    "<h2>Почему не видны оценки?</h2><p>Оценки появляются после того, как учитель внесёт их в журнал.</p>" +
    "<h2>Как пополнить счёт питания?</h2><p>Во вкладке «Питание» нажмите «Пополнить».</p>"));

static string Html(string text) => System.Net.WebUtility.HtmlEncode(text ?? "");

#endregion

#region The school's side: events the phone hears of at its next Push.Push.get

IResult Office(Func<object> act) { lock (school) return act() is { } row ? Results.Json(row, json) : Results.BadRequest(); }
app.MapGet("/office/pass", (int userId) => Office(() => school.Pupil(userId) == null ? null : school.Pass(userId)));
app.MapGet("/office/mark", (int userId, int value, int? disciplineId) => Office(() => school.Pupil(userId) == null ? null : school.Mark(userId, value, disciplineId)));
app.MapGet("/office/message", (int userId, string text) => Office(() => school.Write(userId, text)));

#endregion

app.Run();

/// <summary>The query of a call, with the login its token names.</summary>
sealed class Query
{
    readonly IQueryCollection query;
    readonly School school;

    public Query(HttpRequest request, School school, string tokenName = "token")
    {
        query = request.Query;
        this.school = school;
        Login = school.FindLogin(this[tokenName]);
    }

    public Logins Login { get; }
    public (int, string) Refused => (401, "Требуется повторная авторизация");
    public string this[string name] => query.TryGetValue(name, out var value) ? value.ToString() : null;
    public int Int(string name) => int.TryParse(this[name], out var value) ? value : 0;
    public int LastId => int.TryParse(this["lastId"], out var value) ? value : int.MinValue;

    /// <summary>The pupil named by the query, if the caller's login holds it.</summary>
    public (User, object) Pupil(string name = "userId") =>
        Login == null ? (null, Refused) : school.Pupil(Int(name)) is { } pupil && Login.Pupils.Contains(pupil.Id) ? (pupil, null) : (null, (403, "Нет доступа к данным учащегося"));

    /// <summary>The class named by the query, if one of the login's pupils is in it.</summary>
    public (int, object) Class() =>
        Login == null ? (0, Refused) : Login.Pupils.Any(p => school.Pupil(p).DepartmentId == Int("departmentId")) ? (Int("departmentId"), null) : (0, (403, "Нет доступа к данным класса"));
}

/// <summary>Dates as the diary API writes them: "dd.MM.yyyy H:mm:ss".</summary>
sealed class DiaryDate : JsonConverter<DateTime>
{
    public override DateTime Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options) =>
        DateTime.ParseExact(reader.GetString(), "dd.MM.yyyy H:mm:ss", CultureInfo.InvariantCulture);

    public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options) =>
        writer.WriteStringValue(value.ToString("dd.MM.yyyy H:mm:ss", CultureInfo.InvariantCulture));
}
