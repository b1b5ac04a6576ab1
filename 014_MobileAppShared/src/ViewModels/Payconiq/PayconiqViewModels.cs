using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Services;
using MobileApp.Shared.Signers;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;

namespace MobileApp.Shared.ViewModels.Payconiq;

/// <summary>
/// Enrolling for Payconiq, asked by Payconiq through a link: the account to link, among
/// those the bank allows (when the user's identity data are in order).
/// </summary>
public class PayconiqEnrollmentSelectBankAccountViewModel : BaseViewModel
{
    private readonly IPayconiqService _payconiqService;
    private readonly IPayconiqEnrollmentManager _payconiqEnrollmentManager;
    private ICollection<BankAccountModel> _bankAccounts;
    private BankAccountModel _selectedBankAccount;
    private bool _initialized;

    public PayconiqEnrollmentSelectBankAccountViewModel(IPayconiqService payconiqService, IPayconiqEnrollmentManager payconiqEnrollmentManager)
    {
        _payconiqService = payconiqService;
        _payconiqEnrollmentManager = payconiqEnrollmentManager;
        SelectionChangedCommand = new AsyncRelayCommand(OnSelectionChanged);
    }

    public ICollection<BankAccountModel> BankAccounts
    {
        get => _bankAccounts;
        set => SetProperty(ref _bankAccounts, value);
    }

    public BankAccountModel SelectedBankAccount
    {
        get => _selectedBankAccount;
        set => SetProperty(ref _selectedBankAccount, value);
    }

    /// <summary>
    /// The accounts were fetched (the empty state stops its spinner).
    /// </summary>
    public bool Initialized
    {
        get => _initialized;
        set => SetProperty(ref _initialized, value);
    }

    public IAsyncRelayCommand SelectionChangedCommand { get; }

    /// <summary>
    /// Without valid identity data, or with enrolment switched off, the bank's message is shown and
    /// no account offered.
    /// </summary>
    protected override async Task OnAppearingAsync()
    {
        Initialized = false;
        try
        {
            var kyc = await _payconiqService.GetPayconiqKycInfo();
            if (kyc.HasError || !kyc.IsKycValid || !kyc.IsPayconiqEnrollmentEnabled)
            {
                kyc.HasError = true;
                await kyc.ShowControllerResultMessage();
                BankAccounts = [];
                return;
            }

            BankAccounts = await _payconiqService.GetPayconiqEnrollmentBankAccounts();
        }
        finally
        {
            Initialized = true;
        }
    }

    private Task OnSelectionChanged()
    {
        if (SelectedBankAccount == null)
        {
            return Task.CompletedTask;
        }

        _payconiqEnrollmentManager.SelectedBankAccount = SelectedBankAccount;
        SelectedBankAccount = null;
        return ExecuteBlockingAsync(() => Shell.Current.GoToAsync("PayconiqEnrollmentSignPage"));
    }
}

/// <summary>
/// What linking the account to Payconiq means; approving signs the enrolment.
/// </summary>
public class PayconiqEnrollmentSignViewModel : BaseViewModel
{
    public PayconiqEnrollmentSignViewModel(IPayconiqEnrollmentManager payconiqEnrollmentManager, IPayconiqEnrollmentSigner payconiqEnrollmentSigner)
    {
        ApproveCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() =>
        {
            payconiqEnrollmentSigner.Prepare(payconiqEnrollmentManager.IntentData, payconiqEnrollmentManager.SelectedBankAccount);
            return payconiqEnrollmentSigner.StartSigning();
        }));
        LinkCommand = new AsyncRelayCommand(() => Launcher.Default.OpenAsync(AppResources.payconiq_enrollment_message_link));
    }

    public IAsyncRelayCommand ApproveCommand { get; }

    public IAsyncRelayCommand LinkCommand { get; }
}
