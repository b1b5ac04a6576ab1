// Stands in for the bank's mobile server: debit and credit cards (limits, use abroad, new cards, blocking and
// replacing a lost or stolen card, a new PIN), the credit card's expenses and statements.
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;
using ZalriFen.Frontend.Shared.Modules.Cards.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Requests;
using ZalriFen.Frontend.Shared.Modules.Cards.Responses;

namespace BankServer.Controllers;

public class CardsController(Server server, ServerSession session) : BankController(server, session), ICardsController
{
    /// <summary>The debit card limit packages: weekly at shops, weekly and daily at cash machines.</summary>
    public static readonly (DebitCardLimit Id, decimal Pos, decimal AtmWeekly, decimal AtmDaily)[] Packages =
        [(DebitCardLimit.Standaard, 2500, 1250, 650), (DebitCardLimit.Plus, 5000, 2500, 1000), (DebitCardLimit.Max, 10000, 5000, 2500)];

    /// <summary>The credit card limits the bank grants.</summary>
    public static readonly List<decimal> CreditLimits = [500, 1000, 2500, 5000];

    public Task<GetAllCardsResponse> GetAllCards(GetAllCardsRequest request)
    {
        var filter = request.CardsFilter;
        var cards = Subscription.Cards.Select(c => c.Model).Where(c =>
            (filter?.Pan == null || c.Pan == filter.Pan) && (filter?.BankAccountNumber == null || c.BankAccount.BankAccountNumberIban == Banking.Plain(filter.BankAccountNumber))
            && (filter?.CardTypes == null || !filter.CardTypes.Any() || filter.CardTypes.Contains(c.CardType)) && (filter?.IsActive == null || c.IsActive == filter.IsActive)
            && (filter?.ExpiryDateLowerLimit == null || c.ExpiryDate >= filter.ExpiryDateLowerLimit) && (filter?.ExpiryDateUpperLimit == null || c.ExpiryDate <= filter.ExpiryDateUpperLimit)).ToList();
        return Done(new GetAllCardsResponse
        {
            Cards = cards, CanRequestDebitCard = Subscription.Accounts.Any(a => a.Model.AccessRights.Contains(BankAccountAccessRight.RequestNewCard)),
            CanRequestCreditCard = Subscription.Accounts.Any(a => a.Model.AccessRights.Contains(BankAccountAccessRight.RequestNewCreditCard)), PhoneNumberCardStop = "+32 78 170 170",
            FavoritePaymentCard = Subscription.Cards.FirstOrDefault(c => c.Model.HashedId == Subscription.FavoritePaymentCard)?.Model
        });
    }

    public Task<GetConfigNewCardResponse> GetConfigNewCard(GetConfigNewCardRequest request) => Done(new GetConfigNewCardResponse
    {
        CreditCentralUrl = "https://bank.example/credit-register", IsNewDebetCardAllowed = true, IsNewCreditCardAllowed = true, TemporaryLimitDateFromConfigurable = true,
        MinDateRangeTemporaryLimit = DateTime.Today, MaxDateRangeTemporaryLimit = DateTime.Today.AddMonths(6), MinTemporaryLimitDurationDays = 1, MaxTemporaryLimitDurationMonths = 3
    });

    public Task<GetCreditCardExpensesResponse> GetCreditCardExpenses(GetCreditCardExpensesRequest request)
    {
        var card = Credit(request.CreditCardInfo?.Pan);
        var model = (CreditCardInfoModel)card.Model;
        var filter = request.Filter;
        return Done(new GetCreditCardExpensesResponse
        {
            ExpensesInfo = card.Expenses.Where(e => (filter?.Start == null || e.DateTransaction >= filter.Start) && (filter?.End == null || e.DateTransaction <= filter.End)
                                                      && (string.IsNullOrWhiteSpace(filter?.Description) || (e.Description ?? "").Contains(filter.Description, StringComparison.OrdinalIgnoreCase)))
                .Select(e => new CreditCardExpensesInfoModel
                {
                    DateTransaction = e.DateTransaction, DateProcessing = e.DateProcessing, Description = e.Description, Amount = e.AmountReconciliation,
                    UsageLimit = (int)model.PermanentUsageLimit, TempUsageLimit = (int)model.CurrentUsageLimit, DateExpensesStart = DateTime.Today.AddDays(1 - DateTime.Today.Day), DateExpensesEnd = DateTime.Today
                }).ToList()
        });
    }

