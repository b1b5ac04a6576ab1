// Stands in for the bank's mobile server: the bank's data at start. Two customers: Ana Peeters (one private
// subscription) and Bart Claes (a private one and one for his company, with payment files), their accounts with
// some months of movements, cards, payees, standing orders, direct debits, documents, messages, investments; the
// offices, the announcements, and what itsme knows of these two and of Lotte Maes, who is no customer yet.
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Enums;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using ZalriFen.Frontend.Shared.Modules.Communication.Enums;
using ZalriFen.Frontend.Shared.Modules.Communication.Models;
using ZalriFen.Frontend.Shared.Modules.Contact.Enums;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Enums;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Models;
using ZalriFen.Frontend.Shared.Modules.Documents.Enums;
using ZalriFen.Frontend.Shared.Modules.Documents.Models;
using ZalriFen.Frontend.Shared.Modules.Investments.Models;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Models;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Enums;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Enums;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.Transfers.Enums;
using ZalriFen.Frontend.Shared.Modules.UserAccount.Enums;
using Right = ZalriFen.Frontend.Shared.Modules.BankAccount.Enums.BankAccountAccessRight;

namespace BankServer;

public partial class Bank
{
    public static readonly Right[] CheckingRights =
    [
        Right.BankAccountOverview, Right.Transactions, Right.TransactionsInProgress, Right.TransferDebit, Right.TransferCredit, Right.TransferRecurringOverview,
        Right.TransferDebitRecurring, Right.TransferCreditRecurring, Right.DirectDebit, Right.CardsOverview, Right.Statements, Right.BankAccountDetails,
        Right.ConsentsOverview, Right.TransferDebitQr, Right.ShareBankAccountDetails, Right.RequestNewCard, Right.BankSwitchToPermitted, Right.RequestNewCreditCard
    ];

    public static readonly Right[] SavingRights =
    [
        Right.BankAccountOverview, Right.Transactions, Right.TransactionsInProgress, Right.TransferDebit, Right.TransferCredit, Right.Statements,
        Right.BankAccountDetails, Right.ConsentsOverview, Right.BankSwitchToPermitted
    ];

