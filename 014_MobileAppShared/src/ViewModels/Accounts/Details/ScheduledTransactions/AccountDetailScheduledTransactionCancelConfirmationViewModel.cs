/*
 * Shows the source account of the transaction held by the shared account-detail manager. Closing
 * clears that selection and steps back one page. FromDescription is computed, not stored, so it is
 * raised again each time the page appears. That way it reflects whichever transaction was selected
 * before the page opened.
 */
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Managers;
using MobileApp.Shared.ViewModels.Transfer;

namespace MobileApp.Shared.ViewModels.Accounts.Details.ScheduledTransactions;

/// <summary>
/// The scheduled payment that was cancelled, summed up; closing goes back to the account.
/// </summary>
public class AccountDetailScheduledTransactionCancelConfirmationViewModel : BaseViewModel
{
    public AccountDetailScheduledTransactionCancelConfirmationViewModel(IAccountDetailManager accountDetailManager, IBeneficiaryManager beneficiaryManager)
    {
        AccountDetailManager = accountDetailManager;
        BeneficiaryManager = beneficiaryManager;
        CloseCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(async () =>
        {
            // The selection is cleared before navigating, so pages that read the manager
            // afterwards find no transaction selected.
            AccountDetailManager.SelectedTransaction = null;
            await Shell.Current.GoToAsync("..");
        }));
        BeneficiaryVerificationMoreInfoCommand = new AsyncRelayCommand(TransferTexts.ShowBeneficiaryVerificationInfo);
    }

    public IAccountDetailManager AccountDetailManager { get; }

    public IBeneficiaryManager BeneficiaryManager { get; }

    public string FromDescription => TransferTexts.Iban(AccountDetailManager.SelectedTransaction?.FromAccountNumber);

    public IAsyncRelayCommand CloseCommand { get; }
    public IAsyncRelayCommand BeneficiaryVerificationMoreInfoCommand { get; }

    protected override Task OnAppearingAsync()
    {
        OnPropertyChanged(nameof(FromDescription));
        return Task.CompletedTask;
    }
}
