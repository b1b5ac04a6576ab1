// The operations of the stand-in gateway (see Program.cs), one case each, over the data of Store.cs. Authenticated
// operations answer IsAuthenticated = false for a token that is unknown, logged out or older than
// ENGAGE_TOKEN_MINUTES (60). One-time codes are texted by printing "[sms] To <mobile>: …", mails by "[mail] To …".
using System.Collections.ObjectModel;
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using ValtaTra.Engage.Models;
using ValtaTra.Engage.Models.Mobile;
using ValtaTra.Engage.Portable;
using Config = ValtaTra.Engage.Models.Mobile.ClientSpecificConfiguration;

namespace EngageGatewayServer
{
    public class Portal
    {
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        static readonly TimeSpan TokenLifetime = TimeSpan.FromMinutes(double.TryParse(Environment.GetEnvironmentVariable("ENGAGE_TOKEN_MINUTES"), out var minutes) ? minutes : 60);
        static readonly TimeSpan CodeLifetime = TimeSpan.FromMinutes(10);
        // The oldest app version the gateway serves (ENGAGE_MIN_APP_VERSION); older ones are told to update.
        static readonly Version MinAppVersion = Version.TryParse(Environment.GetEnvironmentVariable("ENGAGE_MIN_APP_VERSION"), out var version) ? version : new Version(1, 0);
        readonly byte[] signingKey = RandomNumberGenerator.GetBytes(32);
        readonly Store store;

        public Portal(Store store) => this.store = store;

        static readonly string[] Unauthenticated =
        {
            "GetUnauthenticatedConfiguration", "AuthenticateUser", "LogError", "SendPasswordReminder", "RegisterUser", "GetCustomerCompany",
            "GetCustOverDueQuickPay", "SendOtpQuickPay", "ValidateOTP", "UpdateWebOptStatus", "UpdateUserPasswordUnAuth", "GetRegistrationStatus", "GetPasswordResetUrl"
        };

        /// <summary>The answer to one call (null for the one-way LogError).</summary>
        public Message Call(string operation, Dictionary<string, string> p, string token, List<int> enums, string baseUrl)
        {
            lock (store)
            {
                if (Unauthenticated.Contains(operation))
                    return Unauth(operation, p, baseUrl);
                if (token == null || !store.Sessions.TryGetValue(token, out var session) || DateTime.UtcNow - session.Issued > TokenLifetime)
                    return new Message { IsAuthenticated = false };
                return new Message { IsAuthenticated = true, Payload = Auth(operation, p, session, token, enums, baseUrl) };
            }
        }

