// Stands in for the water-utility app's back end: the /api/v1 REST API the app calls, its data in
// memory (Store.cs). Wire rules: Newtonsoft JSON with PascalCase names and enums as numbers; "Authorization: bearer
// <token>" from api/v1/Auth/Token, which takes a form text sent as JSON content; errors as ApiHttpError bodies
// ({"error", "error_description"} or {"Message", "MessageDetail"}); string answers as JSON string literals.
// Mails are printed ("[mail] …"). Also plain pages for what the app opens in a browser: the card payment page
// (POST /my-account/make-a-payment), /pay-now, /my-account/sign-out, My Account (/, where the password is changed),
// /privacy-cookie-policy, /terms-and-conditions, /report-a-leak and the web chat (/chat); and for the operator,
// POST /operator/outages?company=<Company> (a ServiceOutage) and DELETE /operator/outages to publish outages.
// Start: dotnet run --project stubs/CyvetoApiServer -- --urls http://127.0.0.1:5100
using System.ComponentModel.DataAnnotations;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using CYVETO.Api.PublicInterface.Models;
using CYVETO.Api.PublicInterface.Models.Enums;
using CyvetoApiServer;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json;

// Builds a minimal web app whose handlers all run under one lock on a single in-memory Store.
// Route reads the body, looks up the bearer grant, applies the who rule and turns JSON parse
// failures into 400 errors. Get and Post wrap Route, and Post also deserializes and validates the
// request first. Handlers that need a contract go through Contract, which brings the schedule's
// figures up to date before use. Tokens, reset codes, e-mail updates and outages last only as long
// as the process.
var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5100");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
var store = new Store();
app.Lifetime.ApplicationStarted.Register(() =>
    Console.WriteLine($"CyvetoApiServer listening on {string.Join(", ", app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses)}"));

#region Wire protocol

static IResult Json(object value, int status = 200) => Results.Text(JsonConvert.SerializeObject(value), "application/json", Encoding.UTF8, status);
static IResult Error(int status, string message, string code = null, string detail = null) => Json(code != null
    ? new Dictionary<string, string> { ["error"] = code, ["error_description"] = message }
    : new Dictionary<string, string> { ["Message"] = message, ["MessageDetail"] = detail }, status);
static IResult Page(string title, string body) => Results.Content(
    $"<!DOCTYPE html><html><head><title>{WebUtility.HtmlEncode(title)}</title></head><body><h1>{WebUtility.HtmlEncode(title)}</h1>{body}</body></html>", "text/html");
static string Invalid(object request)
{
    var errors = new List<ValidationResult>();
    return request == null ? "A request body is required"
        : Validator.TryValidateObject(request, new ValidationContext(request), errors, true) ? null : errors[0].ErrorMessage;
}

// A grant of the bearer token that is still valid, else null.
Grant Bearer(HttpContext http)
{
    var header = http.Request.Headers.Authorization.ToString();
    if (!header.StartsWith("bearer ", StringComparison.OrdinalIgnoreCase)) return null;
    return store.Tokens.TryGetValue(header[7..].Trim(), out var grant) && grant.Expires > DateTime.UtcNow ? grant : null;
}

// who: null = anyone; "client" = any signed-in client; "customer" = a signed-in customer.
void Route(string method, string route, Func<Call, IResult> handle, string who = null) =>
    app.MapMethods(route, new[] { method }, async (HttpContext http) =>
    {
        var body = await new StreamReader(http.Request.Body).ReadToEndAsync();
        lock (store)
        {
            var grant = Bearer(http);
            if (who != null && (grant == null || who == "customer" && grant.Customer == null))
                return Error(401, "Authorization has been denied for this request.", detail: "Token is invalid or has expired");
            try
            {
                return handle(new Call(http, grant?.Customer, body, $"{http.Request.Scheme}://{http.Request.Host}"));
            }
            catch (JsonException e)
            {
                return Error(400, "The request is invalid: " + e.Message);
            }
        }
    });

void Get(string route, Func<Call, IResult> handle, string who = null) => Route("GET", route, handle, who);
void Post<T>(string route, Func<Call, T, IResult> handle, string who = null) => Route("POST", route, c =>
{
    var request = JsonConvert.DeserializeObject<T>(c.Body);
    return Invalid(request) is string error ? Error(400, error) : handle(c, request);
}, who);

