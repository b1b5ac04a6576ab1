/*
 * Holds the account screens' state as observable objects whose generated properties raise change
 * notifications for bindings. AccountManager loads the account list, and AccountDetailManager
 * holds the selected account with its details and transaction timeline. TransactionSearchManager
 * runs filtered, paged searches against the account that AccountDetailManager has selected, so
 * SelectedAccount must be set before either the detail Init or a search runs. Each class's Reset
 * returns every property to its starting value.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Accounts.Details.Timeline;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Services;
using DrameLix.Util;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Responses;
using ZalriFen.Frontend.Shared.Modules.Transactions.Enum;
using ZalriFen.Frontend.Shared.Modules.Transactions.Models;

namespace MobileApp.Shared.Managers;

/// <summary>
/// The user's accounts: all of them, and as list rows ordered by category.
/// </summary>
public partial class AccountManager(IBankAccountService bankAccountService) : ObservableObject, IAccountManager
{
    [ObservableProperty]
    public partial bool Initialized { get; set; }

    [ObservableProperty]
    public partial ObservableCollection<BankAccountModel> Accounts { get; set; } = [];

    [ObservableProperty]
    public partial ObservableCollection<IListItem> AccountListItems { get; set; } = [];

    public async Task Init()
    {
        // Materialised once, so the service's result is enumerated only a single time for both
        // collections.
        var accounts = (await bankAccountService.GetAccounts()).ToList();

        Accounts = new ObservableCollection<BankAccountModel>(accounts);
        // Both collections are replaced rather than edited, so bindings see a property change.
        // OrderBy is stable, so accounts in the same category keep the service's order. The title
        // falls back to the type description when the user's own description is null or empty.
        AccountListItems = new ObservableCollection<IListItem>(accounts
            .OrderBy(account => account.Category)
            .Select(account => new SelectableListItem<BankAccountModel>(account)
            {
                Title = string.IsNullOrEmpty(account.UserDescription) ? account.TypeDescription : account.UserDescription,
                Description = UtilFormatting.FormatAccountNumber(account.BankAccountNumberIban)
            }));
        // Set last, so anything watching Initialized finds both lists filled. If GetAccounts
        // throws, neither the lists nor the flag change.
        Initialized = true;
    }

    public void Reset()
    {
        Initialized = false;
        Accounts = [];
        AccountListItems = [];
    }
}

/// <summary>
/// The account shown in detail: its details and its timeline (booked transactions page by page,
/// transactions in progress and scheduled ones).
/// </summary>
public partial class AccountDetailManager(IBankAccountService bankAccountService, ITransactionService transactionService) : ObservableObject, IAccountDetailManager
{
    /// <summary>
    /// Zero-based index of the last page of booked transactions loaded for SelectedAccount.
    /// </summary>
    private int _page;

    [ObservableProperty]
    public partial bool ResetOverviewViewModel { get; set; }

    [ObservableProperty]
    public partial BankAccountModel SelectedAccount { get; set; }

    [ObservableProperty]
    public partial GetBankAccountDetailsResponse AccountDetails { get; set; }

    [ObservableProperty]
    public partial IControllerResult AccountDetailsResult { get; set; }

    [ObservableProperty]
    public partial List<Transaction> Transactions { get; set; } = [];

    [ObservableProperty]
    public partial ICollection<Transaction> ScheduledTransactions { get; set; } = [];

    [ObservableProperty]
    public partial ICollection<Transaction> TransactionsInProgress { get; set; } = [];

    [ObservableProperty]
    public partial bool HasMoreTransactions { get; set; }

    [ObservableProperty]
    public partial Transaction SelectedTransaction { get; set; }

    [ObservableProperty]
    public partial Exception FetchException { get; set; }

    /// <summary>
    /// Details, first page of transactions and those in progress; a failure is kept in FetchException.
    /// </summary>
    public async Task Init()
    {
        // Cleared first, so an error from an earlier run does not remain after a successful one.
        FetchException = null;
        try
        {
            // The three loads run in turn, and the first one that throws stops the rest, leaving
            // the earlier ones updated. A null SelectedAccount throws here when its IBAN is read,
            // and the error ends up in FetchException.
            await InitAccountDetails();
            await InitTransactions();
            await InitTransactionsInProgress();
        }
        catch (Exception exception)
        {
            FetchException = exception;
        }
    }

    public async Task InitTransactions()
    {
        // Starting again at page 0 replaces the list, so earlier pages are dropped.
        _page = 0;
        var (hasMore, transactions) = await transactionService.GetTransactions(SelectedAccount, _page);
        Transactions = transactions.ToList();
        HasMoreTransactions = hasMore;
    }

    public async Task InitTransactionsInProgress()
    {
        // The returned pair fills the in-progress and scheduled transactions for the one IBAN
        // passed.
        var (inProgress, scheduled) = await transactionService.GetTransactionsInProgress(true, true, [SelectedAccount.BankAccountNumberIban]);
        TransactionsInProgress = inProgress;
        ScheduledTransactions = scheduled;
    }

    public async Task InitAccountDetails()
    {
        var result = await bankAccountService.GetAccountDetails(SelectedAccount.BankAccountNumberIban);
        // The whole result is kept next to its Response, so callers can check the outcome as well
        // as the payload.
        AccountDetailsResult = result;
        AccountDetails = result.Response;
    }

    /// <summary>
    /// The next page, added to Transactions; none when there are no more.
    /// </summary>
    public async Task<ICollection<Transaction>> GetNextTransactionsPage()
    {
        if (!HasMoreTransactions)
        {
            return [];
        }

        // The page index is raised before the call: after InitTransactions loads page 0, the first
        // call asks for page 1 and the next for page 2. The list is rebuilt from the old and new
        // items so its property changes, while only the new page is returned for the caller to
        // append.
        var (hasMore, transactions) = await transactionService.GetTransactions(SelectedAccount, ++_page);
        Transactions = [.. Transactions, .. transactions];
        HasMoreTransactions = hasMore;
        return transactions;
    }

    public void Reset()
    {
        _page = 0;
        // Set to true, not false, as a signal to whatever watches it; nothing in this class sets
        // it back.
        ResetOverviewViewModel = true;
        SelectedAccount = null;
        AccountDetails = null;
        AccountDetailsResult = null;
        Transactions = [];
        ScheduledTransactions = [];
        TransactionsInProgress = [];
        HasMoreTransactions = false;
        SelectedTransaction = null;
        FetchException = null;
    }
}

/// <summary>
/// Searching the timeline of the account shown: by period, direction, amount and statement, page
/// by page.
/// </summary>
public partial class TransactionSearchManager(ITransactionService transactionService, IAccountDetailManager accountDetailManager) : ObservableObject, ITransactionSearchManager
{
    /// <summary>
    /// How close to the end of the list the next page is asked for.
    /// </summary>
    public const int LoadMoreThreshold = 5;

    /// <summary>
    /// _page is the zero-based page last loaded, and _hasMore is the service's answer for that
    /// page.
    /// </summary>
    private int _page;
    private bool _hasMore;

    [ObservableProperty]
    public partial ObservableCollection<IListItem> TimelineItems { get; set; } = [];

    [ObservableProperty]
    public partial TransactionsFilterModel TransactionsFilterModel { get; set; } = new() { FilterType = TransactionsFilterType.All };

    [ObservableProperty]
    public partial string PeriodText { get; set; }

    [ObservableProperty]
    public partial string AdvancedText { get; set; }

    [ObservableProperty]
    public partial bool IsSearching { get; set; }

    [ObservableProperty]
    public partial int TransactionCount { get; set; }

    /// <summary>
    /// A value of -1 turns off the collection view's remaining-items trigger; Load sets it to
    /// LoadMoreThreshold only while more pages exist.
    /// </summary>
    [ObservableProperty]
    public partial int RemainingItemsThreshold { get; set; } = -1;

    [ObservableProperty]
    public partial string SearchResultsText { get; set; }

    [ObservableProperty]
    public partial string AccessibilitySearchResultsText { get; set; }

    public async Task Search()
    {
        _page = 0;
        // A new collection is used instead of Clear, so bindings switch to an empty list before
        // the first page arrives.
        TimelineItems = [];
        UpdateFilterTexts();
        await Load();
        // Set only after the first page has loaded; if Load throws, IsSearching keeps its previous
        // value.
        IsSearching = true;
    }

    public async Task SearchMore()
    {
        if (!_hasMore)
        {
            return;
        }

        _page++;
        await Load();
    }

    /// <summary>
    /// Describes the filter: the period (last month, last n months, since the start, or other) and
    /// the direction with any amount range.
    /// </summary>
    public void UpdateFilterTexts()
    {
        // A null filter is replaced by a new default one, so building the texts does not throw.
        var filter = TransactionsFilterModel ?? new TransactionsFilterModel();
        if (filter.DateFrom == null && filter.DateTo == null)
        {
            PeriodText = AppResources.search_period_from_start;
        }
        else if (filter.DateFrom != null && (filter.DateTo == null || filter.DateTo.Value.Date >= DateTime.Today))
        {
            // Counts calendar months and ignores days. A DateFrom in month 11 of last year, with
            // today in month 2, gives 1 × 12 + 2 − 11 = 3, shown with the last-months text; a
            // result of 0 or 1 gives the last-month text.
            var months = (DateTime.Today.Year - filter.DateFrom.Value.Year) * 12 + DateTime.Today.Month - filter.DateFrom.Value.Month;
            PeriodText = months <= 1 ? AppResources.search_period_last_month : string.Format(AppResources.search_period_last_months, months);
        }
        else
        {
            // Reached when the end date lies in the past, or when only an end date is set.
            PeriodText = AppResources.search_period_other;
        }

        var direction = filter.FilterType switch
        {
            TransactionsFilterType.Debit => AppResources.search_advanced_outgoing,
            TransactionsFilterType.Credit => AppResources.search_advanced_incoming,
            _ => AppResources.search_advanced_all
        };
        // When either amount bound is set, the range is appended. A missing lower bound shows as a
        // formatted 0 and a missing upper bound as an ellipsis, so AmountTo 100 alone reads as the
        // direction, the amount label, then 0 - 100 formatted.
        AdvancedText = filter.AmountFrom == null && filter.AmountTo == null
            ? direction
            : $"{direction}, {AppResources.search_advanced_amount} {UtilFormatting.FormatAmount(filter.AmountFrom ?? 0)} - {(filter.AmountTo == null ? "…" : UtilFormatting.FormatAmount(filter.AmountTo.Value))}";
    }

    private async Task Load()
    {
        var (hasMore, transactions) = await transactionService.GetTransactions(accountDetailManager.SelectedAccount, _page, TransactionsFilterModel);
        _hasMore = hasMore;

        foreach (var transaction in transactions)
        {
            // Items are added one by one to the existing collection, so each following page
            // extends the list the user is scrolling.
            TimelineItems.Add(transaction);
        }

        // The count covers the items loaded so far, not a total from the service, so it grows with
        // each page.
        TransactionCount = TimelineItems.Count;
        RemainingItemsThreshold = hasMore ? LoadMoreThreshold : -1;
        SearchResultsText = string.Format(AppResources.search_result_transactions, TransactionCount);
        AccessibilitySearchResultsText = SearchResultsText;
    }

    public void Reset()
    {
        _page = 0;
        _hasMore = false;
        TimelineItems = [];
        TransactionsFilterModel = new TransactionsFilterModel { FilterType = TransactionsFilterType.All };
        PeriodText = null;
        AdvancedText = null;
        IsSearching = false;
        TransactionCount = 0;
        RemainingItemsThreshold = -1;
        SearchResultsText = null;
        AccessibilitySearchResultsText = null;
    }
}