        Message Unauth(string operation, Dictionary<string, string> p, string baseUrl)
        {
            object payload;
            switch (operation)
            {
                case "LogError":
                    Console.WriteLine($"[log] {Get(p, "Module")} {Get(p, "PartyCode")}: {Get(p, "LogText")} ({Get(p, "LogDetails")})");
                    return null;
                case "GetUnauthenticatedConfiguration":
                    payload = new UnauthenticatedConfiguration { TermsUrl = baseUrl + "/terms", PrivacyUrl = baseUrl + "/terms" };
                    break;
                case "AuthenticateUser":
                    payload = Authenticate(p);
                    break;
                case "GetCustomerCompany":
                    {
                        // The customer number as typed (a trailing P or G is the category the app names).
                        var party = store.Find(Get(p, "PartyID"));
                        var lookup = new Lookup();
                        if (party != null)
                            lookup.lookupItemValues.Add(new LookupListItem { Code = party.Id.ToString(Invariant), Display = party.Company, Value = party.Code });
                        payload = lookup;
                        break;
                    }
                case "GetCustOverDueQuickPay":
                    {
                        var party = store.Find(Get(p, "param1"));
                        var lookup = new Lookup();
                        if (party != null && Get(p, "LookupCode") == "REG_STA")
                            lookup.lookupItemValues.Add(new LookupListItem { Code = party.Id.ToString(Invariant), Display = party.Registered ? "Y" : "N" });
                        else if (party != null && Get(p, "LookupCode") == "OVER_DUE")
                            lookup.lookupItemValues.Add(new LookupListItem { Code = party.Id.ToString(Invariant), Display = Store.Money(Math.Max(0, party.Balance)) });
                        payload = lookup;
                        break;
                    }
                case "SendOtpQuickPay":
                    {
                        var party = store.Find(Get(p, "PartyId"));
                        var mobile = Get(p, "MobileNo");
                        // A code goes only to the mobile the customer is known by, or to a new one while signing up.
                        if (party == null || string.IsNullOrEmpty(Get(p, "OTP")) || (party.Registered || party.Mobile != null) && party.MobileSTD + party.Mobile != mobile && !Get(p, "OTPRequestSource").EndsWith("SignUp", StringComparison.OrdinalIgnoreCase))
                        {
                            payload = Result("ERROR", "The mobile number is not the one of this customer.");
                            break;
                        }
                        store.Codes.Add(new Code { PartyId = party.Id, Mobile = mobile, Otp = Get(p, "OTP"), Sent = DateTime.UtcNow });
                        Console.WriteLine($"[sms] To {mobile}: your one-time code for {Get(p, "OTPRequestSource")} is {Get(p, "OTP")}");
                        payload = Result("SUCCESS", "The code was sent.");
                        break;
                    }
                case "ValidateOTP":
                    {
                        var code = FindCode(Get(p, "MobileNo"), Get(p, "OTP"), store.Find(Get(p, "PartyId"))?.Id);
                        if (code != null)
                            code.Validated = true;
                        payload = code != null ? Result("SUCCESS", "") : Result("ERROR", "The code is wrong or has expired.");
                        break;
                    }
                case "UpdateWebOptStatus":
                    {
                        // The validated code is used up: what follows (registration, password reset) may rest on it once.
                        var code = FindCode(Get(p, "MobileNo"), Get(p, "OTP"), null);
                        if (code?.Validated == true)
                            code.Used = true;
                        payload = code?.Used == true ? Result("SUCCESS", "") : Result("ERROR", "The code was not validated.");
                        break;
                    }
                case "RegisterUser":
                    {
                        var party = store.Find(Get(p, "AccountNumber"));
                        var verified = store.Codes.Any(c => party != null && c.PartyId == party.Id && c.Mobile == Get(p, "MobileNo") && c.Used && DateTime.UtcNow - c.Sent < CodeLifetime);
                        if (party == null || party.Registered || !verified)
                        {
                            payload = Result("ERROR", party?.Registered == true ? "This customer is already registered." : "The mobile number was not verified.");
                            break;
                        }
                        (party.MobileSTD, party.Mobile) = Parts(Get(p, "MobileNo"));
                        party.Email = string.IsNullOrEmpty(Get(p, "Email")) ? party.Email : Get(p, "Email");
                        payload = Result("SUCCESS", NewResetToken(party));
                        break;
                    }
                case "UpdateUserPasswordUnAuth":
                    {
                        var token = Get(p, "Token") ?? "";
                        if (!store.ResetTokens.TryGetValue(token, out var party))
                        {
                            payload = Result("ERROR", "The link has expired; ask for a new one.");
                            break;
                        }
                        if (!PasswordPolicy.Validate(Get(p, "NewPassword") ?? "", out var failed))
                        {
                            payload = Result("ERROR", "The password does not meet the policy: " + failed);
                            break;
                        }
                        store.ResetTokens.Remove(token);
                        Store.SetPassword(party, Get(p, "NewPassword"));
                        party.MustChangePassword = false;
                        payload = Result("SUCCESS", "The password was set.");
                        break;
                    }
                case "GetRegistrationStatus":
                    {
                        var party = store.Find(Get(p, "PartyId"));
                        payload = party == null ? Result("ERROR", "Unknown customer.") : new RegistrationStatus
                        {
                            ResultCode = "SUCCESS", SeqPartyId = party.Id, PartyCode = party.Code, CompanyCode = party.Company,
                            OssSignUpMobileNo = party.Registered ? party.MobileSTD + party.Mobile : null, EmailAddress = party.Registered ? party.Email : null, OssSignUpEmail = party.Email,
                            IsOssRegisterd = party.Registered ? "Y" : "N"
                        };
                        break;
                    }
                case "GetPasswordResetUrl":
                    {
                        // Given once the customer proved to hold the mobile: a code of theirs validated and used in the last minutes.
                        var party = store.Find(Get(p, "PartyId"));
                        var verified = party != null && store.Codes.Any(c => c.PartyId == party.Id && c.Used && DateTime.UtcNow - c.Sent < CodeLifetime);
                        payload = verified ? Result("SUCCESS", NewResetToken(party)) : Result("ERROR", "The customer was not verified.");
                        break;
                    }
                case "SendPasswordReminder":
                    {
                        var party = store.Find(Get(p, "OSSLogin"));
                        if (party?.Registered != true || string.IsNullOrEmpty(party.Email))
                        {
                            payload = Result("ERROR", "No registered customer with an e-mail address has this number.");
                            break;
                        }
                        Console.WriteLine($"[mail] To {party.Email}: reset your password with the code {NewResetToken(party)}");
                        payload = Result("SUCCESS", $"A reset link was sent to {Mask(party.Email)}.");
                        break;
                    }
                default:
                    throw new NotSupportedException(operation);
            }
            return new Message { Payload = payload };
        }