// The signed-in customer's schedule of a contract (or of a schedule id), up to date; null when it is not theirs.
Schedule Contract(Call c, string contractId = null, long? scheduleId = null)
{
    var schedule = c.Me.Details.Schedules.Find(s => s.ContractId == (contractId ?? c.Q("contractId")) || s.Id == scheduleId);
    if (schedule != null) Store.Refresh(c.Me, schedule);
    return schedule;
}
IResult NoContract() => Error(404, "There is no such contract on your account.");
static Company CompanyOf(Call c) => Enum.TryParse<Company>(c.Q("company") ?? c.Q("companyFilter"), true, out var company) ? company : Company.Unknown;
void Mail(string to, string text) => Console.WriteLine($"[mail] To {to}: {text}");

#endregion

#region Auth and audit

Route("POST", "/api/v1/Auth/Token", c =>
{
    var form = QueryHelpers.ParseQuery(c.Body);
    string F(string key) => form.TryGetValue(key, out var v) ? v.ToString() : null;
    if (!store.Clients.TryGetValue(F("client_id") ?? "", out var secret) || secret != F("client_secret"))
        return Error(400, "The client is unknown or its secret is wrong.", "invalid_client");
    Customer customer = null;
    if (F("grant_type") == "password")
    {
        customer = store.FindByReference(Regex.Match(F("username") ?? "", @"\d{8}").Value);
        if (customer?.Password == null || customer.Password != F("password"))
            return Error(400, "The user name or password is incorrect.", "invalid_grant");
    }
    else if (F("grant_type") != "client_credentials")
        return Error(400, "The grant type is not supported.", "unsupported_grant_type");
    var token = store.IssueToken(customer);
    var grant = store.Tokens[token];
    return Json(new Dictionary<string, object>
    {
        ["access_token"] = token, ["token_type"] = "bearer", ["expires_in"] = Store.TokenMinutes * 60,
        [".issued"] = DateTime.UtcNow.ToString("R"), [".expires"] = grant.Expires.ToString("R")
    });
});

Route("POST", "/api/v1/Auth/RevokeToken", c => store.Tokens.Remove(c.Q("accessToken") ?? "") ? Results.Ok() : Error(404, "No such token."));

Post<RegisterAccountRequest>("/api/v1/Auth/Register", (c, r) =>
{
    var customer = store.FindByReference(r.Username);
    if (customer != null && customer.Password != null)
        return Error(400, "You have already registered for an online account, please log in.", ApiHttpErrorCodes.RegisterAlreadyComplete.ToString());
    if (customer == null || !string.Equals(customer.Details.Surname, r.Surname?.Trim(), StringComparison.OrdinalIgnoreCase) || !SamePostcode(customer.Postcode, r.Postcode))
        return Error(400, "The details you entered don't match our records.", ApiHttpErrorCodes.RegisterDetailsNotMatch.ToString());
    customer.Password = r.Password;
    customer.Details.EmailAddress = r.Email.Trim();
    customer.Details.EmailValid = true;
    customer.Details.PhoneContacts = new List<PhoneContact> { PhoneContact.Parse(r.PhoneNumber.Trim()) };
    if (!r.ClientWillHandlePaperlessBilling) customer.Details.EBilling = r.PaperlessBilling;
    Mail(r.Email, $"welcome to your online account, customer {customer.Reference}");
    return Results.Ok();
});

Post<ClientInstallationRequest>("/api/v1/Audit/RecordClientInstall", (c, r) =>
{
    store.Installations[r.InstallationId] = r;
    Console.WriteLine($"[audit] installation {r.InstallationId}: {r.ClientIdentifier} {r.ClientVersion} on {r.DeviceDescription}");
    return Results.Ok();
});

static bool SamePostcode(string a, string b) => string.Equals(a?.Replace(" ", ""), b?.Replace(" ", ""), StringComparison.OrdinalIgnoreCase);

#endregion

#region Core and information

Get("/api/v1/Core/ServiceAvailability", c => Json(store.Outages.Where(o => o.Company == CompanyOf(c) && (o.Outage.EffectiveTo >= DateTime.Now || o.Outage.RepeatDaily))
    .Select(o => o.Outage)));
Get("/api/v1/Core/Ping", c => Json("Pong"));

