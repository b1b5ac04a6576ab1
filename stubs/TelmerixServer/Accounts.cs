// Accounts of the customer's own API (/{lang}/api/v1/account/…, mail/…): e-mail and password (salted PBKDF2),
// profile, preferences and roles, sessions by token; the push registrations of devices and what is sent to them.
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using WelvaVan.DataObjects;
using WelvaVan.DataObjects.Account;
using WelvaVan.DataObjects.Mail;

namespace TelmerixServer;

public class Account
{
    public int Id { get; set; }
    public string Email { get; set; }
    /// <summary>Kept only for the seeded accounts, whose passwords are printed at start.</summary>
    public string Password { get; set; }
    public byte[] Salt { get; set; }
    public byte[] Hash { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Phone { get; set; }
    public string Address { get; set; }
    public string StreetNumber { get; set; }
    public string AddressInformation { get; set; }
    public string PostalCode { get; set; }
    public string City { get; set; }
    public DateTime? Birthdate { get; set; }
    public short Gender { get; set; }
    public string Preferences { get; set; }
    public List<string> Roles { get; set; } = new();
    public string Name => $"{FirstName} {LastName}".Trim();
}

public record PushRegistration(string DeviceId, int AppId, string UserId, string DeviceToken, string Language, string PushOptions, string EmailOptions, string SmsOptions, string Phone);

public class Accounts
{
    /// <summary>The key the push service checks a sender's content with (TELMERIX_PUSH_SECRET, else the engine's placeholder).</summary>
    public static string PushSecret => Environment.GetEnvironmentVariable("TELMERIX_PUSH_SECRET") ?? "YOUR_SECRET_KEY";

    readonly List<Account> accounts = new();
    readonly Dictionary<string, Account> sessions = new();
    readonly Dictionary<string, PushRegistration> registrations = new();
    readonly CustomerApps apps;

    public Accounts(CustomerApps apps)
    {
        this.apps = apps;
        Seed("admin@sion.example", "Admin#2024", "Alice", "Admin", CustomerApps.AdminRole, CustomerApps.EmployeeRole, CustomerApps.SupervisorRole, CustomerApps.ProjectManagerRole);
        Seed("ana.muller@sion.example", "Secret#2024", "Ana", "Muller", CustomerApps.EmployeeRole, CustomerApps.SupervisorRole, CustomerApps.ProjectManagerRole);
        Seed("marc.rey@sion.example", "Secret#2024", "Marc", "Rey", CustomerApps.EmployeeRole);
        Seed("clock@sion.example", "Clock#2024", "Time", "Clock", CustomerApps.TimeClockRole);
    }

    public IEnumerable<Account> All => accounts.Where(a => a.Password != null);

    public IEnumerable<Account> Employees => accounts.Where(a => a.Roles.Contains(CustomerApps.EmployeeRole));

    void Seed(string email, string password, string first, string last, params string[] roles)
    {
        var account = Create(email, password);
        account.Password = password;
        account.FirstName = first;
        account.LastName = last;
        account.Roles.AddRange(roles);
    }

    Account Create(string email, string password)
    {
        var account = new Account { Id = accounts.Count + 1, Email = email, Salt = RandomNumberGenerator.GetBytes(16) };
        account.Hash = Rfc2898DeriveBytes.Pbkdf2(password, account.Salt, 10000, HashAlgorithmName.SHA256, 32);
        accounts.Add(account);
        return account;
    }

    public Account Find(string email) => accounts.FirstOrDefault(a => string.Equals(a.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));

    public Account BySession(string token) => token != null && sessions.TryGetValue(token, out var account) ? account : null;

    public ICollection<string> RolesOf(string token) => BySession(token)?.Roles ?? new List<string>();

    bool Check(Account account, string password) => account != null && password != null
        && CryptographicOperations.FixedTimeEquals(account.Hash, Rfc2898DeriveBytes.Pbkdf2(password, account.Salt, 10000, HashAlgorithmName.SHA256, 32));