        object Auth(string operation, Dictionary<string, string> p, Session session, string token, List<int> enums, string baseUrl)
        {
            var party = session.Party;
            var account = party.Accounts[0];
            switch (operation)
            {
                case "LogoutDevice":
                    store.Sessions.Remove(token);
                    return Result("SUCCESS", "");
                case "CheckMobileAppVersion":
                    return Version.TryParse(Get(p, "AppVersion"), out var appVersion) && appVersion < MinAppVersion
                        ? Result("ERROR", $"This version of the app is no longer supported; please install version {MinAppVersion} or later.")
                        : Result("SUCCESS", "");
                case "GetAuthenticatedConfiguration":
                    return new AuthenticatedConfiguration
                    {
                        ContactUsDetails = Company(baseUrl), ServiceRequestTypes = Lookup(Constants("SERVREQ")), CurrencyFormat = "N2",
                        Payments = new Config.Payments { RENREBEX = new Config.RENREBEXPaymentsConfiguation { MobileHandlerUrl = baseUrl + "/pay" } },
                        Locale = new AuthenticatedConfiguration.LocaleConfiguration { Languages = Lookup(Constants("PREFLANG")), Country = "OM" }
                    };
                case "GetUserDetails":
                    return new User
                    {
                        ResultCode = "SUCCESS", UserName = party.Code, FirstName = party.FirstName, LastName = party.LastName, Email = party.Email, PartyId = party.Id,
                        PartyCode = party.Code, AccountName = party.Name, AccountNumber = account.No, isPassChange = party.MustChangePassword, CompanyCode = "RENREBEX_" + party.Company,
                        CurrencyCode = Store.Currency, LanguageCode = party.Language
                    };
                case "GetCustAccounts":
                    {
                        var accounts = new CustomerAccounts { ResultCode = "SUCCESS" };
                        accounts.AccountsList.AddRange(party.Accounts.Select(a => CustomerAccount(party, a)));
                        return accounts;
                    }
                case "GetCustDet":
                    return CustomerAccount(party, account);
                case "GetLookupDetails":
                    return Lookup(Constants(Get(p, "LookupCode")));
                case "UpdateCustomerDetails":
                    {
                        if (string.IsNullOrWhiteSpace(Get(p, "EmailAddr")) || !Get(p, "EmailAddr").Contains('@'))
                            return Result("ERROR", "An e-mail address is needed.");
                        party.Email = Get(p, "EmailAddr");
                        if (Get(p, "MobileNo") != null)
                            (party.MobileSTD, party.Mobile) = Parts(Get(p, "MobileNo"));
                        party.Language = Get(p, "PreferredLang") ?? party.Language;
                        (account.PhoneSTD, account.Phone) = Parts(Get(p, "PhoneNo"));
                        account.PostalAddress = Get(p, "PostalAddr");
                        account.Suburb = Get(p, "Suburb");
                        account.PostCode = Get(p, "PostCode");
                        account.State = Get(p, "State");
                        return Result("SUCCESS", "Your details were updated.");
                    }
                case "UpdateUserPassword":
                    {
                        // A forced change (AccessCode) needs no old password; any other does.
                        var forced = p.ContainsKey("AccessCode") && party.MustChangePassword;
                        if (!forced && !Store.CheckPassword(party, Get(p, "OldPassword")))
                            return Result("ERROR", "The current password is wrong.");
                        if (!PasswordPolicy.Validate(Get(p, "NewPassword") ?? "", out var failed))
                            return Result("ERROR", "The password does not meet the policy: " + failed);
                        Store.SetPassword(party, Get(p, "NewPassword"));
                        party.MustChangePassword = false;
                        return Result("SUCCESS", "Your password was changed.");
                    }
                case "PerformPINOperations":
                    return Pin(party, Get(p, "DeviceRef") ?? session.Device, Get(p, "Action"), Get(p, "CurrentPIN"), Get(p, "NewPIN"));
                case "SetupDeviceNotification":
                case "DeregisterDevice":
                    {
                        var device = Device(party, Get(p, "DeviceRef") ?? session.Device);
                        if (operation == "DeregisterDevice")
                            device.Active = Get(p, "Active") == "Y";
                        else
                            device.PushToken = Get(p, "DeviceToken");
                        Console.WriteLine($"[push] {party.Code} device {Get(p, "DeviceRef")}: {(operation == "DeregisterDevice" ? (device.Active ? "notifications on" : "notifications off") : Get(p, "Action") + " " + device.PushToken)}");
                        return Result("SUCCESS", "");
                    }
                case "GetCustFinanceDet":
                    {
                        var latest = LatestInvoice(party);
                        return new Invoice
                        {
                            ResultCode = "SUCCESS", Id = latest?.Id ?? 0, InvoiceNumber = latest?.Number, InvoiceDate = latest?.Date, InvoiceAmount = Store.Money(latest?.Amount ?? 0),
                            TotalBalance = Store.Money(party.Balance), CurrencyCode = Store.Currency, PartyCode = party.Code
                        };
                    }
                case "GetPaymentInfo":
                    {
                        var latest = LatestInvoice(party);
                        return new Invoice
                        {
                            ResultCode = "SUCCESS", Id = latest?.Id ?? 0, InvoiceNumber = latest?.Number, InvoiceDate = latest?.Date, InvoiceDueDate = latest?.Date.AddDays(21),
                            InvoiceAmount = Store.Money(latest?.Amount ?? 0), TotalBalance = Store.Money(party.Balance), CurrencyCode = Store.Currency,
                            OverdueAmount = Store.Money(Overdue(party)), MinPaymentAmount = 1, MaxPaymentAmount = Math.Max(1, party.Balance)
                        };
                    }
                case "GetCustInvoiceDB":
                    {
                        var invoice = party.Ledger.FirstOrDefault(e => e.Kind == "INVOICE" && e.Id.ToString(Invariant) == Get(p, "InvoiceID"));
                        if (invoice == null)
                            return new Invoice { ResultCode = "ERROR", ResultMessage = "Invoice not found." };
                        var pdf = Pdf($"Invoice {invoice.Number}", $"Customer {party.Code} {party.Name}", $"Account {party.Accounts.First(a => a.Id == invoice.AccountId).No}",
                            $"Date {invoice.Date:dd-MMM-yyyy}", invoice.Description, $"Amount due {Store.Money(invoice.Amount)} {Store.Currency}");
                        return new Invoice
                        {
                            ResultCode = "SUCCESS", Id = invoice.Id, InvoiceNumber = invoice.Number, InvoiceDate = invoice.Date, InvoiceAmount = Store.Money(invoice.Amount),
                            DocData = pdf, DocSize = pdf.Length, DocType = "application/pdf"
                        };
                    }
                case "GetCustTrans":
                    return Statements(party);
                case "HashRequest":
                    {
                        if (!decimal.TryParse(Get(p, "PaymentAmount"), NumberStyles.Number, CultureInfo.GetCultureInfo(Get(p, "EntryCulture") ?? "en"), out var amount) || amount <= 0)
                            return new HashResult { ResultCode = "ERROR", ResultMessage = "The amount is not valid." };
                        var input = $"PartyId={party.Id}&Amount={Store.Money(amount)}&Currency={Store.Currency}&Gateway={Get(p, "Gateway")}&Platform={Get(p, "PaymentPlatform")}&Ref={store.NextId()}";
                        return new HashResult { ResultCode = "SUCCESS", Input = input, Hash = Sign(input) };
                    }
                case "ProcessPayment":
                    return Recurring(party, Get(p, "Action"), enums);
                case "GetCustSiteList":
                    {
                        var sites = new Sites { ResultCode = "SUCCESS" };
                        sites.SitesList.AddRange(party.Sites.Select(Site));
                        return sites;
                    }
                case "GetInvoiceUsageData":
                    return Usage(party.Sites.FirstOrDefault(s => s.Id.ToString(Invariant) == Get(p, "SiteID")), Get(p, "SelectedDate"));
                case "ValidateInstantInvoiceMeterRead":
                    return MeterRead(party, Get(p, "MeterReadAmount"), Get(p, "ImageFile"), Get(p, "ImageFileName"));
                case "GetCompanyDetails":
                    {
                        var company = Company(baseUrl);
                        company.ResultCode = "SUCCESS";
                        return company;
                    }
                case "AddServiceReq":
                    {
                        var type = Constants("SERVREQ").FirstOrDefault(t => t.Code == Get(p, "RequestType"));
                        if (type == null || string.IsNullOrWhiteSpace(Get(p, "RequestBody")))
                            return Result("ERROR", "Choose the kind of request and describe it.");
                        var number = "SR-" + store.NextId();
                        party.Requests.Add($"{number} {type.Display}: {Get(p, "RequestBody")}");
                        Notify(party, "SERVICE", $"Request {number} received", $"Your {type.Display.ToLowerInvariant()} request was logged: {Get(p, "RequestBody")}");
                        if (Get(p, "EmailCustCopy") == "Y" && party.Email != null)
                            Console.WriteLine($"[mail] To {party.Email}: your request {number} ({type.Display}): {Get(p, "RequestBody")}");
                        return Result("SUCCESS", $"Your request {number} was logged.");
                    }
                case "GetUserNotifications":
                    {
                        var notes = new Notifications { ResultCode = "SUCCESS" };
                        foreach (var note in party.Notes.OrderByDescending(n => n.Date))
                        {
                            var month = note.Date.ToString("MMMM yyyy", Invariant);
                            if (notes.monthItemValues.All(m => m.MonthName != month))
                                notes.monthItemValues.Add(new Months { MonthName = month });
                            notes.NotificationsList.Add(Notification(note, month));
                        }
                        return notes;
                    }
                case "UpdateDeviceNotification":
                    {
                        var note = party.Notes.FirstOrDefault(n => n.Id.ToString(Invariant) == Get(p, "NotificationID"));
                        if (note == null)
                            return new Notification { ResultCode = "ERROR", ResultMessage = "No such notification." };
                        note.Read = true;
                        return Notification(note, note.Date.ToString("MMMM yyyy", Invariant));
                    }
                default:
                    throw new NotSupportedException(operation);
            }
        }

