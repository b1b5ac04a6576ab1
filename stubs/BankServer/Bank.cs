// Stands in for the bank's mobile server: the bank's data, in memory (customers, their subscriptions and installed
// devices, accounts and their movements, and what each module of 024 keeps), with the few rules that belong to the
// bank rather than to one controller: account numbers, booking a payment on both sides, letters with activation
// codes, web-banking confirmations, itsme requests, shop payments and third parties' consent requests.
using System.Numerics;
using System.Security.Cryptography;
using NorroTor.Extensions;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Enums;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Models;
using ZalriFen.Frontend.Shared.Modules.Documents.Models;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Models;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Enums;

namespace BankServer;

public class Customer
{
    public string Id { get; init; }
    public string FirstName { get; init; }
    public string LastName { get; init; }
    public string Name => $"{FirstName} {LastName}";
    public string NationalNumber { get; init; }
    public DateTime BirthDate { get; init; }
    public string Language { get; set; } = "nl";
    public string Email { get; set; }
    public string Phone { get; set; }
    public string Cellphone { get; set; }
    public string Street { get; set; }
    public string StreetNumber { get; set; }
    public string ZipCode { get; set; }
    public string City { get; set; }
    public string OfficeId { get; set; }
    public byte[] ProfilePicture { get; set; }
    public bool InstantPaymentEnabled { get; set; } = true;
    public decimal DailyLimit { get; set; } = 2500;
    public decimal InstantPaymentLimit { get; set; } = 1000;
    public bool OnlineTransactionsBlocked { get; set; }
    /// <summary>The customer answered the questions about income and activities (needed to open an account).</summary>
    public bool KycDone { get; set; }
    public List<ZalriFen.Frontend.Shared.Modules.Settings.Models.AnswerModel> CommunicationAnswers { get; set; } = [];
    public List<Subscription> Subscriptions { get; } = [];
    public bool PortfolioInPercentage { get; set; } = true;
    public bool PortfolioHistoric { get; set; }
    public ZalriFen.Frontend.Shared.Modules.Investments.Enums.PortfolioItemType PortfolioItemType { get; set; }
    /// <summary>Paid today, to check the daily limit.</summary>
    public Dictionary<DateTime, decimal> PaidPerDay { get; } = new();

    public decimal RemainingToday => DailyLimit - PaidPerDay.GetValueOrDefault(DateTime.Today);
}

/// <summary>A subscription (user account): what one customer manages, privately or for a company.</summary>
public class Subscription
{
    public string Number { get; init; }
    public string Name { get; init; }
    public UserAccountType Type { get; init; }
    public Customer Holder { get; init; }
    /// <summary>The installation number of the last letter, until a device is enrolled with it.</summary>
    public string InstallationNumber { get; set; }
    public List<Account> Accounts { get; } = [];
    public List<Card> Cards { get; } = [];
    public List<BeneficiaryModel> Beneficiaries { get; } = [];
    public List<StoredTransferModel> StoredTransfers { get; } = [];
    public List<RecurringTransferModel> RecurringTransfers { get; } = [];
    public List<DirectDebitModel> DirectDebits { get; } = [];
    public List<DocumentDetailInfoModel> Documents { get; } = [];
    public List<Message> Messages { get; } = [];
    public List<PaymentFile> PaymentFiles { get; } = [];
    public List<Consent> Consents { get; } = [];
    public List<Investment> Investments { get; } = [];
    public List<string> FavoriteAccounts { get; } = [];
    public List<string> FavoriteCards { get; } = [];
    public List<string> FavoriteInvestments { get; } = [];
    public string FavoritePaymentCard { get; set; }
    public List<ZalriFen.Frontend.Shared.Modules.BankSwitch.Models.BankSwitchOverviewModel> BankSwitches { get; } = [];
    public List<ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models.BankAccountCreationModel> AccountCreations { get; } = [];
    public HashSet<string> ReadAnnouncements { get; } = [];
}