    string Open(Account account)
    {
        string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
        sessions[token] = account;
        return token;
    }

    public static string Md5(string text) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();

    static T Fail<T>(T response, string message) where T : ResponseBase
    {
        response.Errors.Add(new ResponseStatusItem { Code = 1, Message = message });
        return response;
    }

    #region Account calls

    public RegisterResponse Register(RegisterRequest request)
    {
        var response = new RegisterResponse();
        Account account;
        if (request.IsNewUser)
        {
            if (!System.Net.Mail.MailAddress.TryCreate(request.Email, out _))
                return Fail(response, "The e-mail address is not valid");
            if (Find(request.Email) != null)
                return Fail(response, "An account with this e-mail address exists already");
            if (string.IsNullOrEmpty(request.Password) || request.Password.Length < 6)
                return Fail(response, "The password needs at least 6 characters");
            account = Create(request.Email.Trim(), request.Password);
        }
        else
        {
            account = BySession(request.Token);
            if (account == null)
                return Fail(response, "Your session has ended, please log in again");
            if (!string.IsNullOrEmpty(request.NewPassword))
            {
                if (!Check(account, request.Password))
                    return Fail(response, "The current password is wrong");
                account.Hash = Rfc2898DeriveBytes.Pbkdf2(request.NewPassword, account.Salt, 10000, HashAlgorithmName.SHA256, 32);
            }
        }

        account.Gender = (short)request.Gender;
        account.FirstName = request.FirstName ?? account.FirstName;
        account.LastName = request.LastName ?? account.LastName;
        account.Phone = request.Phone ?? account.Phone;
        account.Address = request.Address ?? account.Address;
        account.StreetNumber = request.StreetNumber ?? account.StreetNumber;
        account.AddressInformation = request.AddressInformation ?? account.AddressInformation;
        account.PostalCode = request.PostalCode ?? account.PostalCode;
        account.City = request.City ?? account.City;
        account.Preferences = request.Preferences ?? account.Preferences;
        if (DateTime.TryParse(request.Birthdate, out var birthdate))
            account.Birthdate = birthdate;
        response.Token = request.IsNewUser ? Open(account) : request.Token;
        response.Roles = account.Roles.ToArray();
        if (request.IsNewUser)
            Console.WriteLine($"[mail] To {account.Email}: welcome, your account is ready");
        return response;
    }

    public LoginResponse Login(LoginRequest request)
    {
        var account = Find(request.Email);
        if (!Check(account, request.Password))
            return Fail(new LoginResponse(), "Wrong e-mail address or password");
        return new LoginResponse { Token = Open(account), Roles = account.Roles.ToArray(), Phone = account.Phone, Preferences = account.Preferences };
    }

    public LogoutResponse Logout(LogoutRequest request)
    {
        foreach (var token in sessions.Where(s => string.Equals(s.Value.Email, request.Email, StringComparison.OrdinalIgnoreCase)).Select(s => s.Key).ToList())
            sessions.Remove(token);
        return new LogoutResponse();
    }

    public DeleteAccountResponse DeleteAccount(DeleteAccountRequest request)
    {
        var account = Find(request.Email);
        if (account == null)
            return Fail(new DeleteAccountResponse(), "Unknown account");
        if (account.Password != null)
            return Fail(new DeleteAccountResponse(), "This account is managed by the company and cannot be deleted");
        accounts.Remove(account);
        foreach (var token in sessions.Where(s => s.Value == account).Select(s => s.Key).ToList())
            sessions.Remove(token);
        Console.WriteLine($"[mail] To {account.Email}: your account was deleted");
        return new DeleteAccountResponse();
    }