        TokenProviderResponse Authenticate(Dictionary<string, string> p)
        {
            var party = store.Find(Get(p, "OSSLogin"));
            if (party == null || !Store.CheckPassword(party, Get(p, "Password")))
                return new TokenProviderResponse { ErrorMessage = "The customer number or the password is wrong." };
            var deviceId = Get(p, "DeviceID") ?? "";
            var firstLogin = !party.Devices.ContainsKey(deviceId);
            Device(party, deviceId);
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
            store.Sessions[token] = new Session { Party = party, Device = deviceId, Issued = DateTime.UtcNow };
            return new TokenProviderResponse
            {
                Token = token, IsFirstLogin = firstLogin,
                Claims = new TokenProviderResponse.TokenClaims { PartyId = party.Id, CompanyCode = party.Company, DeviceId = deviceId, Issued = DateTime.UtcNow }
            };
        }

        BaseModel Pin(Party party, string deviceRef, string action, string current, string next)
        {
            var device = Device(party, deviceRef);
            bool Valid(string pin) => pin?.Length == 4 && pin.All(char.IsDigit);
            switch (action)
            {
                case "CREATE":
                    if (!Valid(next))
                        return Result("ERROR", "A PIN has four digits.");
                    device.Pin = next;
                    return Result("SUCCESS", "The PIN was set.");
                case "CHANGE":
                    if (device.Pin == null || device.Pin != current)
                        return Result("ERROR", "The current PIN is wrong.");
                    if (!Valid(next))
                        return Result("ERROR", "A PIN has four digits.");
                    device.Pin = next;
                    return Result("SUCCESS", "The PIN was changed.");
                case "LOGIN":
                    return device.Pin != null && device.Pin == current ? Result("SUCCESS", "") : Result("ERROR", "The PIN is wrong.");
                case "CLEAR":
                    if (device.Pin == null || device.Pin != current)
                        return Result("ERROR", "The current PIN is wrong.");
                    device.Pin = null;
                    return Result("SUCCESS", "The PIN was cleared.");
                default:
                    return Result("ERROR", "Unknown PIN operation " + action);
            }
        }

