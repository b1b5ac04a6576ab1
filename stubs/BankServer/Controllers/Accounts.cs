// Stands in for the bank's mobile server: accounts, their movements (booked and scheduled) and statements.
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Requests;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Responses;
using ZalriFen.Frontend.Shared.Modules.Statements.Enums;
using ZalriFen.Frontend.Shared.Modules.Statements.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Statements.Models;
using ZalriFen.Frontend.Shared.Modules.Statements.Requests;
using ZalriFen.Frontend.Shared.Modules.Statements.Responses;
using ZalriFen.Frontend.Shared.Modules.Transactions.Enum;
using ZalriFen.Frontend.Shared.Modules.Transactions.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Transactions.Models;
using ZalriFen.Frontend.Shared.Modules.Transactions.Request;
using ZalriFen.Frontend.Shared.Modules.Transactions.Response;
using ZalriFen.Frontend.Shared.Modules.Transfers.Enums;
using ZalriFen.Frontend.Shared.Modules.Transfers.Models;

namespace BankServer.Controllers;

public class BankAccountController(Server server, ServerSession session) : BankController(server, session), IBankAccountController
{
    /// <summary>Pension savings: what may be deposited each year with tax relief, the standard and the raised ceiling.</summary>
    public const decimal StandardCeiling = 1020m, RaisedCeiling = 1310m;

    public Task<GetBankAccountsResponse> GetBankAccounts(GetBankAccountsRequest request)
    {
        Bank.RunScheduled();
        var accounts = Subscription.Accounts.Select(a => a.Model);
        accounts = request.InfoType switch
        {
            BankAccountInfoType.AllAccountsClosed or BankAccountInfoType.TransactionsClosedAccounts => [],
            BankAccountInfoType.TransferDebet or BankAccountInfoType.TransferOngoingDebet => accounts.Where(a => a.AccessRights.Contains(BankAccountAccessRight.TransferDebit)),
            BankAccountInfoType.TransferCredit or BankAccountInfoType.TransferOngoingCredit => accounts.Where(a => a.AccessRights.Contains(BankAccountAccessRight.TransferCredit)),
            BankAccountInfoType.DirectDebits => accounts.Where(a => a.AccessRights.Contains(BankAccountAccessRight.DirectDebit)),
            BankAccountInfoType.Statements => accounts.Where(a => a.AccessRights.Contains(BankAccountAccessRight.Statements)),
            BankAccountInfoType.LinkedCards => accounts.Where(a => a.AccessRights.Contains(BankAccountAccessRight.CardsOverview)),
            BankAccountInfoType.TransferDebetSets => accounts.Where(a => a.AccessRights.Contains(BankAccountAccessRight.TransferDebitSets)),
            BankAccountInfoType.TransactionsInvestments => accounts.Where(a => a.IsInvestmentAccount),
            _ => accounts
        };
        return Done(new GetBankAccountsResponse { BankAccounts = accounts.ToList() });
    }

    public Task<GetBankAccountDetailsResponse> GetBankAccountDetails(GetBankAccountDetailsRequest request)
    {
        var account = OwnAccount(request.BankAccountNumber);
        var holder = Subscription.Holder;
        return Done(new GetBankAccountDetailsResponse
        {
            BankAccount = account.Model, AvailableBalance = account.Model.Balance + account.Model.DebitLimit, OpeningDate = account.OpeningDate,
            StreetAndNumber = $"{holder.Street} {holder.StreetNumber}", PostalCode = holder.ZipCode, City = holder.City, Country = "België", CountryIso = "BE",
            ShowMandateHolders = true, MandateHolders = new() { [holder.Name] = "Holder" },
            Mandates = [new MandateModel { FirstName = holder.FirstName, LastName = holder.LastName, MandateDescription = "Holder", MandateCode = "T", DateMandateCreated = account.OpeningDate, IsNaturalPerson = true }],
            LastStatement = account.Statements.LastOrDefault() is { } last ? $"{last.Year}/{last.Number:D3}" : null
        });
    }

    public Task<ModifyBankAccountUserDescriptionResponse> ModifyBankAccountUserDescription(ModifyBankAccountUserDescriptionRequest request)
    {
        var account = OwnAccount(request.BankAccountNumber);
        if ((request.Description?.Length ?? 0) > 35)
        {
            return Done(new ModifyBankAccountUserDescriptionResponse { ResultCode = GeneralResultCode.Error, Message = Error("A name has at most 35 characters.") });
        }

        account.Model.UserDescription = string.IsNullOrWhiteSpace(request.Description) ? null : request.Description.Trim();
        return Done(new ModifyBankAccountUserDescriptionResponse());
    }