Get("/api/v1/Info/Incidents", c => Json(store.Incidents.Where(i => i.Company == CompanyOf(c)).Select(i => i.Incident).OrderBy(i => i.SortOrder)));
Get("/api/v1/Info/Metadata", c => Json(new Metadata { ContactUsReasons = store.ContactUsReasons, NoActionPeriods = new List<NoActionPeriodItem>() }));
Get("/api/v1/Info/ContactInformation", c => Json(store.Contacts.Where(x => x.Company == CompanyOf(c))));
Get("/api/v1/Advice/ContactInformation", c => Json(store.Contacts.Where(x => x.Company == CompanyOf(c))));
Get("/api/v1/Info/ChatEnabled", c => Json(new ChatResponse { Enabled = true, Endpoint = $"{c.BaseUrl}/chat?entryPointId={(int)CompanyOf(c)}" }));
// Advisers chat on weekdays from 8am to 8pm and on Saturdays from 9am to 1pm.
Get("/api/v1/Info/ChatAgentAvailable", c =>
{
    var now = DateTime.Now;
    var open = now.DayOfWeek == DayOfWeek.Saturday ? now.Hour >= 9 && now.Hour < 13 : now.DayOfWeek != DayOfWeek.Sunday && now.Hour >= 8 && now.Hour < 20;
    return Json(open.ToString());
});
Post<ContactUsRequest>("/api/v1/Info/ContactUs", (c, r) =>
{
    store.Enquiries.Add(r);
    Console.WriteLine($"[enquiry] {r.Company} from {r.FirstName} {r.LastName} <{r.EmailAddress}>, customer {r.CustomerReferenceNumber}, about {r.TellUsAbout}: {r.Enquiry}");
    return Results.Ok();
});
Post<MeterApplicationRequest>("/api/v1/Info/MeterApplication", (c, r) =>
{
    if (r.PropertyAddress == null || string.IsNullOrWhiteSpace(r.CustomerReference) || string.IsNullOrWhiteSpace(r.PropertyType))
        return Error(400, "The property, its type and the customer reference are required.");
    store.MeterApplications.Add(r);
    Console.WriteLine($"[meter application] {r.Company} customer {r.CustomerReference}: {r.PropertyType} at {r.PropertyAddress?.Line1}, {r.PropertyAddress?.Postcode}, {r.Occupants} occupants, contact {r.ContactInfo}");
    return Results.Ok();
});
Get("/api/v1/Info/customerReferenceFromEmail", c => Json(store.Customers
    .Where(x => string.Equals(x.Details.EmailAddress, c.Q("email")?.Trim(), StringComparison.OrdinalIgnoreCase))
    .Select(x => new CRNLists { custRef = x.Reference })), "client");

Get("/api/v1/Advice/HelpAndAdvice", c => Json(store.Help.Where(h => h.Company == CompanyOf(c)).Select(h => h.Category)));
Get("/api/v1/Advice/Article/{id}", c =>
{
    var article = store.Articles.FirstOrDefault(a => a.Company == CompanyOf(c) && a.Article.ArticleId.ToString() == c.Http.GetRouteValue("id")?.ToString()).Article;
    return article == null ? Error(404, "There is no such article.") : Json(article);
});

#endregion

#region My account

Get("/api/v1/MyAccount/CustomerDetails", c =>
{
    c.Me.Details.Schedules.ForEach(s => Store.Refresh(c.Me, s));
    return Json(c.Me.Details);
}, "customer");
Get("/api/v1/MyAccount/ContactDetails", c => Json(c.Me.Details.PhoneContacts), "customer");
Get("/api/v1/MyAccount/CustomerEmail", c => Json(c.Me.Details.EmailAddress), "customer");
Get("/api/v1/MyAccount/PaymentHistory", c => Contract(c) is { } s ? Json(s.Payments.OrderByDescending(p => p.Date)) : NoContract(), "customer");
Get("/api/v1/MyAccount/GetInstallment", c => Contract(c) is { } s ? Json(s.Instalments) : NoContract(), "customer");
Get("/api/v1/MyAccount/CurrentBalance", c => Contract(c) is { } s ? Json(s.TotalAmountDue.ToString(System.Globalization.CultureInfo.InvariantCulture)) : NoContract(), "customer");
Get("/api/v1/MyAccount/GetAddressDetails", c => Contract(c) is { } s ? Json(s.BillingAddress) : NoContract(), "customer");
Get("/api/v1/MyAccount/GetProperty", c => Contract(c) is { } s ? Json(s.Properties) : NoContract(), "customer");
Get("/api/v1/MyAccount/GetMeterList", c => Contract(c) is { } s ? Json(Store.MetersOf(s)) : NoContract(), "customer");
Get("/api/v1/MyAccount/GetMeterReadings", c => Contract(c) is { } s ? Json(Store.MetersOf(s).SelectMany(m => m.Readings).OrderBy(r => r.Date)) : NoContract(), "customer");
Get("/api/v1/MyAccount/BillHistory", c => Contract(c) is { } s
    ? Json(c.Me.Bills.Where(b => b.ContractId == s.ContractId).Select(b => b.Bill).OrderByDescending(b => b.BillDate)) : NoContract(), "customer");