    /// <summary>One statement a month, since the card's statements are available.</summary>
    public Task<GetCreditCardStatementsResponse> GetCreditCardStatements(GetCreditCardStatementsRequest request)
    {
        var model = (CreditCardInfoModel)Credit(request.CreditCardInfo?.Pan).Model;
        var first = model.CreditCardStatementAvailableSince ?? DateTime.Today;
        var infos = new List<CreditCardStatementInfoModel>();
        for (var date = new DateTime(first.Year, first.Month, 1).AddMonths(1); date <= DateTime.Today; date = date.AddMonths(1))
        {
            infos.Add(new CreditCardStatementInfoModel { HashedId = $"{model.HashedId}-{date:yyyyMM}", Date = date, Status = CreditCardStatementStatus.Available, WebserviceDownloadDate = date });
        }

        return Done(new GetCreditCardStatementsResponse { Status = CreditCardStatementStatus.Available, Infos = infos.OrderByDescending(i => i.Date).ToList() });
    }

    public Task<GetCreditCardStatementPdfResponse> GetCreditCardStatementPdf(GetCreditCardStatementPdfRequest request)
    {
        var card = Credit(request.CreditCardInfo?.Pan);
        if (request.HashedId?.StartsWith(card.Model.HashedId + "-") != true)
        {
            throw new ActionRefusedException("Unknown statement.");
        }

        var month = request.StatementDate;
        var expenses = card.Expenses.Where(e => e.DateTransaction < month && e.DateTransaction >= month.AddMonths(-1)).ToList();
        return Done(new GetCreditCardStatementPdfResponse
        {
            PdfFileName = $"visa_{month:yyyy_MM}.pdf", PdfByteArray = Bank.Pdf($"Credit card statement {month:MM/yyyy} of {card.Model.Name}: {expenses.Count} expenses, {expenses.Sum(e => e.AmountReconciliation):0.00} EUR")
        });
    }

    public Task<GetCreditCardBalanceAndTransactionResponse> GetCreditCardBalanceAndTransaction(GetCreditCardBalanceAndTransactionRequest request)
    {
        var card = Credit(request.CreditCardInfo?.Pan);
        var model = (CreditCardInfoModel)card.Model;
        var processed = card.Expenses.Where(e => e.TransactionType == EwlCreditCardTransactionType.Transaction).Sum(e => e.AmountReconciliation);
        var reserved = card.Expenses.Where(e => e.TransactionType == EwlCreditCardTransactionType.Reservation).Sum(e => e.AmountReconciliation);
        var limit = model.CurrentUsageLimitDateTill >= DateTime.Today ? model.CurrentUsageLimit : model.PermanentUsageLimit;
        return Done(new GetCreditCardBalanceAndTransactionResponse
        {
            BalanceInquiry = new EwlBalanceInquiryModel { ExpensesProcessed = processed, ExpensesReserved = reserved, AvailableBalance = limit - processed - reserved, UserLimit = limit, IsCreditCardTemporaryLimitUpdatePending = model.IsLimitUpdatePending },
            TransactionsInquiry = new EwlTransactionsInquiryModel { TransactionsAndAuthorizations = card.Expenses.OrderByDescending(e => e.DateTransaction).ToList() },
            TimeWithrawalData = DateTime.Now, IsLimitUpdatePending = model.IsLimitUpdatePending
        });
    }

