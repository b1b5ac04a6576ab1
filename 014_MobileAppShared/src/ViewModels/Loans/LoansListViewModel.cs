/*
 * Lists the loan accounts by filtering the account manager's shared list items, and makes sure
 * that manager is initialised when the page appears. On confirmation it hands the chosen loan to
 * the account detail manager, loads its details and routes to the bank account details page.
 * FetchingAccountDetails is true only while that load and navigation run.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Common;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;

namespace MobileApp.Shared.ViewModels.Loans;

/// <summary>
/// The loans: the user's accounts of the loan category; choosing one fetches its details
/// and opens it.
/// </summary>
public partial class LoansListViewModel : BaseViewModel
{
    private readonly IAccountManager _accountManager;
    private readonly IAccountDetailManager _accountDetailManager;

    public LoansListViewModel(IAccountManager accountManager, IAccountDetailManager accountDetailManager)
    {
        _accountManager = accountManager;
        _accountDetailManager = accountDetailManager;
        ConfirmSelectedAccountCommand = new AsyncRelayCommand(OnConfirmSelectedAccount);
    }

    public IAsyncRelayCommand ConfirmSelectedAccountCommand { get; }

    /// <summary>
    /// This is recomputed on every read. Only selectable items wrapping a BankAccountModel whose
    /// Category is Loan pass, so other categories and other item types are dropped.
    /// </summary>
    public IEnumerable<IListItem> Loans => _accountManager.AccountListItems
        .Where(item => item is SelectableListItem<BankAccountModel> { Item.Category: BankAccountCategory.Loan }).ToList();

    public bool Initialized => _accountManager.Initialized;

    [ObservableProperty]
    public partial bool FetchingAccountDetails { get; set; }

    [ObservableProperty]
    public partial IListItem SelectedAccount { get; set; }

    protected override async Task OnAppearingAsync()
    {
        try
        {
            // Init runs only while the manager reports itself uninitialised; later appearances
            // reuse the accounts already loaded.
            if (!_accountManager.Initialized)
            {
                await _accountManager.Init();
            }
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
        finally
        {
            // These are raised in finally so the view re-reads Loans and Initialized even when
            // Init failed. Neither property raises a change on its own.
            OnPropertyChanged(nameof(Loans));
            OnPropertyChanged(nameof(Initialized));
        }
    }

    private Task OnConfirmSelectedAccount()
    {
        if (SelectedAccount is not SelectableListItem<BankAccountModel> loan)
        {
            return Task.CompletedTask;
        }

        SelectedAccount = null;
        return ExecuteBlockingAsync(async () =>
        {
            FetchingAccountDetails = true;
            try
            {
                // SelectedAccount is set before InitAccountDetails, which loads the details for
                // the account set here.
                _accountDetailManager.SelectedAccount = loan.Item;
                await _accountDetailManager.InitAccountDetails();
                await Shell.Current.GoToAsync("AccountDetailActionBankAccountDetailsPage");
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
            finally
            {
                FetchingAccountDetails = false;
            }
        });
    }
}