/// <summary>A device enrolled for a customer: its key pair's public half, the private half as the device sent it
/// (encrypted with a key of the PIN), and the installation file the device keeps.</summary>
public class Installation
{
    public string Id { get; init; }
    public Customer Customer { get; init; }
    public string FileName { get; set; }

    /// <summary>The installation file's name: the id in padded Base64 ('/' as '-', a file name holds none), between
    /// "inst_" and the version, the part the app's biometric store keys the PIN on.</summary>
    public static string FileNameOf(string id, int version) => $"inst_{Convert.ToBase64String(Convert.FromHexString(id)).Replace('/', '-')}_v{version}";

    public byte[] Contents { get; set; }
    public string PublicKey { get; init; }
    public string EncryptedPrivateKey { get; set; }
    public string DeviceId { get; init; }
    public string DeviceModel { get; init; }
    public LoginUserStatus Status { get; set; } = LoginUserStatus.Actief;
    public int WrongSignatures { get; set; }
    public bool BiometricsEnabled { get; set; }
    public DateTime LastLogin { get; set; }
    /// <summary>The log-in challenge last given.</summary>
    public string Challenge { get; set; }
    public string InstallationNumber { get; init; }

    public bool Verifies(string challenge, string signatureBase64)
    {
        try
        {
            return challenge != null && signatureBase64 != null && Server.Security.For(Convert.FromBase64String(signatureBase64))
                .VerifySignature(Convert.FromBase64String(PublicKey).ImportPublicKey(), System.Text.Encoding.UTF8.GetBytes(challenge));
        }
        catch (Exception exception) when (exception is FormatException or CryptographicException or ArgumentException)
        {
            return false;
        }
    }

    public void Block()
    {
        Status = LoginUserStatus.Geblokeerd;
        Console.WriteLine($"[installation] {Customer.Name}: installation {Id} ({DeviceModel}) blocked");
    }
}

/// <summary>An enrolment under way: the codes checked, then the keys, then the customer's confirmation.</summary>
public class Registration
{
    public Subscription Subscription { get; init; }
    public ZalriFen.Frontend.Shared.Modules.Registration.Enums.RegistrationType Type { get; init; }
    public string InstallationNumber { get; init; }
    public string PublicKey { get; set; }
    public string EncryptedPrivateKey { get; set; }
    public string DeviceId { get; set; }
    public string DeviceModel { get; set; }
    public string ConfirmationCode { get; set; }
    public bool Confirmed { get; set; }
    public Installation Installation { get; set; }
}

public class Account
{
    public BankAccountModel Model { get; init; }
    public Subscription Subscription { get; init; }
    public List<Transaction> Transactions { get; } = [];
    /// <summary>Transfers with a later execution date, not yet booked.</summary>
    public List<ZalriFen.Frontend.Shared.Modules.Transactions.Models.TransactionInProgressModel> Scheduled { get; } = [];
    public DateTime OpeningDate { get; init; }
    public List<Statement> Statements { get; } = [];
    public decimal FiscalCeilingRaised { get; set; }
    public string Iban => Model.BankAccountNumberIban;

    public bool Is(string number) => number != null && (Iban == Banking.Plain(number) || Model.BankAccountNumberBban == Banking.Plain(number));
}

public class Transaction
{
    public string Id { get; init; } = Bank.NewId();
    public DateTime Date { get; init; }
    public decimal Amount { get; init; }
    public int Type { get; init; }
    public string TypeDescription { get; init; }
    public string CounterpartyName { get; init; }
    public string CounterpartyIban { get; init; }
    public string Statement { get; init; }
    public bool StatementIsOgm { get; init; }
    public int StatementNumber { get; set; }
    public bool InstantPayment { get; init; }
}

public class Statement
{
    public string Id { get; init; } = Bank.NewId();
    public int Year { get; init; }
    public int Number { get; init; }
    public DateTime Start { get; init; }
    public DateTime End { get; init; }
    public bool Downloaded { get; set; }
}