    public GetProfileResponse Profile(GetProfileRequest request)
    {
        var account = BySession(request.Token);
        if (account == null)
            return Fail(new GetProfileResponse(), "Your session has ended, please log in again");
        return new GetProfileResponse
        {
            Email = account.Email, FirstName = account.FirstName, LastName = account.LastName, Phone = account.Phone, Gender = account.Gender,
            Address = account.Address, StreetNumber = account.StreetNumber, AddressInformation = account.AddressInformation, PostalCode = account.PostalCode,
            City = account.City, Birthdate = account.Birthdate, Preferences = account.Preferences, HasPassword = true,
            CanDelete = account.Password == null, DeleteConfirm = "Delete the account " + account.Email + "?"
        };
    }

    public ForgotPasswordResponse ForgotPassword(ForgotPasswordRequest request)
    {
        var account = Find(request.Email);
        if (account == null)
            return Fail(new ForgotPasswordResponse(), "No account with this e-mail address");
        string password = Convert.ToHexString(RandomNumberGenerator.GetBytes(4)).ToLowerInvariant();
        account.Hash = Rfc2898DeriveBytes.Pbkdf2(password, account.Salt, 10000, HashAlgorithmName.SHA256, 32);
        if (account.Password != null)
            account.Password = password;
        Console.WriteLine($"[mail] To {account.Email}: your new password is {password}");
        return new ForgotPasswordResponse();
    }

    public SocialNetworkLoginResponse SocialNetworkLogin(SocialNetworkLoginRequest request)
    {
        // The provider's token cannot be checked here (no Facebook or Google): an account is opened for its e-mail.
        if (string.IsNullOrEmpty(request.ExternalLoginToken) || !System.Net.Mail.MailAddress.TryCreate(request.Email, out _))
            return Fail(new SocialNetworkLoginResponse(), "The sign-in with " + request.ExternalLoginProvider + " failed");
        var account = Find(request.Email) ?? Create(request.Email, Convert.ToHexString(RandomNumberGenerator.GetBytes(16)));
        account.FirstName ??= request.FirstName;
        account.LastName ??= request.LastName;
        return new SocialNetworkLoginResponse { Token = Open(account), Roles = account.Roles.ToArray(), Phone = account.Phone };
    }

    public SavePreferencesResponse SavePreferences(SavePreferencesRequest request)
    {
        var account = BySession(request.Token);
        if (account == null)
            return Fail(new SavePreferencesResponse(), "Your session has ended, please log in again");
        account.Preferences = request.Preferences;
        return new SavePreferencesResponse();
    }

    #endregion

    #region Push

    public void Register(PushRegistration registration)
    {
        registrations[registration.DeviceId] = registration;
        Console.WriteLine($"[push] registered device {registration.DeviceId} of app {registration.AppId}" + (string.IsNullOrEmpty(registration.DeviceToken) ? "" : ", token " + registration.DeviceToken)
            + (string.IsNullOrEmpty(registration.UserId) ? "" : " for " + registration.UserId)
            + $", categories {registration.PushOptions ?? "all"}");
    }

    /// <summary>Whether a device of the app with these options takes a message of these categories: "all" (or none chosen) takes
    /// every category but the app's private ones, which reach only the devices that chose them.</summary>
    bool Accepts(int appId, string options, IEnumerable<int> categories) =>
        categories == null || !categories.Any()
        || (string.IsNullOrEmpty(options) || options == "all"
            ? categories.Any(c => apps.Apps.GetValueOrDefault(appId)?.Categories.Any(p => p.Id == c && p.IsPrivateCategory) != true)
            : options.Split(';', ',').Select(o => o.Trim()).Intersect(categories.Select(c => c.ToString())).Any());