    public Bank()
    {
        Offices.AddRange([
            Office("ghent", "Gent Kouter", "Kouter", "12", "9000", "Gent", "Els De Smet"),
            Office("antwerp", "Antwerpen Meir", "Meir", "84", "2000", "Antwerpen", "Tom Wouters"),
            Office("brussels", "Brussel Louiza", "Louizalaan", "210", "1050", "Brussel", "Sarah Dubois"),
            Office("leuven", "Leuven Ladeuze", "Ladeuzeplein", "3", "3000", "Leuven", "Pieter Goossens")
        ]);

        var ana = NewCustomer("c-ana", "Ana", "Peeters", "85071012345", new DateTime(1985, 7, 10), "ana.peeters@example.org", "Veldstraat", "20", "9000", "Gent", "ghent");
        var anaPrivate = NewSubscription(ana, "7350000101", "Ana Peeters", UserAccountType.Private);
        var anaChecking = OpenAccount(anaPrivate, BankAccountCategory.Checking, 1, "Zichtrekening", 2450.00m, CheckingRights);
        var anaSaving = OpenAccount(anaPrivate, BankAccountCategory.Saving, 20, "Spaarrekening", 10000.00m, SavingRights);
        var anaPension = OpenAccount(anaPrivate, BankAccountCategory.Pension, 30, "Pensioenspaarrekening", 6500.00m, Right.BankAccountOverview, Right.Transactions, Right.TransferCredit);
        anaPension.Transactions.Add(new Transaction { Date = new DateTime(DateTime.Today.Year, 1, 15), Amount = 500, Type = 4, TypeDescription = "Incoming transfer", CounterpartyName = ana.Name, Statement = "Pensioensparen" });
        var anaInvesting = OpenAccount(anaPrivate, BankAccountCategory.Investment, 40, "Effectenrekening", 320.50m, Right.BankAccountOverview, Right.Transactions, Right.InvestmentsOverviewObjectway);
        OpenAccount(anaPrivate, BankAccountCategory.Loan, 70, "Woonkrediet", -148250.00m, Right.BankAccountOverview);
        var anaCredit = OpenAccount(anaPrivate, BankAccountCategory.Credit, 60, "Kredietkaartrekening", 0m, Right.BankAccountOverview, Right.CardsOverview);
        History(anaChecking, "Claes Bakkerij BV", "Loon", 2850m);
        Scheduled(anaChecking, "BE71096123456769", "Jan Janssens", 75m, "Concert tickets", 5);
        anaSaving.Transactions.Add(new Transaction { Date = DateTime.Today.AddDays(-20), Amount = 250, Type = 4, TypeDescription = "Incoming transfer", CounterpartyIban = anaChecking.Iban, CounterpartyName = ana.Name, Statement = "Sparen" });
        anaSaving.FiscalCeilingRaised = 0;
        NewDebitCard(anaPrivate, anaChecking, "6703735000001012", "Bankkaart Ana");
        var anaVisa = NewCreditCard(anaPrivate, anaCredit, "4871735000002019", "Visa Ana", 2500m);
        anaVisa.Expenses.Add(new EwlCreditCardExpensesInfoModel { DateTransaction = DateTime.Today.AddDays(-3), DateProcessing = DateTime.Today.AddDays(-2), OriginalAmount = 84.20m, AmountReconciliation = 84.20m, OriginalCurrencyIso = "EUR", ReconciliationCurrencyIso = "EUR", BeneficiaryName = "Hotel Aurora", BeneficiaryCountry = "PT", Description = "Hotel Aurora Lisboa", TransactionType = ZalriFen.Frontend.Shared.Modules.Cards.Enums.EwlCreditCardTransactionType.Transaction });
        ((CreditCardInfoModel)anaVisa.Model).CurrentExpenses = 84.20m;
        anaPrivate.Beneficiaries.AddRange([
            Payee(1, "Jan Janssens", "BE71096123456769", "Gent", BeneficiarySigningStatus.SignedByUser),
            Payee(2, "Immo Kouter NV", "BE62510007547061", "Gent", BeneficiarySigningStatus.SignedByUser, "Huur"),
            Payee(3, "Marieke de Vries", "NL91ABNA0417164300", "Utrecht", BeneficiarySigningStatus.Unsigned, null, "NL")
        ]);
        anaPrivate.RecurringTransfers.Add(Standing(anaChecking, "BE62510007547061", "Immo Kouter NV", 850m, "Huur", 1));
        anaPrivate.DirectDebits.AddRange([
            Debit(anaChecking, "BE34ZZZ0403170701", "Luminus Energie", "Energie"),
            Debit(anaChecking, "BE25ZZZ0202239951", "Telco Belgium", "GSM")
        ]);
        anaPrivate.StoredTransfers.Add(Stored(anaChecking, "BE71096123456769", "Jan Janssens", 120m, "Terugbetaling weekend", StoredTransferOrigin.OnlineAtSelvezo));
        anaPrivate.Documents.AddRange([
            Document("Kredietaanbod renovatie", "Offer for a renovation loan of 25 000 EUR over 10 years", SignDocumentRequestStatus.Unsigned, ("Amount", "25 000,00 EUR"), ("Duration", "120 months")),
            Document("Wijziging tarieven", "New rates from the first of next month", SignDocumentRequestStatus.FullySigned)
        ]);
        anaPrivate.Messages.AddRange([
            Mail("Uw nieuwe bankkaart", "Your new bank card is on its way and arrives within 5 working days.", CommunicationMessageStatus.Unread),
            Mail("Afspraak kantoor Gent", "We confirm your appointment at our office Gent Kouter on Monday at 10:00.", CommunicationMessageStatus.Read),
            Mail("Jaaroverzicht", "Your yearly overview of costs and interest is attached.", CommunicationMessageStatus.Unread, true)
        ]);
        anaPrivate.Investments.Add(Portfolio(anaInvesting, "Portefeuille Ana",
            ("Galvelio Duurzaam Fonds", "BE0001234567", 42.5, 118.40m), ("Euro Stoxx 50 Tracker", "IE00B53L3W79", 30, 49.10m)));
        anaPrivate.Investments.Add(Portfolio(anaPension, "Pensioensparen"));
        anaPrivate.FavoriteAccounts.Add(anaChecking.Iban);

        var bart = NewCustomer("c-bart", "Bart", "Claes", "78021554321", new DateTime(1978, 2, 15), "bart.claes@example.org", "Meir", "101", "2000", "Antwerpen", "antwerp");
        var bartPrivate = NewSubscription(bart, "7350000202", "Bart Claes", UserAccountType.Private);
        var bartChecking = OpenAccount(bartPrivate, BankAccountCategory.Checking, 1, "Zichtrekening", 1320.75m, CheckingRights);
        History(bartChecking, "Claes Bakkerij BV", "Bezoldiging", 3100m);
        NewDebitCard(bartPrivate, bartChecking, "6703735000003016", "Bankkaart Bart");
        bartPrivate.Beneficiaries.Add(Payee(1, "Ana Peeters", anaChecking.Iban, "Gent", BeneficiarySigningStatus.SignedByUser));
        var bakery = NewSubscription(bart, "7350000303", "Claes Bakkerij BV", UserAccountType.Professional);
        var bakeryChecking = OpenAccount(bakery, BankAccountCategory.Checking, 2, "Zichtrekening Pro", 18450.00m, [.. CheckingRights, Right.TransferDebitSets]);
        History(bakeryChecking, "Horeca Groothandel NV", "Omzet", 5200m);
        NewDebitCard(bakery, bakeryChecking, "6703735000004014", "Bedrijfskaart Bart");
        bakery.Beneficiaries.Add(Payee(1, "Meelfabriek De Molen", "BE68539007547034", "Aalst", BeneficiarySigningStatus.SignedByUser));
        bakery.PaymentFiles.Add(PaymentFileOf(bakeryChecking, "Lonen " + DateTime.Today.ToString("MMMM"), ("Ana Peeters", anaChecking.Iban, 2850m), ("Jan Janssens", "BE71096123456769", 1975m)));
        bakery.PaymentFiles.Add(PaymentFileOf(bakeryChecking, "Leveranciers week " + System.Globalization.ISOWeek.GetWeekOfYear(DateTime.Today), ("Meelfabriek De Molen", "BE68539007547034", 1240.30m)));

        ItsmeIdentities.AddRange([
            Identity(ana.Name, "Ana", "Peeters", ana.NationalNumber, ana.BirthDate, "Veldstraat 20", "9000", "Gent"),
            Identity(bart.Name, "Bart", "Claes", bart.NationalNumber, bart.BirthDate, "Meir 101", "2000", "Antwerpen"),
            Identity("Lotte Maes", "Lotte", "Maes", "99120312388", new DateTime(1999, 12, 3), "Kortrijksesteenweg 5", "9000", "Gent"),
            Identity("Noor Maes", "Noor", "Maes", "12052012377", new DateTime(2012, 5, 20), "Kortrijksesteenweg 5", "9000", "Gent")
        ]);

        Announcements.AddRange([
            new AnnouncementModel { HashedId = NewId(), Title = "A savings account", Teaser = "Opened in the app in a few minutes.", Target = new AnnouncementTargetPage { Page = "AccountTypeSelectionPage" } },
            new AnnouncementModel { HashedId = NewId(), Title = "Instant payments", Teaser = "Your transfers arrive in seconds.", FullContent = "Switch on instant payments in your profile.", Target = new AnnouncementTargetPage { Page = "ProfileInstantPaymentPage" }, IsRemovable = true },
            new AnnouncementModel { HashedId = NewId(), Title = "Office hours", Teaser = "Our offices close earlier on Fridays.", FullContent = "From next month our offices close at 16:00 on Fridays.", IsRemovable = true }
        ]);
    }