public class Card
{
    public CardInfoModel Model { get; init; }
    public Account Account { get; init; }
    public bool IsDebit => Model is DebitCardInfoModel;
    /// <summary>Balance shown on the payment page until hidden again.</summary>
    public bool ShowBalance { get; set; }
    public List<ZalriFen.Frontend.Shared.Modules.Cards.Models.EwlCreditCardExpensesInfoModel> Expenses { get; } = [];
}

public class Message
{
    public CommunicationMessageWebbankingModel Model { get; init; }
    public bool IsDocument { get; init; }
    public List<CommunicationMessageAttachmentModel> Attachments { get; init; } = [];
}

public class PaymentFile
{
    public PaymentFileModel Model { get; init; }
    public PaymentFileDetailModel Detail { get; init; }
    public Dictionary<string, List<PaymentFileTransactionModel>> Transactions { get; } = new();
    public int SignaturesNeeded { get; init; } = 1;
    public bool VerificationOfPayeeOptOut { get; set; }
}

public class Consent
{
    public int Id { get; init; }
    public string Identifier { get; init; }
    public string Provider { get; init; }
    public ZalriFen.Frontend.Shared.Modules.XS2A.Enums.ConsentType Type { get; init; }
    public List<string> Accounts { get; init; } = [];
    public ZalriFen.Frontend.Shared.Modules.XS2A.Models.XS2APaymentModel Payment { get; init; }
    public bool Granted { get; set; }
    public bool Cancelled { get; set; }
    public DateTime Created { get; init; } = DateTime.Now;
}

public class Investment
{
    public ZalriFen.Frontend.Shared.Modules.Investments.Models.InvestmentInfoModel Model { get; init; }
    public ZalriFen.Frontend.Shared.Modules.Investments.Models.PortfolioInfoModel Portfolio { get; init; }
}

public class ItsmeRequest
{
    public string Reference { get; init; }
    public string Url { get; init; }
    public string BackToApp { get; init; }
    public string Purpose { get; init; }
    public bool Confirmed { get; set; }
    public bool Refused { get; set; }
    public string NationalNumber { get; set; }
}

public class ShopPayment
{
    public string Id { get; init; }
    public string QrData { get; init; }
    public string Shop { get; init; }
    public string PayeeIban { get; init; }
    public decimal Amount { get; init; }
    public string Description { get; init; }
    public ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums.MobilePaymentStatus Status { get; set; }
    public ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums.MobilePaymentType Type { get; init; }
    public Customer Payer { get; set; }
    public DateTime? Paid { get; set; }
}

/// <summary>Account numbers: Belgian BBANs and IBANs with their check digits, and other countries' IBANs.</summary>
public static class Banking
{
    public const string BankCode = "735";
    public const string Bic = "GALVBEBB";

