/*
 * Declares the contract for a bank switch flow: entered holder, account, date and option values,
 * read-only overview strings, a progress maximum, and calls to start and cancel the flow. Because
 * it extends INotifyPropertyChanged, implementations can raise change notifications when these
 * properties change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;

namespace MobileApp.Shared.Managers;

public interface IBankSwitchManager : IManager, INotifyPropertyChanged
{
    IEnumerable<BankAccountModel> BankAccounts { get; set; }
    Type InitiatorPage { get; set; }
    DateTime EarliestSwitchDate { get; set; }
    DateTime LatestSwitchDate { get; set; }
    List<DateTime> PossibleSwitchDates { get; set; }
    string HolderFirstName { get; set; }
    string HolderLastName { get; set; }
    /// <summary>
    /// Nullable flags here and on the inform options can hold an unanswered state that is distinct
    /// from false.
    /// </summary>
    bool? OtherAccountIsCheckingAccount { get; set; }
    string OtherAccountNumber { get; set; }
    DateTime? SwitchDate { get; set; }
    bool TakeOverPaymentOrders { get; set; }
    bool CloseOldAccount { get; set; }
    bool? InformCreditors { get; set; }
    bool? InformDebitors { get; set; }
    bool HasAgreedToConditions { get; set; }
    bool ShowExtendedOverview { get; }
    string OverviewHolderName { get; }
    string OverviewHolderAccountNumber { get; }
    string OverviewSwitchDate { get; }
    string OverviewTakeOverPaymentOrders { get; }
    string OverviewCloseOldAccount { get; }
    string OverviewInform { get; }
    int MaxProgress { get; }

    /// <summary>
    /// Bank account for which we are starting the bank switch. This is the bank account from which funds will be transfered away
    /// </summary>
    BankAccountModel BankAccount { get; set; }

    /// <summary>
    /// The account argument is optional and defaults to null.
    /// </summary>
    Task StartBankSwitch(Type initiatorPage, BankAccountModel bankAccount = null);
    void CancelBankSwitch();
}
