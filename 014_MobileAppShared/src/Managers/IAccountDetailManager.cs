using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using MobileApp.Shared.Models.Accounts.Details.Timeline;
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Responses;

namespace MobileApp.Shared.Managers;

/// <summary>
/// Also raises property changes, so detail pages can bind to the selected account, its details and
/// its transaction lists.
/// </summary>
public interface IAccountDetailManager : IManager, INotifyPropertyChanged
{
    /// <summary>
    /// ResetOverviewViewModel
    /// </summary>
    public bool ResetOverviewViewModel { get; set; }

    /// <summary>
    /// SelectedAccount
    /// </summary>
    public BankAccountModel SelectedAccount { get; set; }

    /// <summary>
    /// BankAccountModel
    /// </summary>
    public GetBankAccountDetailsResponse AccountDetails { get; set; }

    /// <summary>
    /// Holds result for the call GetAccountDetails
    /// </summary>
    public IControllerResult AccountDetailsResult { get; set; }

    /// <summary>
    /// Kept apart from ScheduledTransactions and TransactionsInProgress, which hold their own sets
    /// of transactions.
    /// </summary>
    public List<Transaction> Transactions { get; set; }

    /// <summary>
    /// All scheduled transactions with the next execution dates. Announcements for mandates and subscription renewals.
    /// </summary>
    public ICollection<Transaction> ScheduledTransactions { get; set; }

    /// <summary>
    /// All transactions that are in the transaction mix that were booked after the balance.
    /// </summary>
    public ICollection<Transaction> TransactionsInProgress { get; set; }

    /// <summary>
    /// Check this before calling GetNextTransactionsPage, which fetches the transactions one page
    /// at a time.
    /// </summary>
    public bool HasMoreTransactions { get; set; }

    public Transaction SelectedTransaction { get; set; }

    /// <summary>
    /// If case of exceptions.
    /// </summary>
    public System.Exception FetchException { get; set; }

    /// <summary>
    /// Method that is firstly run to initialized required data for account detail.
    /// </summary>
    /// <returns></returns>
    public Task Init();

    /// <summary>
    /// Method that is firstly run to initialized required transactions.
    /// </summary>
    /// <returns></returns>
    public Task InitTransactions();

    /// <summary>
    /// Initialize the transactions that are in the transaction mix that were booked after the balance.
    /// </summary>
    /// <returns></returns>
    public Task InitTransactionsInProgress();

    /// <summary>
    /// Method that is firstly run to initialized required data for account detail.
    /// </summary>
    /// <returns></returns>
    public Task InitAccountDetails();

    /// <summary>
    /// Used to fetch the Transactions manually from the RootAccount
    /// </summary>
    /// <returns>Task</returns>
    public Task<ICollection<Transaction>> GetNextTransactionsPage();
}