    public static string Plain(string number) => new string((number ?? string.Empty).Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();

    /// <summary>A Belgian BBAN from the bank's 10 digits: their remainder by 97 as check (97 for 0).</summary>
    public static string Bban(string tenDigits)
    {
        var check = (int)(long.Parse(tenDigits) % 97);
        return tenDigits + (check == 0 ? 97 : check).ToString("D2");
    }

    public static string IbanOf(string countryCode, string bban)
    {
        var check = 98 - Mod97(bban + countryCode + "00");
        return countryCode + check.ToString("D2") + bban;
    }

    public static bool IsValidIban(string number)
    {
        var iban = Plain(number);
        return iban.Length is >= 15 and <= 34 && char.IsLetter(iban[0]) && char.IsLetter(iban[1]) && char.IsDigit(iban[2]) && char.IsDigit(iban[3])
               && Mod97(iban[4..] + iban[..4]) == 1;
    }

    public static string Format(string iban) => string.Join(" ", Enumerable.Range(0, (Plain(iban).Length + 3) / 4).Select(i => Plain(iban).Substring(i * 4, Math.Min(4, Plain(iban).Length - i * 4))));

    /// <summary>The SEPA countries (IBAN prefixes) this bank transfers to as SEPA.</summary>
    public static readonly string[] SepaCountries = ["BE", "NL", "LU", "FR", "DE", "AT", "ES", "IT", "PT", "IE", "FI", "DK", "SE", "PL", "CZ", "GB", "CH", "NO"];

    public static bool IsSepa(string iban) => IsValidIban(iban) && SepaCountries.Contains(Plain(iban)[..2]);

    /// <summary>A Belgian structured statement: +++xxx/xxxx/xxxxx+++ whose last two digits check the first ten.</summary>
    public static bool IsStructuredStatement(string statement)
    {
        var digits = new string((statement ?? string.Empty).Where(char.IsDigit).ToArray());
        if (digits.Length != 12 || (statement ?? "").Any(c => char.IsLetter(c)))
        {
            return false;
        }

        var check = (int)(long.Parse(digits[..10]) % 97);
        return (check == 0 ? 97 : check) == int.Parse(digits[10..]);
    }

    private static int Mod97(string text)
    {
        var digits = string.Concat(text.Select(c => char.IsLetter(c) ? (c - 'A' + 10).ToString() : c.ToString()));
        return (int)(BigInteger.Parse(digits) % 97);
    }

    /// <summary>A Luhn check digit (installation numbers, card numbers).</summary>
    public static int Luhn(string digits)
    {
        var sum = 0;
        for (var i = 0; i < digits.Length; i++)
        {
            var digit = digits[digits.Length - 1 - i] - '0';
            if (i % 2 == 0)
            {
                digit *= 2;
                if (digit > 9) digit -= 9;
            }

            sum += digit;
        }

        return (10 - sum % 10) % 10;
    }
}

public partial class Bank
{
    public List<Customer> Customers { get; } = [];
    public List<Subscription> Subscriptions { get; } = [];
    public List<Installation> Installations { get; } = [];
    public List<Registration> Registrations { get; } = [];
    public List<OfficeInfoModel> Offices { get; } = [];
    public List<AnnouncementModel> Announcements { get; } = [];
    public Dictionary<string, ItsmeRequest> Itsme { get; } = new();
    public List<ShopPayment> ShopPayments { get; } = [];
    public List<ZalriFen.Frontend.Shared.Modules.OnBoarding.Models.ItsMeUserInfoModel> ItsmeIdentities { get; } = [];
    public List<Prospect> Prospects { get; } = [];
    private int _nextAccount = 100;
    private int _nextConsent = 1;

    public static string NewId() => Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();

    public T Locked<T>(Func<T> work)
    {
        lock (this)
        {
            return work();
        }
    }

    public IEnumerable<Account> AllAccounts => Subscriptions.SelectMany(subscription => subscription.Accounts);

    public Account FindAccount(string number) => AllAccounts.FirstOrDefault(account => account.Is(number));

    public Installation FindInstallation(byte[] contents) => contents == null ? null : Installations.FirstOrDefault(installation => installation.Contents.AsSpan().SequenceEqual(contents));

    /// <summary>A new account of the bank, numbered in order.</summary>
    public Account OpenAccount(Subscription subscription, BankAccountCategory category, int typeCode, string typeDescription, decimal balance, params BankAccountAccessRight[] rights)
    {
        var bban = Banking.Bban(Banking.BankCode + (_nextAccount++).ToString("D7"));
        var account = new Account
        {
            Subscription = subscription,
            OpeningDate = DateTime.Today.AddYears(-3),
            Model = new BankAccountModel
            {
                BankAccountNumberBban = bban,
                BankAccountNumberIban = Banking.IbanOf("BE", bban),
                Category = category, TypeCode = typeCode, TypeDescription = typeDescription, Name = typeDescription,
                NameHolder = subscription.Type == UserAccountType.Professional ? subscription.Name : subscription.Holder.Name,
                Balance = balance, BalanceDate = DateTime.Now, IsUserDescriptionModifiable = true, IsBankAccountHolder = true,
                DebitLimit = category == BankAccountCategory.Checking ? 500 : 0, IsInvestmentAccount = category == BankAccountCategory.Investment,
                HashedIdOffice = subscription.Holder.OfficeId, CostNewDebitCard = 10, CostNewCreditCard = 25,
                AccessRights = rights.ToList()
            }
        };
        subscription.Accounts.Add(account);
        return account;
    }

