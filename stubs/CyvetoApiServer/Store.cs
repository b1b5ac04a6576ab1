// The stand-in server's data, in memory: customers with their schedules, properties, meters, readings, bills,
// payments, bank accounts and payment plans; sign-in grants; published information (incidents, outages, help
// articles, contact numbers); and the rules the API applies to them (balances, meter reads, quotes).
using System.Security.Cryptography;
using CYVETO.Api.PublicInterface.Models;
using CYVETO.Api.PublicInterface.Models.Enums;

namespace CyvetoApiServer;

public class Customer
{
    public CustomerDetails Details { get; init; }
    public string Password { get; set; }                       // null until the customer registers
    public List<string> PreviousPasswords { get; } = new();
    public List<(string ContractId, BillDetails Bill)> Bills { get; } = new();
    public List<BankAccount> BankAccounts { get; } = new();
    public string Reference => Details.ReferenceNumber;
    public string Postcode => Details.Schedules.Select(s => s.BillingAddress?.Postcode).LastOrDefault(p => p != null);
}

public class BankAccount
{
    public string Id { get; init; }
    public string HolderName { get; init; }
    public string SortCode { get; init; }
    public string AccountNumber { get; init; }
    public List<string> Contracts { get; } = new();

    // The API never sends a whole account number or sort code back.
    public CustomerBankDetails Masked() => new("****" + AccountNumber[^4..], HolderName, Id, "**-**-" + SortCode[^2..], Contracts.ToArray());
}

public record Grant(Customer Customer, DateTime Expires);

public class Store
{
    public const int TokenMinutes = 60;
    public List<Customer> Customers { get; } = new();
    public Dictionary<string, Grant> Tokens { get; } = new();
    public Dictionary<string, string> Clients { get; } = new()
    {
        ["northbrookwater-mobile"] = "northbrookwater-mobile-secret",
        ["eastfenwater-mobile"] = "eastfenwater-mobile-secret"
    };
    public Dictionary<string, string> ResetCodes { get; } = new();
    public List<CustomerEmailUpdate> EmailUpdates { get; } = new();
    public Dictionary<Guid, ClientInstallationRequest> Installations { get; } = new();
    public List<ContactUsRequest> Enquiries { get; } = new();
    public List<MeterApplicationRequest> MeterApplications { get; } = new();
    public List<(Company Company, ServiceOutage Outage)> Outages { get; } = new();
    public List<(Company Company, Incident Incident)> Incidents { get; } = new();
    public List<(Company Company, HelpAndAdviceCategory Category)> Help { get; } = new();
    public List<(Company Company, Article Article)> Articles { get; } = new();
    public List<ContactInformation> Contacts { get; } = new();
    public List<string> ContactUsReasons { get; } = new() { "My bill", "My meter", "Paying my bill", "Moving home", "Water supply", "Something else" };

    public Store() => Seed();

    public static string NewCode(int bytes = 24) => Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();

    public Customer FindByReference(string reference) => Customers.Find(c => c.Reference == reference?.Trim());

    public static Schedule ScheduleOf(Customer customer, string contractId) => customer.Details.Schedules.Find(s => s.ContractId == contractId);

    public static IEnumerable<WaterMeter> MetersOf(Schedule schedule) => schedule.Properties.SelectMany(p => p.Meters);

    public string IssueToken(Customer customer)
    {
        var token = NewCode();
        Tokens[token] = new Grant(customer, DateTime.UtcNow.AddMinutes(TokenMinutes));
        return token;
    }

    #region Balances

    // What the schedule owes: its bills less its payments (negative: in credit).
    public static decimal Due(Customer customer, Schedule schedule) =>
        customer.Bills.Where(b => b.ContractId == schedule.ContractId).Sum(b => b.Bill.TotalAmountDue + b.Bill.TotalAmountAdjusted) - schedule.Payments.Sum(p => p.Amount);