    /// <summary>A notification of the content server to the devices of the app that take one of its categories.</summary>
    public int Notify(int appId, List<int> categories, Dictionary<string, string> message, Dictionary<string, string> body, bool sms, int? linkedPageId)
    {
        int sent = 0;
        foreach (var device in registrations.Values.Where(r => r.AppId == appId && Accepts(appId, r.PushOptions, categories)))
        {
            string text = message.TryGetValue(device.Language ?? "fr", out var inLanguage) && !string.IsNullOrEmpty(inLanguage) ? inLanguage : message.Values.First(v => !string.IsNullOrEmpty(v));
            Console.WriteLine($"[push] To {device.DeviceId}: {text}" + (linkedPageId > 0 ? $" (page {linkedPageId})" : ""));
            if (body != null && Accepts(appId, device.EmailOptions, categories) && !string.IsNullOrEmpty(device.UserId))
                Console.WriteLine($"[mail] To {device.UserId}: {body.Values.FirstOrDefault(v => !string.IsNullOrEmpty(v))}");
            if (sms && Accepts(appId, device.SmsOptions, categories) && !string.IsNullOrEmpty(device.Phone))
                Console.WriteLine($"[sms] To {device.Phone}: {text}");
            sent++;
        }
        return sent;
    }

    /// <summary>A message of the push service's API (push, mail or sms) to the registrations its filters keep.</summary>
    public int Send(string kind, int appId, string text, string language, string option, string deviceId, string userId)
    {
        var targets = registrations.Values.Where(r => r.AppId == appId
            && (string.IsNullOrEmpty(language) || r.Language == language)
            && (string.IsNullOrEmpty(deviceId) || r.DeviceId == deviceId)
            && (string.IsNullOrEmpty(userId) || string.Equals(r.UserId, userId, StringComparison.OrdinalIgnoreCase))
            && (string.IsNullOrEmpty(option) || Accepts(appId, kind == "mail" ? r.EmailOptions : kind == "sms" ? r.SmsOptions : r.PushOptions, option.Split(';', ',').Select(o => int.TryParse(o, out int c) ? c : -1))))
            .ToList();
        foreach (var target in targets)
            Console.WriteLine($"[{kind}] To {(kind == "mail" ? target.UserId : kind == "sms" ? target.Phone : target.DeviceId)}: {text}");
        return targets.Count;
    }

    #endregion

    public void Map(WebApplication app, Func<Func<IResult>, IResult> locked)
    {
        void Call<TRequest>(string path, Func<TRequest, object> handle) where TRequest : class =>
            app.MapPost("/{lang}/api/v1/" + path, async (HttpContext http) =>
            {
                var request = JsonConvert.DeserializeObject<TRequest>(await new StreamReader(http.Request.Body).ReadToEndAsync());
                return locked(() => request == null ? Results.BadRequest() : Results.Content(JsonConvert.SerializeObject(handle(request)), "application/json"));
            });

        Call<RegisterRequest>("account/register", Register);
        Call<LoginRequest>("account/login", Login);
        Call<LogoutRequest>("account/logout", Logout);
        Call<DeleteAccountRequest>("account/deleteaccount", DeleteAccount);
        Call<GetProfileRequest>("account/getprofile", Profile);
        Call<ForgotPasswordRequest>("account/forgotpassword", ForgotPassword);
        Call<SocialNetworkLoginRequest>("account/socialnetworklogin", SocialNetworkLogin);
        Call<SavePreferencesRequest>("account/savepreferences", SavePreferences);
        Call<CreateMobileAppEmailRequest>("mail/createmobileappemail", request =>
        {
            if (Find(request.Email) == null)
                return Fail(new CreateMobileAppEmailResponse(), "Unknown receiver");
            Console.WriteLine($"[mail] To {request.Email}: {request.Subject}: {request.Body}");
            return new CreateMobileAppEmailResponse();
        });
        Call<CreateMobileAppSmsRequest>("mail/createmobileappsms", request =>
        {
            var account = Find(request.Email);
            if (string.IsNullOrEmpty(account?.Phone))
                return Fail(new CreateMobileAppSmsResponse(), "The receiver has no phone number");
            Console.WriteLine($"[sms] To {account.Phone}: {request.Message}");
            return new CreateMobileAppSmsResponse();
        });
    }
}