        Payments Recurring(Party party, string action, List<int> systems)
        {
            if (action != "RECURRING_GETSCHEDULE")
                return new Payments { ResultCode = "ERROR", ResultMessage = "Unknown payment action " + action };
            var payments = new Payments { ResultCode = "SUCCESS", ProviderName = "RENREBEX" };
            // Only the card system (the first of the systems asked about) runs a direct debit here.
            if (party.CardNumber == null || systems.FirstOrDefault() != 1)
                return payments;
            payments.CurrentCreditCard = new CreditCard
            {
                CardName = party.Name, MaskedNumber = new string('*', party.CardNumber.Length - 4) + party.CardNumber[^4..], ExpiryDate = party.CardExpiry,
                CardType = new LookupListItem { Code = party.CardType, Display = party.CardType }, CardTypeCode = party.CardType
            };
#pragma warning disable CS0618 // the app reads the schedule the model marks obsolete
            // Debited on the 25th: each month's debit is the invoice of that month, the months ahead the average of the last three.
            var invoices = party.Ledger.Where(e => e.Kind == "INVOICE").OrderBy(e => e.Date).ToList();
            var average = invoices.TakeLast(3).Select(i => i.Amount).DefaultIfEmpty(0).Average();
            var schedule = new RecurringPaymentSchedule { ScheduleType = new LookupListItem { Code = "INVOICE", Display = "Invoice amount" }, StartDate = invoices.First().Date.ToString("dd-MMM-yyyy", Invariant) };
            var month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 25);
            for (var m = 0; m < 4; m++)
            {
                var invoice = invoices.LastOrDefault(i => i.Date.Year == month.AddMonths(m).Year && i.Date.Month == month.AddMonths(m).Month);
                schedule.RowsList.Add(new RecurringScheduleRow
                {
                    DueDate = month.AddMonths(m).ToString("dd-MMM-yyyy", Invariant), Amount = Store.Money(Math.Round(invoice?.Amount ?? average, 2)),
                    Status = new LookupListItem { Code = "SCHEDULED", Display = invoice != null ? "Scheduled" : "Estimated" }
                });
            }
            payments.RecurringSchedule = schedule;
#pragma warning restore CS0618
            return payments;
        }