    // Brings a schedule's figures up to date before it is sent: balance, arrears (bills unpaid 28 days after their
    // date), and the next payment (the next instalment of a plan, else the latest bill's due date).
    public static void Refresh(Customer customer, Schedule schedule)
    {
        schedule.TotalAmountDue = Due(customer, schedule);
        var paid = schedule.Payments.Sum(p => p.Amount);
        var owedLongAgo = customer.Bills.Where(b => b.ContractId == schedule.ContractId && b.Bill.BillDate.AddDays(28) < DateTime.Today).Sum(b => b.Bill.TotalAmountDue + b.Bill.TotalAmountAdjusted);
        schedule.OverdueAmount = Math.Max(0, owedLongAgo - paid);
        var next = schedule.Instalments.Where(i => i.Due >= DateTime.Today).OrderBy(i => i.Due).FirstOrDefault();
        var lastBill = customer.Bills.Where(b => b.ContractId == schedule.ContractId).Select(b => b.Bill).OrderBy(b => b.BillDate).LastOrDefault();
        if (next != null)
            (schedule.NextPayment, schedule.NextDueAmount) = (next.Due, next.DueAmount);
        else if (schedule.TotalAmountDue > 0 && lastBill != null)
            (schedule.NextPayment, schedule.NextDueAmount) = (lastBill.BillDate.AddDays(28), schedule.TotalAmountDue);
        else
            (schedule.NextPayment, schedule.NextDueAmount) = (null, 0);
        schedule.Debt = schedule.OverdueAmount > 0;
        schedule.BankDetails = customer.BankAccounts.FirstOrDefault(a => a.Contracts.Contains(schedule.ContractId))?.Masked() ?? new CustomerBankDetails(null, null, null, null, null);
        schedule.AsOfDate = DateTime.Now;
    }

    #endregion

    #region Meter reads

    // Checks a customer's reading against the meter and its history; an accepted reading is stored.
    public static MeterReadResponse Read(Schedule schedule, WaterMeter meter, MeterReadRequest request)
    {
        MeterReadResponse Refused(MeterReadResponseCode code, string message, bool warning = false) => new()
        {
            IsSuccess = false, Code = code,
            ValidationErrors = warning ? new List<string>() : new List<string> { message },
            ValidationWarnings = warning ? new List<string> { message } : new List<string>()
        };
        var last = meter.Readings.OrderBy(x => x.Date).LastOrDefault();
        if (!meter.IsUpdatable) return Refused(MeterReadResponseCode.MeterNotUpdateable, "MeterNotUpdateable");
        if (schedule.Collections) return Refused(MeterReadResponseCode.Collections, "CollectionsInProcess");
        if (request.MeterRead.ToString().Length > meter.Dials) return Refused(MeterReadResponseCode.RejectedWrongDigits, "MeterReadTooManyDigits");
        if (last != null && request.MeterRead < last.Reading) return Refused(MeterReadResponseCode.RejectedLower, "MeterReadingTooLow");
        if (last != null && !request.OverrideWarnings)
        {
            // More than three times the meter's usual daily use (at least 1 m³ a day) since the last reading.
            var first = meter.Readings.OrderBy(x => x.Date).First();
            var history = (last.Date - first.Date)?.TotalDays ?? 0;
            var usual = history > 0 ? (last.Reading - first.Reading) / history : 0;
            var days = Math.Max(1, (DateTime.Now - last.Date.Value).TotalDays);
            if (request.MeterRead - last.Reading > days * Math.Max(1, usual * 3))
                return Refused(MeterReadResponseCode.RejectedAboveThreshold, "MeterReadHigherThanExpected", warning: true);
        }
        // One reading from the customer a month: the next one waits for the next billing period.
        if (meter.Readings.Any(x => x.Type == "Customer" && x.Date?.Year == DateTime.Today.Year && x.Date?.Month == DateTime.Today.Month))
            return Refused(MeterReadResponseCode.RejectedDuplicateRead, MeterReadResponseCode.RejectedDuplicateRead.ToString());
        meter.Readings.Add(new MeterReading { Reading = request.MeterRead, Date = DateTime.Now, Type = "Customer", Consumption = request.MeterRead - (last?.Reading ?? 0) });
        return new MeterReadResponse { IsSuccess = true, Code = MeterReadResponseCode.Accepted, ValidationErrors = new List<string>(), ValidationWarnings = new List<string>() };
    }

    #endregion

    #region Payment plans

    static readonly Dictionary<Frequency, int> YearlyInstalments = new()
    {
        [Frequency.Weekly] = 45, [Frequency.Fortnightly] = 23, [Frequency.Monthly] = 10, [Frequency.Quarterly] = 4,
        [Frequency.HalfYearly] = 2, [Frequency.OnDemand] = 1
    };