    /// <summary>
    /// Books a payment from an account of the bank: debited at once (refused above the balance and debit limit),
    /// credited to the receiver when the receiver banks here too.
    /// </summary>
    public Transaction Book(Account from, string toIban, string toName, decimal amount, string statement, bool statementIsOgm = false, int type = 1, string typeDescription = "Transfer", bool instant = false)
    {
        if (amount <= 0)
        {
            throw new ActionRefusedException("The amount must be more than zero.");
        }

        if (from.Model.Balance + from.Model.DebitLimit < amount)
        {
            throw new ActionRefusedException($"The balance of {Banking.Format(from.Iban)} is not enough.");
        }

        from.Model.Balance -= amount;
        from.Model.BalanceDate = DateTime.Now;
        var debit = new Transaction
        {
            Date = DateTime.Now, Amount = -amount, Type = type, TypeDescription = typeDescription, CounterpartyIban = Banking.Plain(toIban), CounterpartyName = toName,
            Statement = statement, StatementIsOgm = statementIsOgm, InstantPayment = instant
        };
        from.Transactions.Insert(0, debit);

        if (FindAccount(toIban) is { } to && to != from)
        {
            to.Model.Balance += amount;
            to.Model.BalanceDate = DateTime.Now;
            to.Transactions.Insert(0, new Transaction
            {
                Date = DateTime.Now, Amount = amount, Type = 4, TypeDescription = "Incoming transfer", CounterpartyIban = from.Iban, CounterpartyName = from.Model.NameHolder,
                Statement = statement, StatementIsOgm = statementIsOgm, InstantPayment = instant
            });
        }

        Console.WriteLine($"[booking] {amount:0.00} EUR from {Banking.Format(from.Iban)} to {Banking.Format(toIban)} ({toName}): {statement}");
        return debit;
    }

    /// <summary>Counts a payment of the customer against the daily limit (refused past it).</summary>
    public void UseDailyLimit(Customer customer, decimal amount)
    {
        if (amount > customer.RemainingToday)
        {
            throw new ActionRefusedException($"This exceeds your daily limit; {customer.RemainingToday:0.00} EUR remains today.");
        }

        customer.PaidPerDay[DateTime.Today] = customer.PaidPerDay.GetValueOrDefault(DateTime.Today) + amount;
    }

    /// <summary>Books the scheduled transfers and standing orders whose day has come.</summary>
    public void RunScheduled()
    {
        foreach (var subscription in Subscriptions)
        {
            foreach (var order in subscription.RecurringTransfers.Where(o => o.IsActive && o.IsNextExecutionAvailable))
            {
                while (order.IsNextExecutionAvailable && order.NextExecution.Date <= DateTime.Today)
                {
                    var from = subscription.Accounts.First(a => a.Is(order.ReferenceDebitAccountNumber));
                    var amount = order.AmountType == ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Enums.RecurringTransferAmount.AmountAbove
                        ? from.Model.Balance - (order.Amount ?? 0) : order.Amount ?? 0;
                    try
                    {
                        if (amount > 0)
                        {
                            Book(from, order.TransferCredit.BankAccountNumber, order.TransferCredit.Name, amount, order.Statement, typeDescription: "Standing order");
                        }
                    }
                    catch (ActionRefusedException refused)
                    {
                        Console.WriteLine($"[booking] standing order {order.Reference} not booked: {refused.Message}");
                    }

                    order.NextExecution = Controllers.Schedule.After(order.NextExecution, order.FrequencyType, order.FrequencyInterval, 1);
                    order.IsNextExecutionAvailable = order.NextExecution <= order.EndDate;
                }
            }
        }

        foreach (var account in AllAccounts.ToList())
        {
            foreach (var due in account.Scheduled.Where(item => item.ExecutionDate.Date <= DateTime.Today && item.Type == ZalriFen.Frontend.Shared.Modules.Transactions.Enum.TransactionInProgressType.WaitingForExecutionDate).ToList())
            {
                account.Scheduled.Remove(due);
                try
                {
                    Book(account, due.CreditBankAccountNumber, due.CreditName, due.Amount, due.TransactionMessage);
                }
                catch (ActionRefusedException refused)
                {
                    Console.WriteLine($"[booking] scheduled transfer {due.HashedID} not booked: {refused.Message}");
                }
            }
        }
    }