    public Task<GetFiscalInfoResponse> GetFiscalCeilingInfo(GetFiscalInfoRequest request)
    {
        var account = OwnAccount(request.BankAccountNumber);
        if (account.Model.Category != BankAccountCategory.Pension)
        {
            return Done(new GetFiscalInfoResponse { ResultCode = GeneralResultCode.Error, Message = Error("Only a pension savings account has a fiscal ceiling.") });
        }

        var ceiling = account.FiscalCeilingRaised > 0 ? account.FiscalCeilingRaised : StandardCeiling;
        var deposited = DepositedThisYear(account);
        return Done(new GetFiscalInfoResponse
        {
            CanEditFiscalCeiling = account.FiscalCeilingRaised == 0, ShowEditFiscalCeiling = true, StandardCeiling = StandardCeiling, RaisedCeiling = RaisedCeiling,
            FiscalCeilingOverviewInfo = $"Your ceiling this year is {ceiling:0.00} EUR.", FiscalCeilingStandardInfo = $"Standard: {StandardCeiling:0.00} EUR, 30% tax relief.",
            FiscalCeilingRaisedInfo = $"Raised: up to {RaisedCeiling:0.00} EUR, 25% tax relief.", AmountDepositedThisYear = deposited,
            MaximumAmountToBeDeposited = Math.Max(0, ceiling - deposited), ShowMaximumAmountToBeDeposited = true
        });
    }

    public Task<RaiseFiscalCeilingSignStartResponse> RaiseFiscalCeilingSignStart(RaiseFiscalCeilingSignStartRequest request)
    {
        var account = OwnAccount(request.BankAccountNumber);
        if (account.Model.Category != BankAccountCategory.Pension || request.RaisedFiscalCeilingAmount <= StandardCeiling || request.RaisedFiscalCeilingAmount > RaisedCeiling)
        {
            return Done(new RaiseFiscalCeilingSignStartResponse { ResultCode = ZalriFen.Frontend.Shared.Modules.Authentication.Enums.AuthenticationVerifyAction.Cancelled, Message = Error($"The ceiling can be raised above {StandardCeiling:0.00} up to {RaisedCeiling:0.00} EUR.") });
        }

        return Done(StartSigning<RaiseFiscalCeilingSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo,
            $"fiscal ceiling of {Banking.Format(account.Iban)} raised to {request.RaisedFiscalCeilingAmount:0.00}", _ => account.FiscalCeilingRaised = request.RaisedFiscalCeilingAmount));
    }

    public Task<RaiseFiscalCeilingSignFinishResponse> RaiseFiscalCeilingSignFinish(RaiseFiscalCeilingSignFinishRequest request) =>
        Done(FinishSigning<RaiseFiscalCeilingSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    private static decimal DepositedThisYear(Account account) => account.Transactions.Where(t => t.Amount > 0 && t.Date.Year == DateTime.Today.Year).Sum(t => t.Amount);
}

public class TransactionsController(Server server, ServerSession session) : BankController(server, session), ITransactionsController
{
    public const int PageSize = 20;

    public Task<GetTransactionsResponse> GetTransactions(GetTransactionsRequest request)
    {
        Bank.RunScheduled();
        var account = OwnAccount(request.BankAccountNumber);
        var filter = request.PagerFilter;
        var found = account.Transactions.Where(t =>
            (filter?.DateFrom == null || t.Date.Date >= filter.DateFrom.Value.Date) && (filter?.DateTo == null || t.Date.Date <= filter.DateTo.Value.Date)
            && (filter?.AmountFrom == null || Math.Abs(t.Amount) >= filter.AmountFrom) && (filter?.AmountTo == null || Math.Abs(t.Amount) <= filter.AmountTo)
            && (string.IsNullOrWhiteSpace(filter?.Statement) || $"{t.Statement} {t.CounterpartyName}".Contains(filter.Statement.Trim(), StringComparison.OrdinalIgnoreCase))
            && (filter?.FilterType is null or TransactionsFilterType.All || (filter.FilterType == TransactionsFilterType.Debit) == (t.Amount < 0)))
            .OrderByDescending(t => t.Date).ToList();
        var balance = account.Model.Balance;
        var balances = new Dictionary<Transaction, decimal>();
        foreach (var transaction in account.Transactions.OrderByDescending(t => t.Date))
        {
            balances[transaction] = balance;
            balance -= transaction.Amount;
        }

        var page = found.Skip(Math.Max(0, request.PagePosition) * PageSize).Take(PageSize).Select(t => (TransactionBaseModel)new TransactionStandardModel
        {
            HashedId = t.Id, DebitBankAccountNumber = t.Amount < 0 ? account.Iban : t.CounterpartyIban, TransactionType = t.Type, TransactionTypeDescription = t.TypeDescription,
            ReferenceNumber = t.Id[..8].ToUpperInvariant(), Amount = t.Amount, Currency = "EUR", StatementNumber = t.StatementNumber, DateStatement = t.Date.Date,
            DateTransactionDisplay = t.Date, DateTransactionConsolidated = t.Date.Date, DateTransaction = t.Date.Date, TransactionMessage = t.Statement,
            Description = t.Amount < 0 ? $"{t.TypeDescription} to {t.CounterpartyName}" : $"{t.TypeDescription} from {t.CounterpartyName}",
            BalanceAfterTransaction = balances[t], CreditBankAccountNumber = t.Amount < 0 ? t.CounterpartyIban : account.Iban, IsCreditBankAccountNumberIban = true,
            CreditName = t.Amount < 0 ? t.CounterpartyName : account.Model.NameHolder, DateCreation = t.Date
        }).ToList();
        return Done(new GetTransactionsResponse { Transactions = page, MoreAvailable = found.Count > (request.PagePosition + 1) * PageSize });
    }