        Usage Usage(Site site, string selectedDate)
        {
            if (site == null)
                return new Usage { ResultCode = "ERROR", ResultMessage = "No such site." };
            var until = DateTime.TryParse(selectedDate, Invariant, DateTimeStyles.None, out var date) ? date : DateTime.Today;
            var reads = site.Reads.Where(r => r.Month <= until).OrderBy(r => r.Month).TakeLast(12).ToList();
            var usage = new Usage { ResultCode = "SUCCESS", XAxisTitle = "Month", YAxisTitle = "kWh", YAxisMeasure = "kWh" };
            foreach (var read in reads)
            {
                var days = DateTime.DaysInMonth(read.Month.Year, read.Month.Month);
                var total = read.Peak + read.OffPeak;
                foreach (var (series, style, value) in new[] { ("Peak", "COLUMNSTACKED", read.Peak), ("Off-peak", "COLUMNSTACKED", read.OffPeak), ("Total", "LINE", total) })
                    usage.InvoiceUsage.Add(new InvoiceUsage
                    {
                        SeriesName = series, DisplayStyle = style, Category = read.Month.ToString("MM/yyyy", Invariant), CategoryAlt = read.Month.ToString("MMM yyyy", Invariant),
                        ReadValue = value, ReadValueAlt = value.ToString("0", Invariant), ReadDateTime = read.Month, UtlAccountId = (int)site.AccountId,
                        AvgDailyUsage = Math.Round(total / days, 1), AvgDailyUsageAlt = (total / days).ToString("0.0", Invariant)
                    });
            }
            usage.MaxYAxisValue = (double)(Math.Ceiling(reads.Select(r => r.Peak + r.OffPeak).DefaultIfEmpty(0).Max() / 100) * 100);
            usage.RangeStartDate = reads.FirstOrDefault()?.Month.ToString("s", Invariant);
            usage.RangeEndDate = reads.LastOrDefault()?.Month.ToString("s", Invariant);
            return usage;
        }

        /// <summary>
        /// A read of the customer's first meter: it must be a number not below the meter's last reading. What was used since
        /// is invoiced at once (split peak/off-peak as in the last month) and the photo kept with the read.
        /// </summary>
        BaseModel MeterRead(Party party, string value, string image, string imageName)
        {
            var site = party.Sites.First();
            if (!decimal.TryParse(value, NumberStyles.Number, Invariant, out var reading))
                return Result("ERROR", "The reading is not a number.");
            if (reading < site.MeterReading)
                return Result("ERROR", $"The reading is below the meter's last reading ({site.MeterReading:0}).");
            if (string.IsNullOrEmpty(image))
                return Result("ERROR", "A photo of the meter is needed.");
            var used = reading - site.MeterReading;
            var last = site.Reads.Last();
            var peakShare = last.Peak + last.OffPeak == 0 ? 0.5m : last.Peak / (last.Peak + last.OffPeak);
            var read = new MonthRead { Month = DateTime.Today, Peak = Math.Round(used * peakShare), Photo = imageName };
            read.OffPeak = used - read.Peak;
            site.Reads.Add(read);
            var invoice = store.AddInvoice(party, party.Accounts.First(a => a.Id == site.AccountId), DateTime.Today, new[] { read }, "to " + DateTime.Today.ToString("dd MMM yyyy", Invariant));
            Console.WriteLine($"[read] {party.Code} {site.Code}: {reading:0} ({used:0} kWh), photo {imageName} ({Convert.FromBase64String(image).Length} bytes), invoice {invoice.Number}");
            Notify(party, "Invoice", $"Invoice {invoice.Number}", $"Your meter read of {reading:0} was invoiced: {Store.Money(invoice.Amount)} {Store.Currency}.");
            return Result("SUCCESS", $"Read {reading:0} accepted: {used:0} kWh, invoice {invoice.Number} of {Store.Money(invoice.Amount)} {Store.Currency}.");
        }