    private Customer NewCustomer(string id, string firstName, string lastName, string nationalNumber, DateTime birthDate, string email, string street, string number, string zip, string city, string office)
    {
        var customer = new Customer
        {
            Id = id, FirstName = firstName, LastName = lastName, NationalNumber = nationalNumber, BirthDate = birthDate, Email = email,
            Cellphone = "+32470" + nationalNumber[..6], Street = street, StreetNumber = number, ZipCode = zip, City = city, OfficeId = office
        };
        Customers.Add(customer);
        return customer;
    }

    public Subscription NewSubscription(Customer holder, string tenDigits, string name, UserAccountType type)
    {
        var subscription = new Subscription { Number = Banking.Bban(tenDigits), Name = name, Type = type, Holder = holder };
        var digits = "9" + tenDigits[1..];
        subscription.InstallationNumber = digits + Banking.Luhn(digits);
        holder.Subscriptions.Add(subscription);
        Subscriptions.Add(subscription);
        return subscription;
    }

    /// <summary>Three months of movements: the monthly income and rent, shop and card payments.</summary>
    private static void History(Account account, string employer, string salaryStatement, decimal salary)
    {
        var shops = new[] { ("Delhaize", 64.35m), ("Colruyt", 92.10m), ("Bakkerij Claes", 12.40m), ("NMBS", 23.80m), ("Apotheek", 18.95m) };
        for (var month = 2; month >= 0; month--)
        {
            var start = DateTime.Today.AddMonths(-month).AddDays(-24);
            account.Transactions.Insert(0, new Transaction { Date = start, Amount = salary, Type = 4, TypeDescription = "Incoming transfer", CounterpartyName = employer, CounterpartyIban = "BE68539007547034", Statement = salaryStatement });
            account.Transactions.Insert(0, new Transaction { Date = start.AddDays(1), Amount = -850, Type = 1, TypeDescription = "Standing order", CounterpartyName = "Immo Kouter NV", CounterpartyIban = "BE62510007547061", Statement = "Huur" });
            for (var i = 0; i < shops.Length; i++)
            {
                account.Transactions.Insert(0, new Transaction { Date = start.AddDays(3 + i * 4), Amount = -shops[i].Item2, Type = 2, TypeDescription = "Card payment", CounterpartyName = shops[i].Item1, Statement = "Bancontact " + shops[i].Item1 });
            }
        }

        var number = 0;
        foreach (var transaction in account.Transactions.OrderBy(t => t.Date))
        {
            transaction.StatementNumber = transaction.Date.Month + 100 * (number++ / 100);
        }

        for (var month = 3; month >= 1; month--)
        {
            var start = new DateTime(DateTime.Today.AddMonths(-month).Year, DateTime.Today.AddMonths(-month).Month, 1);
            account.Statements.Add(new Statement { Year = start.Year, Number = start.Month, Start = start, End = start.AddMonths(1).AddDays(-1) });
        }
    }

