using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Models.Accounts.Creation;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;

namespace MobileApp.Shared.Managers;
/// <summary>
/// Also raises property changes, so views can bind directly to the account-opening state.
/// </summary>
public interface IAccountCreationManager : IManager, INotifyPropertyChanged
{
    public bool IsKycRequired { get; set; }
    /// <summary>
    /// Read-only here; it changes through UpdateProgress rather than being set by callers.
    /// </summary>
    public int Progress { get; }
    public int MaxProgress { get; }
    public string StepTitle { get; }
    public KYC KYC { get; set; }
    public string AccountOwner { get; set; }
    public string AccountOwnerFirstName { get; set; }
    public ObservableCollection<AccountType> AccountTypes { get; set; }
    public AccountType AccountType { get; set; }
    public string AccountTerm { get; set; }
    public string AccountNumber { get; set; }
    /// <summary>
    /// Nullable, so consumers must handle a creation status that has not been set.
    /// </summary>
    public ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Enums.BankAccountCreationStatus? AccountStatus { get; set; }
    public string AddressLine1 { get; set; }
    public string AddressLine2 { get; set; }
    public OfficeInfoModel CardOffice { get; set; }
    public List<ZalriFen.Frontend.Shared.Modules.BankAccount.Enums.BankAccountCategory> AllowedBankAccountCategories { get; set; }
    public Dictionary<ZalriFen.Frontend.Shared.Modules.BankAccount.Enums.BankAccountCategory, int> BankAccountsPerCategory { get; set; }
    public ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Interfaces.IBankAccountCreationAction PostCreationAction { get; set; }

    public IAsyncRelayCommand GoBackCommand { get; }

    public Task InitCustomerInfo();

    /// <summary>
    /// Updates the AccountTypes that are possible, based on the categories that are allowed (<see cref="AllowedBankAccountCategories" /> to derive account categories from and
    /// the AccountCategory of the AccountType it returns.
    /// </summary>
    /// <param name="allowedCategory">Specifies the AccountCategory the new AccountType should have. Can be left null to ignore any filtering with this criteria</param>
    /// <returns>Async Task</returns>
    public Task InitAccountTypes(ZalriFen.Frontend.Shared.Modules.BankAccount.Enums.BankAccountCategory? allowedCategory = null);
    /// <summary>
    /// Moves forward by default; pass false when the user steps back.
    /// </summary>
    public void UpdateProgress(bool forward = true);
    public bool HasSectorStep();

    /// <summary>
    /// Retrieves the creator of the account
    /// </summary>
    /// <returns> Returns card or profession page depending  ond hwether the account was created from credit card or not</returns>
    public string GetPostCreationPage();
}