        /// <summary>The ledger by month, newest first; each month with the balance at its end.</summary>
        Statements Statements(Party party)
        {
            var statements = new Statements { ResultCode = "SUCCESS" };
            foreach (var month in party.Ledger.GroupBy(e => new DateTime(e.Date.Year, e.Date.Month, 1)).OrderByDescending(g => g.Key))
            {
                var name = month.Key.ToString("MMMM yyyy", Invariant);
                statements.MonthItemValues.Add(new MonthGroup { MonthName = name, RunningBalance = Store.Money(party.Ledger.Where(e => e.Date < month.Key.AddMonths(1)).Sum(e => e.Amount)) });
                foreach (var entry in month.OrderByDescending(e => e.Date))
                    statements.StatementsList.Add(new Statement
                    {
                        Id = entry.Id, MonthName = name, TranType = entry.Kind == "INVOICE" ? "Invoice" : "Payment", TranDate = entry.Date.ToString("dd/MM/yyyy", Invariant),
                        TranAmount = Store.Money(entry.Amount), Descr = $"{entry.Number} {entry.Description}", IsInvoice = entry.Kind == "INVOICE", TranDescription = entry.Description
                    });
            }
            return statements;
        }

        /// <summary>The signed payment page: a request signed by HashRequest is declined (the stand-in takes no payments).</summary>
        public (string Code, string Message, string TrackId) Pay(string info, string signature)
        {
            lock (store)
            {
                if (string.IsNullOrEmpty(info) || signature != Sign(info))
                    return ("Error", "The payment request is not signed by the gateway.", null);
                var fields = info.Split('&').Select(f => f.Split('=', 2)).ToDictionary(f => f[0], f => f.Length > 1 ? f[1] : "");
                var party = store.Find(fields.GetValueOrDefault("PartyId"));
                var track = fields.GetValueOrDefault("Ref");
                Console.WriteLine($"[pay] {party?.Code} {fields.GetValueOrDefault("Amount")} {fields.GetValueOrDefault("Currency")} by {fields.GetValueOrDefault("Gateway")}: declined (track {track})");
                if (party != null)
                    Notify(party, "PAYMENT", "Payment declined", $"The payment of {fields.GetValueOrDefault("Amount")} {Store.Currency} was declined by the card gateway.");
                return ("Error", "The card payment was declined.", track);
            }
        }

        /// <summary>The quick-pay page: the payment info must carry a code validated for that customer and mobile.</summary>
        public (string Code, string Message, string TrackId) QuickPay(string info)
        {
            lock (store)
            {
                Dictionary<string, string> fields;
                try
                {
                    fields = XElement.Parse("<p>" + info + "</p>").Elements("parameter").ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
                }
                catch (System.Xml.XmlException)
                {
                    return ("Error", "The payment request is not readable.", null);
                }
                var party = store.Find(fields.GetValueOrDefault("PartyId"));
                var verified = party != null && store.Codes.Any(c => c.PartyId == party.Id && c.Mobile == fields.GetValueOrDefault("MobileNo") && c.Otp == fields.GetValueOrDefault("OTP") && c.Validated);
                if (!verified)
                    return ("Error", "The mobile number was not verified.", null);
                var track = store.NextId().ToString(Invariant);
                Console.WriteLine($"[pay] quick pay {party.Code} {fields.GetValueOrDefault("PaymentAmount")} {Store.Currency} by {fields.GetValueOrDefault("Gateway")}: declined (track {track})");
                return ("Error", "The card payment was declined.", track);
            }
        }

        static ContactUsDetails Company(string baseUrl) => new ContactUsDetails
        {
            PhoneNumber = "+968 2400 0000", Email = "care@calsaren.example", Website = "www.calsaren.example", OfficeHours = "Sun-Thu 08:00-16:00",
            Address = "PO Box 1, Muscat", TermsUrl = baseUrl + "/terms", PrivacyUrl = baseUrl + "/terms"
        };

        static CustomerAccount CustomerAccount(Party party, Account account) => new CustomerAccount
        {
            AccountId = account.Id, AccountNo = account.No, AccountName = account.Name, CustomerName = party.Name,
            CustomerBalance = party.Ledger.Where(e => e.AccountId == account.Id).Sum(e => e.Amount), Email = party.Email,
            MobileSTD = party.MobileSTD, MobileNo = party.Mobile, PhoneSTD = account.PhoneSTD, PhoneNo = account.Phone, PostalAddress = account.PostalAddress, Address = account.PostalAddress, Suburb = account.Suburb,
            State = account.State, PostCode = account.PostCode, PreferredLanguageCode = party.Language,
            PreferredLanguage = Constants("PREFLANG").FirstOrDefault(l => l.Code == party.Language)?.Display,
            SitesList = account.Sites.Select(Site).ToList(),
            ContactsList = new List<Contact> { new Contact { Name = party.Name, ContactType = "Account holder" } }
        };