Get("/api/v1/MyAccount/Bill", c => Contract(c) is { } s && c.Me.Bills.Any(b => b.ContractId == s.ContractId && b.Bill.DocumentReference == c.Q("documentReference"))
    ? Json($"{c.BaseUrl}/api/v1/MyAccount/BillDocument/{c.Q("documentReference")}") : Error(404, "There is no such bill on your account."), "customer");
Get("/api/v1/MyAccount/BillDocument/{reference}", c =>
{
    var (contract, bill) = c.Me.Bills.FirstOrDefault(b => b.Bill.DocumentReference == c.Http.GetRouteValue("reference")?.ToString());
    if (bill == null) return Error(404, "There is no such bill on your account.");
    var schedule = Store.ScheduleOf(c.Me, contract);
    return Results.File(Pdf.Bill(c.Me.Details, schedule, bill), "application/pdf", bill.BillReference + ".pdf");
}, "customer");

Post<MeterReadRequest>("/api/v1/MyAccount/MeterRead", (c, r) =>
{
    var schedule = Contract(c, "", r.ScheduleId);
    var meter = schedule == null ? null : Store.MetersOf(schedule).FirstOrDefault(m => m.SerialNumber == r.SerialNumber);
    if (meter == null) return Error(404, "There is no such meter on your account.");
    var response = Store.Read(schedule, meter, r);
    Console.WriteLine($"[meter read] {c.Me.Reference} meter {meter.SerialNumber}: {r.MeterRead} {(response.IsSuccess ? "accepted" : "refused: " + response.Code)}");
    return Json(response);
}, "customer");

Post<CustomerEmailUpdateRequest>("/api/v1/MyAccount/BeginEmailUpdate", (c, r) =>
{
    if (r.AccountId != c.Me.Details.AccountId || !r.NewEmail.Contains('@')) return Json(false);
    store.EmailUpdates.RemoveAll(u => u.AccountId == r.AccountId && u.Pending == true);
    var update = new CustomerEmailUpdate { Id = Guid.NewGuid(), AccountId = r.AccountId, OldEmail = c.Me.Details.EmailAddress, NewEmail = r.NewEmail.Trim(), Pending = true };
    store.EmailUpdates.Add(update);
    Mail(update.NewEmail, $"confirm your new e-mail address for {r.CompanyName}: GET {c.BaseUrl}/verify-email?id={update.Id}");
    return Json(true);
}, "customer");
Get("/api/v1/MyAccount/RetrievePendingEmail", c => Json(store.EmailUpdates.LastOrDefault(u => u.AccountId == c.Me.Details.AccountId && u.Pending == true)), "customer");
Get("/api/v1/MyAccount/CancelEmailUpdate", c =>
    Json((store.EmailUpdates.RemoveAll(u => u.AccountId == c.Me.Details.AccountId && u.Pending == true && SameText(u.OldEmail, c.Q("email"))) > 0).ToString()), "customer");
Post<UpdateEmailAddressRequest>("/api/v1/MyAccount/EmailAddress", (c, r) =>
{
    c.Me.Details.EmailAddress = r.EmailAddress.Trim();
    return Json(true);
}, "customer");
Post<UpdatePhoneNumbersRequest>("/api/v1/MyAccount/TelephoneNumber", (c, r) =>
{
    c.Me.Details.PhoneContacts = r.TelephoneNumbers.Select(t => new PhoneContact { Code = t.Code, Number = t.Number, IsPreferred = t.IsPrimary, IsSMS = t.IsSms, Type = t.Type }).ToList();
    return Json(true);
}, "customer");
Post<UpdateBillingPreferenceRequest>("/api/v1/MyAccount/BillingPreference", (c, r) =>
{
    c.Me.Details.EBilling = r.Paperless;
    return Json(true);
}, "customer");