    public Task<GetTransactionsInProgressResponse> GetTransactionsInProgress(GetTransactionsInProgressRequest request)
    {
        Bank.RunScheduled();
        var numbers = (request.BankAccountNumbers ?? []).Append(request.BankAccountNumber).Where(n => n != null).ToList();
        var accounts = numbers.Count == 0 ? Subscription.Accounts : numbers.Select(OwnAccount).ToList();
        return Done(new GetTransactionsInProgressResponse { Transactions = accounts.SelectMany(a => a.Scheduled).OrderBy(t => t.ExecutionDate).ToList() });
    }

    public Task<DeleteTransactionInProgressSignStartResponse> DeleteTransactionInProgressSignStart(DeleteTransactionInProgressSignStartRequest request)
    {
        var account = OwnAccount(request.BankAccountNumber);
        var scheduled = account.Scheduled.FirstOrDefault(t => t.HashedID == request.HashedId);
        if (scheduled?.IsCancelable != true)
        {
            return Done(new DeleteTransactionInProgressSignStartResponse { ResultCode = GeneralResultCode.Error, Message = Error("This payment can no longer be cancelled.") });
        }

        return Done(StartSigning<DeleteTransactionInProgressSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo,
            $"cancel {scheduled.Amount:0.00} EUR to {scheduled.CreditName} on {scheduled.ExecutionDate:d}", _ => account.Scheduled.Remove(scheduled)));
    }

    public Task<DeleteTransactionInProgressSignFinishResponse> DeleteTransactionInProgressSignFinish(DeleteTransactionInProgressSignFinishRequest request) =>
        Done(FinishSigning<DeleteTransactionInProgressSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    public Task<GetTransactionDetailResponse> GetTransactionDetail(GetTransactionDetailRequest request)
    {
        var account = OwnAccount(request.BankAccountNumber);
        var transaction = account.Transactions.FirstOrDefault(t => t.Id == request.TransactionHashedId) ?? throw new ActionRefusedException("Unknown movement.");
        var details = new List<TransactionDetailItemModel>
        {
            new() { Label = "Type", Value = transaction.TypeDescription }, new() { Label = "Date", Value = transaction.Date.ToString("dd/MM/yyyy HH:mm") },
            new() { Label = "Amount", Value = $"{transaction.Amount:0.00} EUR" }, new() { Label = transaction.Amount < 0 ? "To" : "From", Value = transaction.CounterpartyName },
            new() { Label = "Account", Value = transaction.CounterpartyIban == null ? "" : Banking.Format(transaction.CounterpartyIban) }, new() { Label = "Statement", Value = transaction.Statement }
        };
        var canRepeat = transaction.Amount < 0 && transaction.CounterpartyIban != null && Banking.IsSepa(transaction.CounterpartyIban);
        return Done(new GetTransactionDetailResponse
        {
            Details = details, IsSepaTransferEnabled = canRepeat, IsInstantPayment = transaction.InstantPayment,
            SepaTransferData = canRepeat ? new TransferSepaModel
            {
                Amount = -transaction.Amount, ExecutionDate = DateTime.Today, Statement = transaction.Statement, StatementIsOgm = transaction.StatementIsOgm,
                DebitIban = account.Iban, CreditIban = transaction.CounterpartyIban, CreditName = transaction.CounterpartyName, CreditCountryIso = transaction.CounterpartyIban[..2]
            } : null
        });
    }
}