        static ValtaTra.Engage.Models.Site Site(EngageGatewayServer.Site site) => new ValtaTra.Engage.Models.Site
        {
            Id = site.Id, UtlAccountId = (int)site.AccountId, Code = site.Code, CodeTitle = site.Code, Address = site.Address, PricePlanDesc = site.PricePlan,
            Status = "Connected", MeteringType = "Time of use"
        };

        static Notification Notification(Note note, string month) => new Notification
        {
            ResultCode = "SUCCESS", Id = note.Id, Date = note.Date, DateDisplay = note.Date.ToString("dd-MMM-yyyy", Invariant), Title = note.Title, Descr = note.Text,
            Type = note.Type, hasRead = note.Read, MonthName = month
        };

        static void Notify(Party party, string type, string title, string text) =>
            party.Notes.Add(new Note { Id = party.Notes.Select(n => n.Id).DefaultIfEmpty(0).Max() + 1, Date = DateTime.Now, Type = type, Title = title, Text = text });

        static Entry LatestInvoice(Party party) => party.Ledger.Where(e => e.Kind == "INVOICE").OrderBy(e => e.Date).LastOrDefault();

        /// <summary>What is due from invoices older than the latest one.</summary>
        static decimal Overdue(Party party) => Math.Max(0, party.Balance - (LatestInvoice(party)?.Amount ?? 0));

        static Device Device(Party party, string deviceRef)
        {
            if (!party.Devices.TryGetValue(deviceRef ?? "", out var device))
                party.Devices[deviceRef ?? ""] = device = new Device();
            return device;
        }

        Code FindCode(string mobile, string otp, int? partyId) => store.Codes.LastOrDefault(c => c.Mobile == mobile && c.Otp == otp && (partyId == null || c.PartyId == partyId)
            && DateTime.UtcNow - c.Sent < CodeLifetime);

        string NewResetToken(Party party)
        {
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            store.ResetTokens[token] = party;
            return token;
        }

        string Sign(string input) => Convert.ToHexString(HMACSHA256.HashData(signingKey, Encoding.UTF8.GetBytes(input)));

        /// <summary>The gateway's lookup lists by code.</summary>
        static List<LookupListItem> Constants(string code) => code switch
        {
            "SERVREQ" => Items(("BILL", "Billing"), ("METER", "Meter"), ("SUPPLY", "Supply interruption"), ("OTHER", "Other")),
            "MOBSTATE" => Items(("MUSCAT", "Muscat"), ("DHOFAR", "Dhofar"), ("BATINAH", "Al Batinah")),
            "PREFLANG" => Items(("en", "English"), ("ar", "Arabic")),
            // The languages the app offers, as the specific cultures its settings page takes a region of.
            "MOBILELANG" => Items(("en-GB", "English"), ("ar-AE", "Arabic")),
            _ => new List<LookupListItem>()
        };

        static List<LookupListItem> Items(params (string Code, string Display)[] items) => items.Select(i => new LookupListItem { Code = i.Code, Value = i.Code, Display = i.Display }).ToList();

        static Lookup Lookup(List<LookupListItem> items) => new Lookup { lookupItemValues = items };

        static BaseModel Result(string code, string message) => new BaseModel { ResultCode = code, ResultMessage = message };

        /// <summary>A number as My account shows and sends it, "STD number", in its two parts; one without a space is all number.</summary>
        static (string Std, string No) Parts(string number) => number?.Split(' ', 2) is [var std, var no] ? (std, no) : (null, number);

        static string Get(Dictionary<string, string> p, string key) => p.TryGetValue(key, out var value) ? value : null;

        static string Mask(string email) => email.Length > 3 ? email[..2] + new string('*', email.IndexOf('@') > 2 ? email.IndexOf('@') - 2 : 1) + email[Math.Max(2, email.IndexOf('@'))..] : email;

        /// <summary>A one-page PDF with the lines given.</summary>
        static byte[] Pdf(params string[] lines)
        {
            var text = new StringBuilder("BT /F1 12 Tf 50 780 Td 16 TL");
            foreach (var line in lines)
                text.Append(" (").Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '");
            text.Append(" ET");
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                $"<< /Length {text.Length} >>\nstream\n{text}\nendstream", "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                pdf.Append($"{offset:D10} 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }
    }
}