Get("/api/v1/MyAccount/AllBankDetails", c => Json(c.Me.BankAccounts.Select(a => a.Masked())), "customer");
Get("/api/v1/MyAccount/AvailablePaymentPlans", c => Json(Store.Plans(bool.TryParse(c.Q("measured"), out var measured) && measured)), "customer");
Get("/api/v1/MyAccount/PaymentPlanQuote", c =>
{
    var schedule = Contract(c);
    if (schedule == null || c.Q("accountId") != c.Me.Details.AccountId) return NoContract();
    var plans = Store.Plans(schedule.IsMeasured).Where(p => (c.Q("codes") ?? "").Split(',').Contains(p.Code)).ToList();
    return plans.Count == 0 ? Error(400, "The plan is not available for this account.")
        : Json(plans.Select(p => Store.Quote(schedule.TotalAmountDue, p, int.TryParse(c.Q("day"), out var day) ? day : 1)));
}, "customer");
Post<UpdateBankDetailsRequest>("/api/v1/MyAccount/BankDetails", (c, r) =>
{
    if (r.AccountId != c.Me.Details.AccountId || Contract(c, r.ContractId) == null) return NoContract();
    var sortCode = r.SortCode.Replace("-", "").Replace(" ", "");
    var account = c.Me.BankAccounts.Find(a => a.SortCode == sortCode && a.AccountNumber == r.AccountNumber);
    if (account == null)
        c.Me.BankAccounts.Add(account = new BankAccount { Id = "BK" + Store.NewCode(4), HolderName = r.AccountHolderName.Trim(), SortCode = sortCode, AccountNumber = r.AccountNumber });
    Console.WriteLine($"[bank] {c.Me.Reference}: account ending {r.AccountNumber[^4..]} for contract {r.ContractId}");
    return Results.Ok();
}, "customer");
Post<UpdatePaymentScheduleRequest>("/api/v1/MyAccount/PaymentSchedule", (c, r) =>
{
    var schedule = Contract(c, r.ContractId);
    var account = c.Me.BankAccounts.Find(a => a.Id == r.BankId);
    var plan = schedule == null ? null : Store.Plans(schedule.IsMeasured).FirstOrDefault(p => p.Code == r.PlanCode && p.Payment == AvailablePlanPaymentType.DirectDebit);
    if (schedule == null || schedule.Id.ToString() != r.ScheduleId) return NoContract();
    if (account == null) return Error(400, "The bank account is not on your account.");
    if (plan == null) return Error(400, "The plan is not available for this account.");
    var quote = Store.Quote(schedule.TotalAmountDue, plan, r.Day);
    var dates = Store.Collections(plan.Frequency, r.Day);
    c.Me.BankAccounts.ForEach(a => a.Contracts.Remove(schedule.ContractId));
    account.Contracts.Add(schedule.ContractId);
    schedule.IsDirectDebit = true;
    schedule.PaymentPlan = new PaymentPlan { Name = plan.Code, Description = plan.Description, Frequency = plan.Frequency, Type = plan.Type, DayOfMonth = (byte)r.Day, MaxInstalments = (byte)dates.Count, PaymentMethod = "Direct Debit" };
    schedule.Instalments = dates.Select((d, i) => new Instalment { Number = i + 1, Due = d, Amount = i == 0 ? quote.FirstAmount : quote.NextAmount, DueAmount = i == 0 ? quote.FirstAmount : quote.NextAmount }).ToList();
    Store.Refresh(c.Me, schedule);
    Console.WriteLine($"[direct debit] {c.Me.Reference} contract {schedule.ContractId}: {plan.Description}, {dates.Count} collections from {dates[0]:yyyy-MM-dd}");
    return Results.Ok();
}, "customer");

// The reset code is mailed to the customer's address; it is good for one reset.
Post<ResetPasswordLinkRequest>("/api/v1/MyAccount/ResetPasswordLink", (c, r) =>
{
    var customer = store.FindByReference(r.CustomerReference) ?? store.Customers.Find(x => SameText(x.Details.EmailAddress, r.EmailAddress));
    if (customer?.Password == null || customer.Details.EmailAddress == null) return Error(404, "There is no online account with these details.");
    var code = Random.Shared.Next(100000, 1000000).ToString();
    store.ResetCodes[customer.Reference] = code;
    Mail(customer.Details.EmailAddress, $"your password reset code is {code}");
    return Results.Ok();
}, "client");
Post<ResetPasswordValidateTokenRequest>("/api/v1/MyAccount/ResetPasswordValidateToken", (c, r) =>
    store.ResetCodes.TryGetValue(r.CustomerReference ?? "", out var code) && code == r.Token?.Trim() ? Results.Ok() : Error(400, "The reset code is not valid."), "client");