    private static void Scheduled(Account account, string iban, string name, decimal amount, string statement, int inDays) =>
        account.Scheduled.Add(new ZalriFen.Frontend.Shared.Modules.Transactions.Models.TransactionInProgressModel
        {
            HashedID = NewId(), Currency = "EUR", Amount = amount, Description = "Transfer to " + name, TransactionMessage = statement, TransactionType = 1,
            Type = ZalriFen.Frontend.Shared.Modules.Transactions.Enum.TransactionInProgressType.WaitingForExecutionDate,
            DebitBankAccountNumber = account.Iban, DebitBankAccountTypeDescription = account.Model.TypeDescription, DebitName = account.Model.NameHolder,
            CreditBankAccountNumber = iban, CreditName = name, ExecutionDate = DateTime.Today.AddDays(inDays), IsCancelable = true
        });

    private static Card NewDebitCard(Subscription subscription, Account account, string pan, string name)
    {
        var card = new Card
        {
            Account = account,
            Model = new DebitCardInfoModel
            {
                Pan = pan, PanSequenceNumber = 1, ExpiryDate = DateTime.Today.AddYears(3), Name = name, CardType = CardType.DebitSelvezoCard, IsActive = true,
                BankAccount = account.Model, IsLimitModifiable = true, IsDetailsEnabled = true, HashedId = NewId(), CardNumber = pan, Group = "Debit", Type = "Bancontact/Maestro",
                DailyLimitAtm = 650, WeeklyLimitAtm = 1250, WeeklyLimitPos = 2500, Functions = ["Bancontact", "Maestro", "Contactless"],
                ActivationMaestroRegion = ZalriFen.Frontend.Shared.Modules.Cards.Enums.ActivationMaestroRegion.Europe, IsActivationMaestroRegionModifiable = true,
                ActivationMaestroGlobalPeriodMin = 1, ActivationMaestroGlobalPeriodMax = 365, ActivationMaestroGlobalMinStart = DateTime.Today, ActivationMaestroGlobalMaxStart = DateTime.Today.AddYears(1),
                IsRenewalCardEnabled = true, CostsRenewalCard = 10, IsRenewalPinEnabled = true, CostsRenewalPin = 5, HashedIdOffice = subscription.Holder.OfficeId
            }
        };
        subscription.Cards.Add(card);
        return card;
    }