    /// <summary>Use abroad: Europe only, or the whole world (for a period within the card's bounds).</summary>
    public Task<ModifyActivationMaestroRegionResponse> ModifyActivationMaestroRegion(ModifyActivationMaestroRegionRequest request)
    {
        var card = (DebitCardInfoModel)Debit(request.Pan).Model;
        if (request.ActivationMaestroRegion == ActivationMaestroRegion.Global)
        {
            var days = (request.ActivationMaestroGlobalEnd.Date - request.ActivationMaestroGlobalStart.Date).Days;
            if (request.ActivationMaestroGlobalStart.Date < card.ActivationMaestroGlobalMinStart.Date || request.ActivationMaestroGlobalStart.Date > card.ActivationMaestroGlobalMaxStart.Date
                || days < card.ActivationMaestroGlobalPeriodMin || days > card.ActivationMaestroGlobalPeriodMax)
            {
                return Done(new ModifyActivationMaestroRegionResponse { ResultCode = GeneralResultCode.Error, Message = Error($"Choose a period of {card.ActivationMaestroGlobalPeriodMin} to {card.ActivationMaestroGlobalPeriodMax} days starting within a year.") });
            }

            card.ActivationMaestroGlobalStart = request.ActivationMaestroGlobalStart.Date;
            card.ActivationMaestroGlobalEnd = request.ActivationMaestroGlobalEnd.Date;
        }

        card.ActivationMaestroRegion = request.ActivationMaestroRegion;
        return Done(new ModifyActivationMaestroRegionResponse());
    }

    public Task<GetDebitCardAvailableLimitsResponse> GetDebitCardAvailableLimits(GetDebitCardAvailableLimitsRequest request)
    {
        var card = (DebitCardInfoModel)Debit(request.Pan).Model;
        return Done(new GetDebitCardAvailableLimitsResponse
        {
            OptionsLimits = Packages.Select(p => new DebitCardAvailableLimitInfoModel
            {
                Id = p.Id, Name = p.Id.ToString(), WeeklyLimitPos = p.Pos, WithdrawWeeklyLimit = p.AtmWeekly, WithdrawDailyLimit = p.AtmDaily, IsSelected = card.WeeklyLimitPos == p.Pos,
                LimitsWarning = p.Id == DebitCardLimit.Max ? "Higher limits mean higher losses when the card is misused." : null
            }).ToList()
        });
    }