/// <summary>
/// Statements: the movements since the last statement make the next one, once the app confirms it has it; past
/// statements stay downloadable.
/// </summary>
public class StatementsController(Server server, ServerSession session) : BankController(server, session), IStatementsController
{
    public Task<GetStatementsPdfResponse> GetStatementsPdf(GetStatementsPdfRequest request)
    {
        var account = OwnAccount(request.BankAccountNumber);
        var since = Since(account);
        var movements = account.Transactions.Where(t => t.Date > since).OrderBy(t => t.Date).ToList();
        var next = Next(account);
        return Done(new GetStatementsPdfResponse
        {
            PdfFileName = $"statement_{account.Model.BankAccountNumberBban}_{next.Year}_{next.Number:D3}.pdf",
            Statement = new StatementPdfInfoModel
            {
                DataAvailable = movements.Count > 0, StatementId = $"{account.Model.BankAccountNumberBban}:{next.Year}:{next.Number}",
                PdfByteArray = movements.Count == 0 ? null : Bank.Pdf($"Statement {next.Number} of {Banking.Format(account.Iban)}: {movements.Count} movements, balance {account.Model.Balance:0.00} EUR")
            }
        });
    }

    public Task<GetBankAccountStatementInfoResponse> GetBankAccountStatementInfo(GetBankAccountStatementInfoRequest request)
    {
        var accounts = (request.BankAccountNumbers ?? []).Select(OwnAccount).ToList();
        return Done(new GetBankAccountStatementInfoResponse
        {
            BankAccountStatementsInfo = accounts.Select(account => new BankAccountStatementInfoModel
            {
                BankAccountModel = account.Model, StatementMode = StatementMode.Electronic, DateSending = DateTime.Today.AddDays(1), DateSendingDescription = "Tomorrow",
                DateOldestTransfer = account.Transactions.Where(t => t.Date > Since(account)).Select(t => t.Date).DefaultIfEmpty(DateTime.Today).Min(),
                StatementsAvailable = account.Transactions.Any(t => t.Date > Since(account)), NewItemsInHistoryCount = account.Statements.Count(s => !s.Downloaded)
            }).ToList()
        });
    }

    public Task<ConfirmStatementDeliveredResponse> ConfirmStatementDelivered(ConfirmStatementDeliveredRequest request)
    {
        var parts = (request.StatementId ?? string.Empty).Split(':');
        var account = parts.Length == 3 ? OwnAccount(parts[0]) : throw new ActionRefusedException("Unknown statement.");
        var next = Next(account);
        if (request.PrintSuccessful && next.Year == int.Parse(parts[1]) && next.Number == int.Parse(parts[2]))
        {
            account.Statements.Add(new Statement { Year = next.Year, Number = next.Number, Start = Since(account).AddDays(1).Date, End = DateTime.Now, Downloaded = true });
        }

        return Done(new ConfirmStatementDeliveredResponse());
    }

    public Task<GetStatementsHistoryResponse> GetStatementsHistory(GetStatementsHistoryRequest request)
    {
        var account = OwnAccount(request.BankAccountNumber);
        return Done(new GetStatementsHistoryResponse
        {
            BankAccountStatementHistory = account.Statements.OrderByDescending(s => s.End).Select(s => new BankAccountStatementHistoryModel
            {
                HashedId = s.Id, BankAccountNumber = account.Iban, StatementYear = s.Year, StatementNumber = s.Number.ToString("D3"), Availability = "Available",
                IsStatementDownloaded = s.Downloaded, IsStatementDownloadable = true, DateStatementStart = s.Start, DateStatementEnd = s.End,
                DisplayDateStatementStartTillEnd = $"{s.Start:dd/MM/yyyy} - {s.End:dd/MM/yyyy}"
            }).ToList()
        });
    }

    public Task<GetStatementsHistoryPdfResponse> GetStatementsHistoryPdf(GetStatementsHistoryPdfRequest request)
    {
        var account = OwnAccount(request.BankAccountNumber);
        var statement = account.Statements.FirstOrDefault(s => s.Id == request.HashedId) ?? throw new ActionRefusedException("Unknown statement.");
        var refresh = !statement.Downloaded;
        statement.Downloaded = true;
        var movements = account.Transactions.Count(t => t.Date >= statement.Start && t.Date <= statement.End.AddDays(1));
        return Done(new GetStatementsHistoryPdfResponse
        {
            StatementByteArray = Bank.Pdf($"Statement {statement.Year}/{statement.Number:D3} of {Banking.Format(account.Iban)}: {movements} movements"),
            FileName = $"statement_{account.Model.BankAccountNumberBban}_{statement.Year}_{statement.Number:D3}.pdf", RefreshStatementCounters = refresh
        });
    }

    private static DateTime Since(Account account) => account.Statements.Select(s => s.End).DefaultIfEmpty(account.OpeningDate).Max();

    private static (int Year, int Number) Next(Account account)
    {
        var last = account.Statements.LastOrDefault();
        return last == null || last.Year != DateTime.Today.Year ? (DateTime.Today.Year, 1) : (last.Year, last.Number + 1);
    }
}