    private static Card NewCreditCard(Subscription subscription, Account account, string pan, string name, decimal limit)
    {
        var card = new Card
        {
            Account = account,
            Model = new CreditCardInfoModel
            {
                Pan = pan, PanSequenceNumber = 1, ExpiryDate = DateTime.Today.AddYears(2), Name = name, CardType = CardType.CreditVisa, IsActive = true, BankAccount = account.Model,
                IsLimitModifiable = true, IsDetailsEnabled = true, HashedId = NewId(), Group = "Credit", Type = "Visa", CardBankAccountNumber = account.Iban, IsElectronicDeliveryMethod = true,
                PermanentUsageLimit = limit, CurrentUsageLimit = limit, CurrentRemainingUsageLimit = limit, CurrentUsageLimitDateTill = DateTime.Today.AddYears(1),
                IsCreditCardStatementAvailable = true, CreditCardStatementAvailableSince = DateTime.Today.AddMonths(-1), IsRenewalCardEnabled = true, CostsRenewalCard = 25,
                IsRenewalPinEnabled = true, CostsRenewalPin = 5, HashedIdOffice = subscription.Holder.OfficeId
            }
        };
        subscription.Cards.Add(card);
        return card;
    }

    private static BeneficiaryModel Payee(int id, string name, string iban, string city, BeneficiarySigningStatus status, string statement = null, string country = "BE") => new()
    {
        Id = id, Index = name[..1].ToUpperInvariant(), BankAccountNumber = iban, Name = name, City = city, CountryIso = country, Country = country, DefaultStatement = statement,
        DefaultCurrencyIso = "EUR", IsSepa = true, IsIban = true, BeneficiarySigningStatus = status, DateSigned = DateTime.Today.AddMonths(-6), DateLastUsed = DateTime.Today.AddDays(-id * 7), TimesUsed = 4 - id
    };

    private static RecurringTransferModel Standing(Account account, string iban, string name, decimal amount, string statement, int day)
    {
        var start = DateTime.Today.AddYears(-1);
        return new RecurringTransferModel
        {
            Reference = 1, ReferenceDebitAccountNumber = account.Iban, ReferenceHashed = NewId(), AmountType = RecurringTransferAmount.Fixed, Amount = amount,
            TransferDebit = new TransferClientModel { BankAccountNumber = account.Iban, Name = account.Model.NameHolder, Type = account.Model.TypeDescription, Balance = account.Model.Balance, IsOwnBankAccount = true },
            TransferCredit = new TransferClientModel { BankAccountNumber = iban, Name = name, CountryIso = "BE" }, Statement = statement, Description = "Standing order to " + name,
            StartDate = new DateTime(start.Year, start.Month, day), EndDate = DateTime.MaxValue.Date, FrequencyType = RecurringTransferFrequency.Monthly, FrequencyInterval = 1,
            NextExecution = new DateTime(DateTime.Today.AddMonths(1).Year, DateTime.Today.AddMonths(1).Month, day), IsNextExecutionAvailable = true, IsActive = true, LastModification = start
        };
    }

