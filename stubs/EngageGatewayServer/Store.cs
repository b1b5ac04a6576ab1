// The stand-in gateway's data, in memory: two customers (parties) of the utility, their accounts, sites and
// meters with monthly peak/off-peak reads, the ledger of invoices and payments that the reads priced, notifications,
// service requests, devices with their PINs, one-time codes and sessions.
using System.Globalization;
using System.Security.Cryptography;

namespace EngageGatewayServer
{
    public class Party
    {
        public int Id;
        public string Code;
        public string Company = "CALSAREN";
        // The mobile number in two parts: My account shows them apart ("{MobileSTD} {Mobile}"), other pages send them joined.
        public string FirstName, LastName, Email, MobileSTD, Mobile, Language = "en";
        public byte[] Salt, PasswordHash;
        public bool MustChangePassword;
        public List<Account> Accounts = new();
        public List<Entry> Ledger = new();
        public List<Note> Notes = new();
        public List<string> Requests = new();
        public Dictionary<string, Device> Devices = new();
        public string CardNumber, CardExpiry, CardType;

        public bool Registered => PasswordHash != null;
        public string Name => $"{FirstName} {LastName}";
        public decimal Balance => Ledger.Sum(e => e.Amount);
        public IEnumerable<Site> Sites => Accounts.SelectMany(a => a.Sites);
    }

    public class Account
    {
        public long Id;
        public string No, Name, PostalAddress, Suburb, State, PostCode, PhoneSTD, Phone;
        public List<Site> Sites = new();
    }

    public class Site
    {
        public int Id;
        public long AccountId;
        public string Code, Address, PricePlan = "Residential time of use";
        public List<MonthRead> Reads = new();
        public decimal MeterReading => Reads.Sum(r => r.Peak + r.OffPeak);
    }

    public class MonthRead
    {
        public DateTime Month;
        public decimal Peak, OffPeak;
        public string Photo;
    }

    /// <summary>A line of the ledger: an invoice (positive) or a payment (negative).</summary>
    public class Entry
    {
        public long Id;
        public long AccountId;
        public DateTime Date;
        public string Kind, Number, Description;
        public decimal Amount;
    }

    public class Note
    {
        public int Id;
        public DateTime Date;
        public string Type, Title, Text;
        public bool Read;
    }

    public class Device
    {
        public string Pin, PushToken;
        public bool Active = true;
    }

    public class Code
    {
        public int PartyId;
        public string Mobile, Otp;
        public DateTime Sent;
        public bool Validated, Used;
    }

    public class Session
    {
        public Party Party;
        public string Device;
        public DateTime Issued;
    }

    public class Store
    {
        // Prices of the stand-in tariff: per kWh at peak and off-peak, and a fixed monthly charge.
        public const decimal PeakRate = 0.25m, OffPeakRate = 0.12m, FixedCharge = 9.50m;
        public const string Currency = "EUR";

        public readonly List<Party> Parties = new();
        public readonly List<Code> Codes = new();
        public readonly Dictionary<string, Session> Sessions = new();
        public readonly Dictionary<string, Party> ResetTokens = new();
        public readonly Dictionary<string, string> PendingPayments = new();
        long nextId = 1000;

        public long NextId() => Interlocked.Increment(ref nextId);