    /// <summary>A fresh installation number (10 digits and a Luhn digit) for the subscription, sent by letter.</summary>
    public void SendLetter(Subscription subscription)
    {
        var digits = RandomNumberGenerator.GetInt32(100_000_000, 1_000_000_000).ToString() + RandomNumberGenerator.GetInt32(0, 10);
        subscription.InstallationNumber = digits + Banking.Luhn(digits);
        Console.WriteLine($"[letter] {subscription.Holder.Name} ({subscription.Name}): subscription number {subscription.Number}, installation number {subscription.InstallationNumber}");
    }

    public void PrintLetters()
    {
        foreach (var subscription in Subscriptions)
        {
            Console.WriteLine($"[letter] {subscription.Holder.Name} ({subscription.Name}): subscription number {subscription.Number}, installation number {subscription.InstallationNumber}");
        }
    }

    /// <summary>Web banking: the customer confirms the code the app showed for the subscription's enrolment.</summary>
    public bool ConfirmRegistration(string subscriptionNumber, string code)
    {
        var registration = Registrations.LastOrDefault(r => r.Subscription.Number == Banking.Plain(subscriptionNumber) && r.ConfirmationCode != null && !r.Confirmed);
        if (registration == null || registration.ConfirmationCode != code?.Trim())
        {
            return false;
        }

        registration.Confirmed = true;
        Console.WriteLine($"[web banking] {registration.Subscription.Holder.Name} confirmed the enrolment of {registration.DeviceModel}");
        return true;
    }

    /// <summary>itsme asked to identify someone; it sends the user back to the app by the link of the app's way and action.</summary>
    public ItsmeRequest NewItsmeRequest(string purpose, string way, string action)
    {
        var reference = NewId();
        var request = new ItsmeRequest
        {
            Reference = reference, Purpose = purpose, Url = $"https://itsme.example/request/{reference}",
            BackToApp = $"https://sign.bank.example/mobileredirect/itsme/{way}/?referenceId={reference}&action={action}"
        };
        Itsme[reference] = request;
        Console.WriteLine($"[itsme] request {reference}: {purpose}");
        return request;
    }

    /// <summary>itsme: the person of the national number identifies (or refuses) for the request.</summary>
    public bool ConfirmItsme(string reference, string nationalNumber, bool refuse)
    {
        if (!Itsme.TryGetValue(reference ?? string.Empty, out var request))
        {
            return false;
        }

        request.Refused = refuse;
        request.Confirmed = !refuse;
        request.NationalNumber = nationalNumber;
        Console.WriteLine($"[itsme] request {reference} {(refuse ? "refused" : "confirmed by " + nationalNumber)}");
        Console.WriteLine($"[itsme] back to the app: {request.BackToApp}");
        return true;
    }

    /// <summary>A shop asks a Bancontact payment: the data of the QR code it shows.</summary>
    public string NewShopPayment(decimal amount, string shop)
    {
        var id = NewId();
        var payment = new ShopPayment
        {
            Id = id, Shop = shop, PayeeIban = Banking.IbanOf("BE", Banking.Bban("063" + (shop.Sum(c => (long)c) * 7919 % 10_000_000).ToString("D7"))), Amount = amount, Description = $"Purchase at {shop}", QrData = $"https://payconiq.example/pay/2/{id}",
            Type = ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums.MobilePaymentType.P2ME,
            Status = ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums.MobilePaymentStatus.RetrieveRequested
        };
        ShopPayments.Add(payment);
        Console.WriteLine($"[shop] {shop} asks {amount:0.00} EUR: QR {payment.QrData}");
        return payment.QrData;
    }