    static readonly (string Code, Frequency Frequency, bool Measured, AvailablePlanPaymentType Payment)[] PlanTable =
    {
        ("MDD-M", Frequency.Monthly, true, AvailablePlanPaymentType.DirectDebit),
        ("MDD-F", Frequency.Fortnightly, true, AvailablePlanPaymentType.DirectDebit),
        ("MDD-P", Frequency.OnDemand, true, AvailablePlanPaymentType.DirectDebit),
        ("MCD-M", Frequency.Monthly, true, AvailablePlanPaymentType.Card),
        ("UDD-M", Frequency.Monthly, false, AvailablePlanPaymentType.DirectDebit),
        ("UDD-Q", Frequency.Quarterly, false, AvailablePlanPaymentType.DirectDebit),
        ("UDD-H", Frequency.HalfYearly, false, AvailablePlanPaymentType.DirectDebit),
        ("UCD-M", Frequency.Monthly, false, AvailablePlanPaymentType.Card)
    };

    // The collection dates of a plan from its first possible date (ten days' notice for a Direct Debit) to the end of
    // the charging year (31 March), at least one.
    public static List<DateTime> Collections(Frequency frequency, int day)
    {
        var earliest = DateTime.Today.AddDays(10);
        var date = earliest;
        if (frequency != Frequency.Weekly && frequency != Frequency.Fortnightly && frequency != Frequency.OnDemand)
        {
            date = new DateTime(earliest.Year, earliest.Month, Math.Clamp(day, 1, 28));
            if (date < earliest)
                date = date.AddMonths(1);
        }
        var yearEnd = new DateTime(DateTime.Today.Month > 3 ? DateTime.Today.Year + 1 : DateTime.Today.Year, 3, 31);
        var dates = new List<DateTime> { date };
        while (frequency != Frequency.OnDemand && dates.Count < YearlyInstalments[frequency])
        {
            date = frequency switch
            {
                Frequency.Weekly => date.AddDays(7),
                Frequency.Fortnightly => date.AddDays(14),
                Frequency.Monthly => date.AddMonths(1),
                Frequency.Quarterly => date.AddMonths(3),
                _ => date.AddMonths(6)
            };
            if (date > yearEnd) break;
            dates.Add(date);
        }
        return dates;
    }

    public static IEnumerable<AvailablePaymentPlan> Plans(bool measured) => PlanTable.Where(p => p.Measured == measured).Select(p => new AvailablePaymentPlan
    {
        Code = p.Code, Frequency = p.Frequency, Payment = p.Payment, Type = p.Frequency == Frequency.OnDemand ? PlanType.Immediate : PlanType.Planned,
        Description = $"{(measured ? "Metered" : "Unmetered")} {p.Frequency} by {(p.Payment == AvailablePlanPaymentType.Card ? "card" : "Direct Debit")}",
        Instalments = YearlyInstalments[p.Frequency], DayOfMonth = 1, InstalmentsRemaining = Collections(p.Frequency, 1).Count
    });

    // The balance spread over the plan's collections: equal amounts, the first taking the odd pence.
    public static PaymentPlanQuote Quote(decimal due, AvailablePaymentPlan plan, int day)
    {
        var dates = Collections(plan.Frequency, day);
        var balance = Math.Max(0, due);
        var next = Math.Floor(balance / dates.Count * 100) / 100;
        return new PaymentPlanQuote { FirstDate = dates[0], Instalments = dates.Count, NextAmount = next, FirstAmount = balance - next * (dates.Count - 1) };
    }

    #endregion

    #region Seed

    static Address Home(string line1, string line2, string postcode) => new() { Line1 = line1, Line2 = line2, Line3 = "Northbrook", Postcode = postcode };