Post<ResetPasswordRequest>("/api/v1/MyAccount/ResetPassword", (c, r) =>
{
    var customer = store.FindByReference(r.CustomerReference);
    if (customer == null || !store.ResetCodes.TryGetValue(customer.Reference, out var code) || code != r.Token.Trim())
        return Error(400, "The reset code is not valid.");
    if (!string.Equals(customer.Details.Surname, r.Name.Trim(), StringComparison.OrdinalIgnoreCase) || !SamePostcode(customer.Postcode, r.Postcode))
        return Error(400, "The details you entered don't match our records.", ApiHttpErrorCodes.RegisterDetailsNotMatch.ToString());
    if (!new CYVETO.Api.PublicInterface.CustomDataAnnotations.PasswordAttribute().IsValid(r.Password))
        return Error(400, "The password does not meet the rules.");
    if (r.Password == customer.Password || customer.PreviousPasswords.TakeLast(2).Contains(r.Password))
        return Error(400, "The password must differ from your last 3 passwords.", ApiHttpErrorCodes.PasswordMustBeDifferentFromPrevious.ToString());
    customer.PreviousPasswords.Add(customer.Password);
    customer.Password = r.Password;
    store.ResetCodes.Remove(customer.Reference);
    return Results.Ok();
}, "client");

static bool SameText(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

#endregion

#region Web pages and operator

Get("/verify-email", c =>
{
    var update = store.EmailUpdates.Find(u => u.Id.ToString() == c.Q("id") && u.Pending == true);
    var customer = store.Customers.Find(x => x.Details.AccountId == update?.AccountId);
    if (customer == null) return Page("E-mail address", "<p>This link is no longer valid.</p>");
    (customer.Details.EmailAddress, customer.Details.EmailValid, update.Pending) = (update.NewEmail, true, false);
    Console.WriteLine($"[mail] {update.NewEmail} confirmed for {customer.Reference}");
    return Page("E-mail address", $"<p>Your e-mail address is now {WebUtility.HtmlEncode(update.NewEmail)}.</p>");
});
Route("POST", "/my-account/make-a-payment", c =>
{
    var form = QueryHelpers.ParseQuery(c.Body);
    var grant = store.Tokens.GetValueOrDefault(form.TryGetValue("accessToken", out var t) ? t.ToString() : "");
    var schedule = grant?.Customer?.Details.Schedules.Find(s => s.Id.ToString() == form["scheduleId"].ToString());
    if (schedule == null) return Page("Make a payment", "<p>Please sign in to make a payment.</p>");
    Store.Refresh(grant.Customer, schedule);
    return Page("Make a payment", $"<p>Account {grant.Customer.Reference}, {WebUtility.HtmlEncode(schedule.BillingAddress?.Line1)}: balance £{schedule.TotalAmountDue:0.00}.</p>" +
        "<p>Card payments are not taken by this stand-in.</p>");
});
Get("/pay-now", c => Page("Pay now", "<p>Enter your customer reference and card details to pay your bill. Card payments are not taken by this stand-in.</p>"));
Get("/my-account/sign-out", c => Page("Signed out", "<p>You have signed out of My Account.</p>"));
Get("/", c => Page("My Account", "<p>Sign in to My Account to change your password and manage your account online.</p>"));
Get("/privacy-cookie-policy", c => Page("Privacy and cookie policy", "<p>How we use the personal details we hold about you, and the cookies this site sets.</p>"));
Get("/terms-and-conditions", c => Page("Terms and conditions", "<p>The terms of our water and sewerage services and of the use of this site.</p>"));
Get("/report-a-leak", c => Page("Report a leak", "<p>Tell us where you have seen water leaking; no report is taken by this stand-in.</p>"));
Get("/chat", c => Page("Web chat", $"<p>Chat entry point {WebUtility.HtmlEncode(c.Q("entryPointId"))}: an adviser would answer here. No chat is held by this stand-in.</p>"));

Route("POST", "/operator/outages", c =>
{
    var outage = JsonConvert.DeserializeObject<ServiceOutage>(c.Body);
    store.Outages.Add((CompanyOf(c), outage));
    Console.WriteLine($"[outage] {CompanyOf(c)} {outage.OutageType}: {outage.Headline}");
    return Results.Ok();
});
Route("DELETE", "/operator/outages", c =>
{
    store.Outages.Clear();
    return Results.Ok();
});

#endregion

app.Run();

public record Call(HttpContext Http, Customer Me, string Body, string BaseUrl)
{
    public string Q(string name) => Http.Request.Query.TryGetValue(name, out var value) ? value.ToString() : null;
}