        public Store()
        {
            var month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            var ana = new Party { Id = 4101, Code = "4101P", FirstName = "Ana", LastName = "Lima", Email = "ana@example.org", MobileSTD = "00", Mobile = "91234567", CardNumber = "4111111111111111", CardExpiry = "08/29", CardType = "VISA" };
            SetPassword(ana, "Secret#2024");
            ana.Accounts.Add(NewAccount(ana, "41010001", "Ana Lima - Home", "12 Harbour Road", "Qurum", "MUSCAT", "112", new[] { ("HOME-1", "12 Harbour Road, Qurum"), ("HOME-2", "12A Harbour Road, Qurum (annex)") }, month, 1.0m));
            ana.Accounts.Add(NewAccount(ana, "41010002", "Ana Lima - Shop", "4 Souq Street", "Mutrah", "MUSCAT", "114", new[] { ("SHOP-1", "4 Souq Street, Mutrah") }, month, 1.6m));
            ana.Notes.Add(new Note { Id = 1, Date = month.AddDays(-20), Type = "INFO", Title = "Planned works", Text = "The supply in Qurum is interrupted on Sunday from 09:00 to 11:00 for network works." });
            Parties.Add(ana);

            var omar = new Party { Id = 5202, Code = "5202P", FirstName = "Omar", LastName = "Said", MobileSTD = "00", Mobile = "99887766" };
            omar.Accounts.Add(NewAccount(omar, "52020001", "Omar Said", "7 Palm Street", "Seeb", "MUSCAT", "121", new[] { ("SEEB-1", "7 Palm Street, Seeb") }, month, 0.8m));
            Parties.Add(omar);

            // The invoices of the last two months are unpaid (Omar's last three): the balance and what is overdue.
            foreach (var party in Parties)
                foreach (var invoice in party.Ledger.Where(e => e.Kind == "INVOICE").OrderBy(e => e.Date).SkipLast(party == omar ? 3 : 2).ToList())
                    party.Ledger.Add(new Entry { Id = NextId(), AccountId = invoice.AccountId, Date = invoice.Date.AddDays(18), Kind = "PAYMENT", Number = "R" + invoice.Number.Substring(1), Description = "Payment, thank you", Amount = -invoice.Amount });
        }

        Account NewAccount(Party party, string no, string name, string address, string suburb, string state, string postCode, (string Code, string Address)[] sites, DateTime month, decimal scale)
        {
            var account = new Account { Id = NextId(), No = no, Name = name, PostalAddress = address, Suburb = suburb, State = state, PostCode = postCode, PhoneSTD = "00968", Phone = "24000000" };
            foreach (var (code, siteAddress) in sites)
            {
                var site = new Site { Id = (int)NextId(), AccountId = account.Id, Code = code, Address = siteAddress };
                // Twelve months of reads, more in summer (air conditioning).
                for (var m = 12; m >= 1; m--)
                {
                    var date = month.AddMonths(-m);
                    var summer = date.Month >= 5 && date.Month <= 9 ? 1.8m : date.Month == 4 || date.Month == 10 ? 1.3m : 1m;
                    site.Reads.Add(new MonthRead { Month = date, Peak = Math.Round(180 * summer * scale), OffPeak = Math.Round(260 * summer * scale) });
                }
                account.Sites.Add(site);
            }
            // One invoice a month for the account, pricing all its sites' reads of that month.
            foreach (var m in account.Sites.SelectMany(s => s.Reads).Select(r => r.Month).Distinct().OrderBy(d => d))
                AddInvoice(party, account, m.AddMonths(1).AddDays(2), account.Sites.SelectMany(s => s.Reads).Where(r => r.Month == m).ToList(), m.ToString("MMMM yyyy", CultureInfo.InvariantCulture));
            return account;
        }

        public Entry AddInvoice(Party party, Account account, DateTime date, IReadOnlyCollection<MonthRead> reads, string period)
        {
            var peak = reads.Sum(r => r.Peak);
            var offPeak = reads.Sum(r => r.OffPeak);
            var invoice = new Entry
            {
                Id = NextId(), AccountId = account.Id, Date = date, Kind = "INVOICE",
                Amount = Math.Round(peak * PeakRate + offPeak * OffPeakRate + FixedCharge, 2),
                Description = $"Electricity {period}: {peak:0} kWh peak, {offPeak:0} kWh off-peak"
            };
            invoice.Number = "I" + invoice.Id;
            party.Ledger.Add(invoice);
            return invoice;
        }

        public Party Find(string code) => Parties.FirstOrDefault(p => string.Equals(p.Code, code?.Trim(), StringComparison.OrdinalIgnoreCase)
            || p.Id.ToString(CultureInfo.InvariantCulture) == code?.Trim() || p.Accounts.Any(a => a.No == code?.Trim()));

        public static void SetPassword(Party party, string password)
        {
            party.Salt = RandomNumberGenerator.GetBytes(16);
            party.PasswordHash = Hash(password, party.Salt);
        }

        public static bool CheckPassword(Party party, string password) =>
            party.PasswordHash != null && CryptographicOperations.FixedTimeEquals(party.PasswordHash, Hash(password ?? "", party.Salt));

        static byte[] Hash(string password, byte[] salt) => Rfc2898DeriveBytes.Pbkdf2(password, salt, 100_000, HashAlgorithmName.SHA256, 32);

        public static string Money(decimal amount) => amount.ToString("0.00", CultureInfo.InvariantCulture);
    }
}