    void Seed()
    {
        var today = DateTime.Today;
        var meter = new WaterMeter
        {
            Reference = "M2001", SerialNumber = "NB19E04512", Location = "Front garden boundary box", Size = "15mm", Dials = 5, IsUpdatable = true,
            Readings =
            {
                new MeterReading { Reading = 612, Date = today.AddMonths(-12), Type = "Actual", Consumption = 70 },
                new MeterReading { Reading = 689, Date = today.AddMonths(-6), Type = "System Estimated", Consumption = 77 },
                new MeterReading { Reading = 745, Date = today.AddMonths(-2), Type = "Actual", Consumption = 56 }
            }
        };
        var alice = new Customer
        {
            Password = "Water#2024",
            Details = new CustomerDetails
            {
                AccountId = "A1000001", ReferenceNumber = "12345678", Title = "Mrs", Forename = "Alice", Surname = "Walker", DisplayName = "Mrs A Walker",
                DateOfBirth = new DateTime(1978, 5, 14), EmailAddress = "alice.walker@example.org", EmailValid = true, EBilling = false,
                PhoneContacts = new List<PhoneContact>
                {
                    new() { Code = "01632", Number = "960123", Type = "Home", IsPreferred = true },
                    new() { Code = "07700", Number = "900123", Type = "Mobile", IsSMS = true }
                },
                SpecialNeeds = new List<string>(),
                Schedules = new List<Schedule>
                {
                    new() { Id = 1001, ContractId = "C1001", IsDomestic = true, BillingAddress = Home("14 Mill Lane", "Upper Brook", "NB2 7QT") },
                    new()
                    {
                        Id = 2001, ContractId = "C2001", IsDomestic = true, IsMeasured = true, BillingAddress = Home("3 River View", "Northbrook Park", "NB1 2AB"),
                        Properties = { new Property { ReferenceNumber = "P2001", NumberOfBedrooms = 3, NumberOfOccupiers = 2, Address = Home("3 River View", "Northbrook Park", "NB1 2AB"), Meters = { meter } } },
                        Payments =
                        {
                            new Payment { Amount = 142.30m, Date = today.AddMonths(-5), CardType = "Visa", CardNumber = "************4242" },
                            new Payment { Amount = 60.00m, Date = today.AddMonths(-1).AddDays(-3), CardType = "Mastercard", CardNumber = "************5454" }
                        }
                    }
                }
            }
        };
        alice.Bills.Add(("C1001", new BillDetails { BillReference = "B1001-01", DocumentReference = "D1001-01", PropertyReference = "P1001", BillDate = today.AddMonths(-14), From = today.AddMonths(-20), To = today.AddMonths(-14), TotalAmountDue = 0 }));
        alice.Bills.Add(("C2001", new BillDetails { BillReference = "B2001-01", DocumentReference = "D2001-01", PropertyReference = "P2001", MeterReference = "M2001", BillDate = today.AddMonths(-6), From = today.AddMonths(-12), To = today.AddMonths(-6), TotalAmountDue = 142.30m }));
        alice.Bills.Add(("C2001", new BillDetails { BillReference = "B2001-02", DocumentReference = "D2001-02", PropertyReference = "P2001", MeterReference = "M2001", BillDate = today.AddDays(-14), From = today.AddMonths(-6), To = today.AddDays(-14), TotalAmountDue = 144.50m }));
        var ben = new Customer
        {
            Details = new CustomerDetails
            {
                AccountId = "A1000002", ReferenceNumber = "87654321", Title = "Mr", Forename = "Ben", Surname = "Carter", DisplayName = "Mr B Carter",
                PhoneContacts = new List<PhoneContact>(), SpecialNeeds = new List<string>(),
                Schedules = new List<Schedule>
                {
                    new() { Id = 3001, ContractId = "C3001", IsDomestic = true, BillingAddress = Home("27 Station Road", "Northbrook", "NB3 4DW"),
                        Properties = { new Property { ReferenceNumber = "P3001", NumberOfBedrooms = 2, Address = Home("27 Station Road", "Northbrook", "NB3 4DW") } } }
                }
            }
        };
        ben.Bills.Add(("C3001", new BillDetails { BillReference = "B3001-01", DocumentReference = "D3001-01", PropertyReference = "P3001", BillDate = today.AddDays(-20), From = today.AddMonths(-6), To = today.AddDays(-20), TotalAmountDue = 212.40m }));
        var carol = new Customer
        {
            Password = "River#2024",
            Details = new CustomerDetails
            {
                AccountId = "A1000003", ReferenceNumber = "11223344", Title = "Ms", Forename = "Carol", Surname = "Hughes", DisplayName = "Ms C Hughes",
                EmailAddress = "carol.hughes@example.org", EmailValid = true, EBilling = true, SpecialNeeds = new List<string>(),
                PhoneContacts = new List<PhoneContact> { new() { Code = "07700", Number = "900456", Type = "Mobile", IsSMS = true, IsPreferred = true } },
                Schedules = new List<Schedule>
                {
                    new() { Id = 4001, ContractId = "C4001", IsDomestic = true, BillingAddress = Home("8 Orchard Close", "Northbrook", "NB4 5EF"),
                        Properties = { new Property { ReferenceNumber = "P4001", NumberOfBedrooms = 4, NumberOfOccupiers = 3, Address = Home("8 Orchard Close", "Northbrook", "NB4 5EF") } } }
                }
            }
        };
        carol.Bills.Add(("C4001", new BillDetails { BillReference = "B4001-01", DocumentReference = "D4001-01", PropertyReference = "P4001", BillDate = today.AddMonths(-1), From = today.AddMonths(-7), To = today.AddMonths(-1), TotalAmountDue = 198.60m }));
        var dan = new Customer
        {
            Password = "Stream#2024",
            Details = new CustomerDetails
            {
                AccountId = "A1000004", ReferenceNumber = "55667788", Title = "Mr", Forename = "Dan", Surname = "Price", DisplayName = "Mr D Price",
                EmailAddress = "dan.price@example.org", EmailValid = true, SpecialNeeds = new List<string>(), PhoneContacts = new List<PhoneContact>(),
                Schedules = new List<Schedule>
                {
                    new() { Id = 5001, ContractId = "C5001", IsDomestic = true, BillingAddress = Home("41 Weir Street", "Northbrook", "NB5 6GH"),
                        Properties = { new Property { ReferenceNumber = "P5001", NumberOfBedrooms = 1, NumberOfOccupiers = 1, Address = Home("41 Weir Street", "Northbrook", "NB5 6GH") } } }
                }
            }
        };
        Customers.AddRange(new[] { alice, ben, carol, dan });

        Incidents.Add((Company.CYVETO, new Incident
        {
            Id = 1, Name = "Burst main in Northbrook Park", Summary = "Low pressure or no water in NB1", Status = "Open", SortOrder = 1, Postcodes = new[] { "NB1" },
            BodyText = "<p>Our engineers are repairing a burst main on River View. Supplies should be back to normal by this evening.</p>",
            CreateDate = today.AddHours(7), UpdateDate = today.AddHours(9)
        }));
        Incidents.Add((Company.CYVETO, new Incident
        {
            Id = 2, Name = "Discoloured water in Upper Brook", Summary = "Run your cold tap for a few minutes", Status = "Closed", SortOrder = 2, Postcodes = new[] { "NB2" },
            BodyText = "<p>Work on the mains flushed sediment into the pipes. The water is safe to drink.</p>", CreateDate = today.AddDays(-2), UpdateDate = today.AddDays(-1)
        }));
        Incidents.Add((Company.CAM, new Incident
        {
            Id = 3, Name = "Planned work in Fenbridge", Summary = "Supply off 9am to 1pm", Status = "Open", SortOrder = 1, Postcodes = new[] { "FB1" },
            BodyText = "<p>We are replacing a valve.</p>", CreateDate = today, UpdateDate = today
        }));

        foreach (var company in new[] { Company.CYVETO, Company.CAM })
        {
            var name = company == Company.CYVETO ? "Northbrook Water" : "Eastfen Water";
            var articles = new[]
            {
                ("Billing", 101, "How is my bill worked out?", $"<p>{name} bills metered customers for the water their meter records, and unmetered customers on the rateable value of their home.</p>"),
                ("Billing", 102, "How can I pay my bill?", "<p>By Direct Debit, by card on our website or app, or at any Post Office.</p>"),
                ("Meters", 201, "How do I read my meter?", "<p>Read the black numbers from left to right; ignore the red ones.</p>"),
                ("Leaks", 301, "Who fixes a leak on my pipe?", "<p>You look after the pipe from your boundary to your home; we look after the rest.</p>")
            };
            foreach (var group in articles.GroupBy(a => a.Item1))
                Help.Add((company, new HelpAndAdviceCategory(group.Key, group.Select(a => new HelpAndAdviceQuestion(a.Item3, ((int)company * 1000 + a.Item2).ToString(), company)).ToList()) { IsVisible = true }));
            foreach (var (_, id, title, content) in articles)
                Articles.Add((company, new Article { ArticleId = (int)company * 1000 + id, Name = title, Summary = title, Content = content, ContentFullyPathed = content }));
            var phone = company == Company.CYVETO ? "0345 600 " : "0345 700 ";
            Contacts.AddRange(new[]
            {
                new ContactInformation { Company = company, Type = ContactType.Phone, Purpose = "Billing & account line", Detail = phone + "1001", Availability = "Mon to Fri 8am to 6pm" },
                new ContactInformation { Company = company, Type = ContactType.Phone, Purpose = "Difficulty paying", Detail = phone + "1002", Availability = "Mon to Fri 9am to 5pm" },
                new ContactInformation { Company = company, Type = ContactType.Phone, Purpose = "Emergencies", Detail = phone + "1003", Availability = "24 hours" }
            });
        }
    }

    #endregion
}