    /// <summary>The prospect becomes a customer: a private subscription with a checking account and a debit card; the letter with the activation codes goes out.</summary>
    public Subscription MakeCustomer(Prospect prospect)
    {
        var identity = prospect.Identity;
        var street = identity.Address?.StreetAddress ?? "";
        var customer = NewCustomer("c-" + NewId()[..8], identity.GivenName, identity.FamilyName, identity.NationalNumber, identity.BirthDate, prospect.Email,
            string.Join(' ', street.Split(' ').SkipLast(1)), street.Split(' ').LastOrDefault(), identity.Address?.PostalCode, identity.Address?.City, prospect.OfficeId);
        customer.Cellphone = prospect.Gsm;
        customer.CommunicationAnswers = prospect.Answers;
        var subscription = NewSubscription(customer, "7350000" + (Subscriptions.Count + 1).ToString("D2") + "1", customer.Name, UserAccountType.Private);
        var checking = OpenAccount(subscription, BankAccountCategory.Checking, 1, "Zichtrekening", 0, CheckingRights);
        NewDebitCard(subscription, checking, "6703" + Banking.BankCode + checking.Model.BankAccountNumberBban[3..10] + "0", "Bankkaart " + customer.FirstName);
        Console.WriteLine($"[onboarding] {customer.Name} is a customer now: {Banking.Format(checking.Iban)}");
        SendLetter(subscription);
        return subscription;
    }

    /// <summary>A third party provider asks consent: account information (ais) or a payment (pis) of the subscription's checking account.</summary>
    public string NewConsentRequest(string subscriptionNumber, string provider, string type)
    {
        var subscription = Subscriptions.FirstOrDefault(s => s.Number == Banking.Plain(subscriptionNumber));
        if (subscription == null || type is not ("ais" or "pis"))
        {
            return null;
        }

        var checking = subscription.Accounts.First(account => account.Model.Category == BankAccountCategory.Checking);
        var consent = new Consent
        {
            Id = _nextConsent++, Identifier = NewId(), Provider = provider,
            Type = type == "ais" ? ZalriFen.Frontend.Shared.Modules.XS2A.Enums.ConsentType.Ais : ZalriFen.Frontend.Shared.Modules.XS2A.Enums.ConsentType.Pis,
            Accounts = subscription.Accounts.Where(account => account.Model.Category is BankAccountCategory.Checking or BankAccountCategory.Saving).Select(account => account.Iban).ToList(),
            Payment = type == "pis" ? new ZalriFen.Frontend.Shared.Modules.XS2A.Models.XS2APaymentModel
            {
                CreditorBankAccountNumber = "NL91ABNA0417164300", CreditorName = provider + " merchant", DebtorBankAccountNumber = checking.Iban, DebtorName = checking.Model.NameHolder,
                ExecutionDate = DateTime.Today, InstructedAmount = 49.95m, InstructedCurrency = "EUR", Statement = "Order " + NewId()[..6], BankAccountTypeDescription = checking.Model.TypeDescription
            } : null
        };
        subscription.Consents.Add(consent);
        Console.WriteLine($"[tpp] {provider} asks {type} consent of {subscription.Number}: link https://tpp.api.bank.example/mobileredirect/xs2a/?scaSessionToken={consent.Identifier}");
        return consent.Identifier;
    }
}

/// <summary>A person becoming a customer (onboarding), followed until the bank created them.</summary>
public class Prospect
{
    public string Id { get; init; } = Bank.NewId();
    public ZalriFen.Frontend.Shared.Modules.OnBoarding.Models.ItsMeUserInfoModel Identity { get; init; }
    public string Email { get; init; }
    public string Gsm { get; init; }
    public string OfficeId { get; init; }
    public List<ZalriFen.Frontend.Shared.Modules.Settings.Models.AnswerModel> Answers { get; init; } = [];
    public int Polls { get; set; }
    public Subscription Subscription { get; set; }
}