    private static DirectDebitModel Debit(Account account, string creditorNumber, string creditorName, string reference) => new()
    {
        HashedId = NewId(), Number = reference + "-" + NewId()[..6], BankAccount = account.Model,
        Creditor = new CreditorModel { Number = creditorNumber, Name = creditorName, CountryName = "België", LanguageCode = "nl" },
        Status = DirectDebitStatus.Active, RefusalStatus = DirectDebitRefusalStatus.None, Type = DirectDebitType.European, MandateType = MandateType.Core,
        LastExecutionDate = DateTime.Today.AddDays(-12), CreationDate = DateTime.Today.AddYears(-2), IsRefusalModifiable = true, IsRefusalCancelModifiable = true
    };

    private static StoredTransferModel Stored(Account account, string iban, string name, decimal amount, string statement, StoredTransferOrigin origin) => new()
    {
        HashedId = NewId(), Status = StoredTransferStatus.Unsigned, Type = TransferType.Sepa, DateStatus = DateTime.Now.AddDays(-1), DateCreation = DateTime.Now.AddDays(-1),
        Amount = amount, Currency = "EUR", Statement = statement, ExecutionDate = DateTime.Today, Origin = origin, IsSigningAllowed = true,
        BankAccountDebit = new StoredTransferBankAccountModel { BankAccountNumber = account.Iban, Name = account.Model.NameHolder, BankAccountTypeDescription = account.Model.TypeDescription, Bic = Banking.Bic },
        BankAccountCredit = new StoredTransferBankAccountModel { BankAccountNumber = iban, Name = name, CountryIso = iban[..2] },
        SigningStatus = StoredTransferSigningStatus.UnsignedUserCanSign, Signatures = []
    };

    private static DocumentDetailInfoModel Document(string name, string description, SignDocumentRequestStatus status, params (string Label, string Value)[] details) => new()
    {
        HashedId = NewId(), CreationDate = DateTime.Today.AddDays(-4), Name = name, Description = description, SignDocumentRequestStatus = status,
        CanUserSign = status == SignDocumentRequestStatus.Unsigned, CanUserCancel = status == SignDocumentRequestStatus.Unsigned, SignDocuments = [],
        RequestDetails = details.ToDictionary(detail => detail.Label, detail => detail.Value),
        Attachments = [new DocumentAttachmentModel { HashedId = NewId(), MimeType = "application/pdf", Name = name + ".pdf", FileSize = Pdf(name).Length }]
    };

    private static Message Mail(string subject, string text, CommunicationMessageStatus status, bool isDocument = false)
    {
        var attachments = isDocument ? new List<CommunicationMessageAttachmentModel> { new() { AttachmentId = 1, AttachmentHashedId = NewId(), MimeType = "application/pdf", AttachmentName = subject + ".pdf", FileSize = Pdf(subject).Length } } : [];
        return new Message
        {
            IsDocument = isDocument, Attachments = attachments,
            Model = new CommunicationMessageWebbankingModel
            {
                HashedId = NewId(), ReferenceNumber = NewId()[..8], CreationDate = DateTime.Now.AddDays(-2), ValidFromDate = DateTime.Today.AddDays(-2), ValidTillDate = DateTime.Today.AddYears(1),
                Status = status, Sender = "Galvelio", Subject = subject, ContentHtml = $"<p>{System.Net.WebUtility.HtmlEncode(text)}</p>", AttachmentCount = attachments.Count
            }
        };
    }