    public Task<ModifyDebitCardLimitsSignStartResponse> ModifyDebitCardLimitsSignStart(ModifyDebitCardLimitsSignStartRequest request)
    {
        var card = (DebitCardInfoModel)Debit(request.Pan).Model;
        var package = Packages.First(p => p.Id == request.LimitsId);
        return Done(StartSigning<ModifyDebitCardLimitsSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo, $"limits {package.Id} for card {card.Name}", _ =>
        {
            card.WeeklyLimitPos = package.Pos;
            card.WeeklyLimitAtm = package.AtmWeekly;
            card.DailyLimitAtm = package.AtmDaily;
            card.IsCustomLimit = package.Id != DebitCardLimit.Standaard;
        }));
    }

    public Task<ModifyDebitCardLimitsSignFinishResponse> ModifyDebitCardLimitsSignFinish(ModifyDebitCardLimitsSignFinishRequest request) =>
        Done(FinishSigning<ModifyDebitCardLimitsSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    /// <summary>A request without signature: it goes to the office, which contacts the customer.</summary>
    public Task<RequestNewDebitCardResponse> RequestNewDebitCard(RequestNewDebitCardRequest request)
    {
        var account = CardAccount(request.BankAccountNumber, BankAccountAccessRight.RequestNewCard);
        Console.WriteLine($"[office] {Customer.Name} asks a new debit card on {Banking.Format(account.Iban)}");
        return Done(new RequestNewDebitCardResponse { Message = Info("Your office will contact you about your new card.") });
    }

    public Task<RequestNewDebetCardSignStartResponse> RequestNewDebetCardSignStart(RequestNewDebetCardSignStartRequest request)
    {
        var account = CardAccount(request.BankAccountNumber, BankAccountAccessRight.RequestNewCard);
        return Done(StartSigning<RequestNewDebetCardSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo, $"new debit card on {Banking.Format(account.Iban)}", response =>
        {
            NewCard(account, null);
            ((RequestNewDebetCardSignFinishResponse)response).ConfirmationPageType = CardRequestConfirmationPageType.NewToCustomer;
        }));
    }

    public Task<RequestNewDebetCardSignFinishResponse> RequestNewDebetCardSignFinish(RequestNewDebetCardSignFinishRequest request) =>
        Done(FinishSigning<RequestNewDebetCardSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    /// <summary>Replacing a card: a lost or stolen one (or one at risk) is blocked at once; the new one goes to the customer.</summary>
    public Task<RequestRenewDebetCardSignStartResponse> RequestRenewDebetCardSignStart(RequestRenewDebetCardSignStartRequest request)
    {
        var card = Debit(request.CardNumber);
        return Done(StartSigning<RequestRenewDebetCardSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo, $"replace card {card.Model.Name} ({request.CardRenewalReason})",
            response => ((RequestRenewDebetCardSignFinishResponse)response).ConfirmationPageType = Replace(card, request.CardRenewalReason, request.CardRenewalWithRisk)));
    }

    public Task<RequestRenewDebetCardSignFinishResponse> RequestRenewDebetCardSignFinish(RequestRenewDebetCardSignFinishRequest request) =>
        Done(FinishSigning<RequestRenewDebetCardSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    public Task<RequestPinDebetCardSignStartResponse> RequestPinDebetCardSignStart(RequestPinDebetCardSignStartRequest request)
    {
        var card = Debit(request.CardNumber);
        return Done(StartSigning<RequestPinDebetCardSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo, $"new PIN for card {card.Model.Name}", _ => NewPin(card)));
    }

    public Task<RequestPinDebetCardSignFinishResponse> RequestPinDebetCardSignFinish(RequestPinDebetCardSignFinishRequest request) =>
        Done(FinishSigning<RequestPinDebetCardSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    /// <summary>The credit register check of the applications validated (done at once here).</summary>
    public Task<RequestCreditCardGetStatusValidationResponse> RequestCreditCardGetStatusValidation(RequestCreditCardGetStatusValidationRequest request)
    {
        var known = (request.HashedIds ?? []).All(id => Session.Validated.ContainsKey(id));
        return Done(new RequestCreditCardGetStatusValidationResponse
        {
            ResultCode = known && RegisterAllows() ? GetBecrisResultCode.BecrisCreationSuccess : GetBecrisResultCode.BecrisCreationError, ContinuePolling = false,
            Message = known && RegisterAllows() ? null : Error("The credit register does not allow a new credit card.")
        });
    }

    public Task<RequestNewCreditCardValidateResponse> RequestNewCreditCardValidate(RequestNewCreditCardValidateRequest request)
    {
        var account = CardAccount(request.BankAccountNumber, BankAccountAccessRight.RequestNewCreditCard);
        return Done(new RequestNewCreditCardValidateResponse { PermanentUsageLimitsCardApplicant = CreditLimits, HashedIds = [Check("new credit card on " + account.Iban)] });
    }

    public Task<RequestNewCreditCardGetConditionsResponse> RequestNewCreditCardGetConditions(RequestNewCreditCardGetConditionsRequest request)
    {
        CardAccount(request.BankAccountNumber, BankAccountAccessRight.RequestNewCreditCard);
        return Done(new RequestNewCreditCardGetConditionsResponse { Conditions = Conditions });
    }

    public Task<RequestNewCreditCardGetConditionPdfResponse> RequestNewCreditCardGetConditionPdf(RequestNewCreditCardGetConditionPdfRequest request)
    {
        var condition = Conditions.FirstOrDefault(c => c.HashedId == request.Condition?.HashedId) ?? throw new ActionRefusedException("Unknown condition.");
        return Done(new RequestNewCreditCardGetConditionPdfResponse { PdfFileName = condition.HashedId + ".pdf", PdfByteArray = Bank.Pdf(condition.Description) });
    }

    public Task<RequestNewCreditCardSignStartResponse> RequestNewCreditCardSignStart(RequestNewCreditCardSignStartRequest request)
    {
        var account = CardAccount(request.BankAccountNumber, BankAccountAccessRight.RequestNewCreditCard);
        if (!CreditLimits.Contains(request.PermanentUsageLimit))
        {
            return Done(new RequestNewCreditCardSignStartResponse { ResultCode = ZalriFen.Frontend.Shared.Modules.Authentication.Enums.AuthenticationVerifyAction.Cancelled, Message = Error("Choose one of the limits offered.") });
        }

        return Done(StartSigning<RequestNewCreditCardSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo, $"new credit card with limit {request.PermanentUsageLimit:0}", response =>
        {
            var credit = Bank.OpenAccount(Subscription, BankAccountCategory.Credit, 60, "Kredietkaartrekening", 0, BankAccountAccessRight.BankAccountOverview, BankAccountAccessRight.CardsOverview);
            NewCard(credit, request.PermanentUsageLimit);
            ((RequestNewCreditCardSignFinishResponse)response).ConfirmationPageType = CardRequestConfirmationPageType.NewToCustomer;
            Console.WriteLine($"[card] {Customer.Name}: credit card paid from {Banking.Format(account.Iban)} requested");
        }));
    }

    public Task<RequestNewCreditCardSignFinishResponse> RequestNewCreditCardSignFinish(RequestNewCreditCardSignFinishRequest request) =>
        Done(FinishSigning<RequestNewCreditCardSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    public Task<RequestRenewCreditCardValidateResponse> RequestRenewCreditCardValidate(RequestRenewCreditCardValidateRequest request)
    {
        var card = Credit(request.CardNumber);
        return Done(card.Model.IsRenewalCardEnabled ? new RequestRenewCreditCardValidateResponse() : new RequestRenewCreditCardValidateResponse { Message = Error("This card cannot be replaced in the app.") });
    }

    public Task<RequestRenewCreditCardSignStartResponse> RequestRenewCreditCardSignStart(RequestRenewCreditCardSignStartRequest request)
    {
        var card = Credit(request.CardNumber);
        return Done(StartSigning<RequestRenewCreditCardSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo, $"replace card {card.Model.Name} ({request.CardRenewalReason})",
            response => ((RequestRenewCreditCardSignFinishResponse)response).ConfirmationPageType = Replace(card, request.CardRenewalReason, request.CardRenewalWithRisk)));
    }

    public Task<RequestRenewCreditCardSignFinishResponse> RequestRenewCreditCardSignFinish(RequestRenewCreditCardSignFinishRequest request) =>
        Done(FinishSigning<RequestRenewCreditCardSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    public Task<RequestPinCreditCardValidateResponse> RequestPinCreditCardValidate(RequestPinCreditCardValidateRequest request)
    {
        var card = Credit(request.CardNumber);
        return Done(card.Model.IsRenewalPinEnabled ? new RequestPinCreditCardValidateResponse() : new RequestPinCreditCardValidateResponse { Message = Error("A new PIN for this card is asked at the office.") });
    }

    public Task<RequestPinCreditCardSignStartResponse> RequestPinCreditCardSignStart(RequestPinCreditCardSignStartRequest request)
    {
        var card = Credit(request.CardNumber);
        return Done(StartSigning<RequestPinCreditCardSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo, $"new PIN for card {card.Model.Name}", _ => NewPin(card)));
    }

    public Task<RequestPinCreditCardSignFinishResponse> RequestPinCreditCardSignFinish(RequestPinCreditCardSignFinishRequest request) =>
        Done(FinishSigning<RequestPinCreditCardSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    public Task<ModifyCreditCardPermanentLimitValidateResponse> ModifyCreditCardPermanentLimitValidate(ModifyCreditCardPermanentLimitValidateRequest request)
    {
        var card = Credit(request.CardNumber);
        return Done(new ModifyCreditCardPermanentLimitValidateResponse { UsageLimitsCardApplicant = CreditLimits, HashedIds = [Check("permanent limit of " + card.Model.Pan)] });
    }

    public Task<ModifyCreditCardTemporaryLimitValidateResponse> ModifyCreditCardTemporaryLimitValidate(ModifyCreditCardTemporaryLimitValidateRequest request)
    {
        var card = (CreditCardInfoModel)Credit(request.CardNumber).Model;
        return Done(new ModifyCreditCardTemporaryLimitValidateResponse { UsageLimitsCardApplicant = CreditLimits.Where(l => l > card.PermanentUsageLimit).ToList(), HashedIds = [Check("temporary limit of " + card.Pan)] });
    }

    public Task<ModifyCreditCardPermanentLimitSignStartResponse> ModifyCreditCardPermanentLimitSignStart(ModifyCreditCardPermanentLimitSignStartRequest request)
    {
        var card = (CreditCardInfoModel)Credit(request.CardNumber).Model;
        if (!CreditLimits.Contains(request.PermanentUsageLimit))
        {
            return Done(new ModifyCreditCardPermanentLimitSignStartResponse { ResultCode = ZalriFen.Frontend.Shared.Modules.Authentication.Enums.AuthenticationVerifyAction.Cancelled, Message = Error("Choose one of the limits offered.") });
        }

        return Done(StartSigning<ModifyCreditCardPermanentLimitSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo, $"limit {request.PermanentUsageLimit:0} for {card.Name}", _ =>
        {
            card.PermanentUsageLimit = request.PermanentUsageLimit;
            if (card.CurrentUsageLimitDateTill < DateTime.Today || card.CurrentUsageLimit < card.PermanentUsageLimit)
            {
                card.CurrentUsageLimit = card.PermanentUsageLimit;
            }
        }));
    }

    public Task<ModifyCreditCardTemporaryLimitSignStartResponse> ModifyCreditCardTemporaryLimitSignStart(ModifyCreditCardTemporaryLimitSignStartRequest request)
    {
        var card = (CreditCardInfoModel)Credit(request.CardNumber).Model;
        var from = request.TemporaryUsageLimitDateFrom.Date;
        var till = request.TemporaryUsageLimitDateTill.Date;
        if (request.TemporaryUsageLimit <= card.PermanentUsageLimit || !CreditLimits.Contains(request.TemporaryUsageLimit) || from < DateTime.Today || till < from.AddDays(1) || till > from.AddMonths(3))
        {
            return Done(new ModifyCreditCardTemporaryLimitSignStartResponse { ResultCode = ZalriFen.Frontend.Shared.Modules.Authentication.Enums.AuthenticationVerifyAction.Cancelled, Message = Error("A temporary limit is higher than the permanent one, for a day up to three months.") });
        }

        return Done(StartSigning<ModifyCreditCardTemporaryLimitSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo, $"temporary limit {request.TemporaryUsageLimit:0} for {card.Name}", _ =>
        {
            card.CurrentUsageLimit = request.TemporaryUsageLimit;
            card.CurrentUsageLimitDateTill = till;
            card.CurrentUsageLimitDescription = $"Temporary until {till:dd/MM/yyyy}";
        }));
    }

    public Task<ModifyCreditCardPermanentLimitSignFinishResponse> ModifyCreditCardPermanentLimitSignFinish(ModifyCreditCardPermanentLimitSignFinishRequest request) =>
        Done(FinishSigning<ModifyCreditCardPermanentLimitSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    public Task<ModifyCreditCardTemporaryLimitSignFinishResponse> ModifyCreditCardTemporaryLimitSignFinish(ModifyCreditCardTemporaryLimitSignFinishRequest request) =>
        Done(FinishSigning<ModifyCreditCardTemporaryLimitSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    private static readonly List<ConditionModel> Conditions =
    [
        new() { HashedId = "visa-terms", Description = "Terms of the Visa card", IsRequired = true, MimeType = "application/pdf", FileSize = 2048 },
        new() { HashedId = "visa-rates", Description = "Rates and costs", IsRequired = false, MimeType = "application/pdf", FileSize = 1024 }
    ];

    private Card Debit(string pan) => Subscription.Cards.FirstOrDefault(c => c.IsDebit && c.Model.Pan == pan) ?? throw new ActionRefusedException("Unknown debit card.");

    private Card Credit(string pan) => Subscription.Cards.FirstOrDefault(c => !c.IsDebit && c.Model.Pan == pan) ?? throw new ActionRefusedException("Unknown credit card.");

    private Account CardAccount(string number, BankAccountAccessRight right)
    {
        var account = OwnAccount(number);
        return account.Model.AccessRights.Contains(right) ? account : throw new ActionRefusedException("No card can be asked on this account.");
    }

    private string Check(string what)
    {
        var id = Bank.NewId();
        Session.Validated[id] = what;
        return id;
    }

    /// <summary>The credit register allows a card while the customer's loans stay below a quarter million.</summary>
    private bool RegisterAllows() => -Subscription.Accounts.Where(a => a.Model.Category == BankAccountCategory.Loan).Sum(a => a.Model.Balance) < 250_000;

    /// <summary>A new card on the account, sent to the customer (not active until received).</summary>
    private Card NewCard(Account account, decimal? creditLimit)
    {
        var digits = (creditLimit == null ? "6703" : "4871") + Banking.BankCode + Random.Shared.NextInt64(10_000_000, 99_999_999);
        var pan = digits + Banking.Luhn(digits);
        CardInfoModel model = creditLimit == null
            ? new DebitCardInfoModel
            {
                CardNumber = pan, CardType = CardType.DebitSelvezoCard, Type = "Bancontact/Maestro", Group = "Debit", WeeklyLimitPos = Packages[0].Pos, WeeklyLimitAtm = Packages[0].AtmWeekly,
                DailyLimitAtm = Packages[0].AtmDaily, Functions = ["Bancontact", "Maestro", "Contactless"], ActivationMaestroRegion = ActivationMaestroRegion.Europe, IsActivationMaestroRegionModifiable = true,
                ActivationMaestroGlobalPeriodMin = 1, ActivationMaestroGlobalPeriodMax = 365, ActivationMaestroGlobalMinStart = DateTime.Today, ActivationMaestroGlobalMaxStart = DateTime.Today.AddYears(1)
            }
            : new CreditCardInfoModel
            {
                CardType = CardType.CreditVisa, Type = "Visa", Group = "Credit", CardBankAccountNumber = account.Iban, PermanentUsageLimit = creditLimit.Value, CurrentUsageLimit = creditLimit.Value,
                CurrentRemainingUsageLimit = creditLimit.Value, CurrentUsageLimitDateTill = DateTime.Today.AddYears(1), IsElectronicDeliveryMethod = true, CreditCardStatementAvailableSince = DateTime.Today
            };
        model.Pan = pan;
        model.PanSequenceNumber = 1;
        model.ExpiryDate = DateTime.Today.AddYears(creditLimit == null ? 5 : 3);
        model.Name = (creditLimit == null ? "Bankkaart " : "Visa ") + Customer.FirstName;
        model.IsActive = false;
        model.CardState = CardState.Requested;
        model.BankAccount = account.Model;
        model.HashedId = Bank.NewId();
        model.IsLimitModifiable = model.IsDetailsEnabled = model.IsRenewalCardEnabled = model.IsRenewalPinEnabled = true;
        model.CostsRenewalCard = creditLimit == null ? 10 : 25;
        model.CostsRenewalPin = 5;
        model.HashedIdOffice = Customer.OfficeId;
        var card = new Card { Model = model, Account = account };
        Subscription.Cards.Add(card);
        Console.WriteLine($"[letter] {Customer.Name}: new card {pan} is sent to {Customer.Street} {Customer.StreetNumber}, {Customer.ZipCode} {Customer.City}");
        return card;
    }

    /// <summary>A card lost, stolen or at risk is blocked at once; a replacement card is sent.</summary>
    private CardRequestConfirmationPageType Replace(Card card, CardRenewalReason reason, bool withRisk)
    {
        var block = withRisk || reason is CardRenewalReason.Lost or CardRenewalReason.Stolen;
        if (block)
        {
            card.Model.IsActive = false;
            card.Model.CardState = CardState.Blocked;
            Console.WriteLine($"[card] {Customer.Name}: card {card.Model.Pan} blocked ({reason})");
        }

        var replacement = NewCard(card.Account, (card.Model as CreditCardInfoModel)?.PermanentUsageLimit);
        replacement.Model.PanSequenceNumber = card.Model.PanSequenceNumber + 1;
        return block ? CardRequestConfirmationPageType.WithRiskBlockAndNewToCustomer : CardRequestConfirmationPageType.NoRiskRenewToCustomer;
    }

    private void NewPin(Card card) => Console.WriteLine($"[letter] {Customer.Name}: a new PIN for card {card.Model.Pan} is sent to {Customer.Street} {Customer.StreetNumber}, {Customer.ZipCode} {Customer.City}");
}