    private static Investment Portfolio(Account account, string name, params (string Description, string Isin, double Amount, decimal Price)[] holdings)
    {
        var id = NewId();
        var number = "INV" + account.Model.BankAccountNumberBban[3..10];
        var holdingModels = holdings.Select(holding => new InvestmentHoldingInfoModel
        {
            Description = holding.Description, Isin = holding.Isin, Amount = holding.Amount, Price = holding.Price, PriceCurrency = "EUR", PriceDate = DateTime.Today.AddDays(-1),
            Value = Math.Round((decimal)holding.Amount * holding.Price, 2), ValueCurrency = "EUR", AveragePurchasePrice = Math.Round(holding.Price * 0.92m, 2),
            YtdPercentage = 4.1m, YtdProfitLoss = Math.Round((decimal)holding.Amount * holding.Price * 0.041m, 2), YtdProfitLossCurrency = "EUR",
            HistoricPercentage = 8.7m, HistoricProfitLoss = Math.Round((decimal)holding.Amount * holding.Price * 0.087m, 2), HistoricProfitLossCurrency = "EUR",
            BankAccountNumber = account.Iban, InvestmentNumber = number, InvestmentHashedId = id
        }).ToList();
        var value = holdingModels.Sum(holding => holding.Value) + account.Model.Balance;
        var bankAccount = new InvestmentBankAccountInfoModel
        {
            BankAccountNumber = account.Iban, BankAccountName = account.Model.Name, BankAccountTypeDescription = account.Model.TypeDescription, BankAccountCategory = account.Model.Category,
            BankAccountAccessRights = account.Model.AccessRights, NameHolder = account.Model.NameHolder, InvestmentNumber = number, InvestmentHashedId = id, ValuationDate = DateTime.Today,
            Balance = value, Currency = "EUR", IsBalanceSuccessfullyUpdated = true, Holdings = holdingModels, IsBankAccountUserDescriptionModifiable = true
        };
        var type = new InvestmentTypeModel { TypeId = 1, Description = "Beleggingsportefeuille" };
        return new Investment
        {
            Model = new InvestmentInfoModel
            {
                HashedId = id, InvestmentNumber = number, Name = name, TypeInfo = type, RiskInfo = "Dynamisch", Balance = value, Currency = "EUR", ValuationDate = DateTime.Today,
                BankAccounts = [bankAccount], YtdPercentage = 4.1m, HistoricPercentage = 8.7m, Mandates = [], IsSrd2MessageActiveForInvestmentType = true, IsSrd2MessageEnabled = true
            },
            Portfolio = new PortfolioInfoModel { HashedId = id, PortfolioNumber = number, Name = name, TypeInfo = type, RiskInfo = "Dynamisch", Balance = value, Currency = "EUR", ValuationDate = DateTime.Today, IsSrd2MessageEnabled = true, IsSrd2MessageActiveForInvestmentType = true }
        };
    }

    private static PaymentFile PaymentFileOf(Account account, string name, params (string Name, string Iban, decimal Amount)[] payments)
    {
        var subset = new PaymentFileSubsetModel
        {
            HashedId = NewId(), Name = name, Reference = NewId()[..8], DebitIban = account.Iban, ExecutionDate = DateTime.Today.AddDays(1), CountTransactions = payments.Length,
            SumTransactions = payments.Sum(p => p.Amount), SumTransactionsByCurrency = new() { ["EUR"] = payments.Sum(p => p.Amount) }, CanConsultTransactions = true,
            Type = PaymentFileType.Transfers, SubsetType = PaymentFileSubsetType.TransfersSepa, ProcessingType = PaymentFileProcessingType.Individual, Priority = PaymentFilePriority.Normal
        };
        var model = new PaymentFileModel
        {
            HashedId = NewId(), Name = name, Reference = subset.Reference, CountTransactions = payments.Length, SumTransactions = subset.SumTransactions,
            SumTransactionsByCurrency = subset.SumTransactionsByCurrency, Source = PaymentFileSource.OfpImport, IsRemovable = true, Type = PaymentFileType.Transfers,
            Status = PaymentFileStatus.Unsigned, SigningStatus = PaymentFileSigningStatus.CanSign, DateCreation = DateTime.Today.AddDays(-1), DateStatus = DateTime.Today.AddDays(-1),
            DateSigningStatus = DateTime.Today.AddDays(-1), UsernameCreation = account.Model.NameHolder
        };
        var file = new PaymentFile
        {
            Model = model,
            Detail = new PaymentFileDetailModel
            {
                HashedId = model.HashedId, IsSubsetTransactionsInfoAvailable = true, Signatures = [], Subsets = [subset],
                Validations = [new PaymentFileValidationModel { SequenceNumber = 1, Code = "OK", Description = "All account numbers checked", Type = PaymentFileValidationType.Info, ValidationDate = DateTime.Today }]
            }
        };
        file.Transactions[subset.HashedId] = payments.Select(p => new PaymentFileTransactionModel
        {
            HashedId = NewId(), End2EndID = NewId()[..10], Amount = p.Amount, Currency = "EUR", CreditBankAccountNumber = p.Iban, CreditName = p.Name, CreditCountryIso = p.Iban[..2],
            Statement = name, StatementType = PaymentFileStatementType.Free, TransactionStatus = PaymentFileTransactionStatus.Active, DateStatus = DateTime.Today.AddDays(-1),
            NameUserCreation = account.Model.NameHolder, DateUserCreation = DateTime.Today.AddDays(-1)
        }).ToList();
        return file;
    }

    private static ItsMeUserInfoModel Identity(string name, string givenName, string familyName, string nationalNumber, DateTime birthDate, string street, string zip, string city) => new()
    {
        Name = name, GivenName = givenName, FamilyName = familyName, NationalNumber = nationalNumber, BirthDate = birthDate, Language = "nl", Nationality = "BE", CityOfBirth = city,
        Email = $"{givenName.ToLowerInvariant()}.{familyName.ToLowerInvariant()}@example.org", IsEmailVerified = true, PhoneNumber = "+32470" + nationalNumber[..6], IsPhoneNumberVerified = true,
        Address = new ItsMeUserInfoAddressModel { StreetAddress = street, PostalCode = zip, City = city }
    };

    private static OfficeInfoModel Office(string id, string name, string street, string number, string zip, string city, string manager)
    {
        var hours = new List<OfficeOpeningHourModel> { new() { OpeningHour = TimeSpan.FromHours(9), ClosingHour = TimeSpan.FromHours(12.5) }, new() { OpeningHour = TimeSpan.FromHours(13.5), ClosingHour = TimeSpan.FromHours(17) } };
        return new OfficeInfoModel
        {
            HashedId = id, Name = name, OfficeType = OfficeType.OfficeSelvezo, AvailableServices = ["Daily banking", "Loans", "Investments"],
            ContactInfo = new OfficeContactInfoModel { Street = street, StreetNumber = number, ZipCode = zip, City = city, PhoneNumber = "+32 9 000 00 " + zip[..2], EmailAddress = id + "@bank.example", Contact = manager },
            OpeningDays = new OfficeOpeningDaysModel { Title = "Opening hours", OpeningDays = Enum.GetValues<DayOfWeek>().Where(day => day is not (DayOfWeek.Saturday or DayOfWeek.Sunday)).ToDictionary(day => day, _ => hours) },
            Staff = [new OfficeStaffModel { FirstName = manager.Split(' ')[0], Name = manager.Split(' ')[1] }]
        };
    }

    /// <summary>A one-page PDF holding the text: what the bank's documents, statements and attachments are made of.</summary>
    public static byte[] Pdf(string text)
    {
        var content = $"BT /F1 12 Tf 50 780 Td ({text.Replace("(", "[").Replace(")", "]")}) Tj ET";
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
            $"<< /Length {content.Length} >>\nstream\n{content}\nendstream", "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
        };
        var pdf = new System.Text.StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }

        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        offsets.ForEach(offset => pdf.Append($"{offset:D10} 00000 n \n"));
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return System.Text.Encoding.ASCII.GetBytes(pdf.ToString());
    }
}
