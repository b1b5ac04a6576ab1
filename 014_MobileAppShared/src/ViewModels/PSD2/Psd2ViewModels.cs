/*
 * Backs the pages where a third party's request waits for the user's answer. A shared base reads
 * the request's identifier and consent id from the navigation query. A subclass then fetches the
 * request by that consent id when its page appears and offers confirming (signing) or closing. The
 * identifier goes into the shared PSD2Manager, where confirming reads it, so ApplyQueryAttributes
 * must run before the page appears. A load failure or an error response clears IsValid, which
 * disables Confirm through OnValidityChanged. Closing, by command or by the back button, finishes
 * the request with false and then logs out.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.PSD2;
using MobileApp.Shared.Processors;
using MobileApp.Shared.Services;
using MobileApp.Shared.Signers;
using ZalriFen.Frontend.Shared.Modules.XS2A.Models;

namespace MobileApp.Shared.ViewModels.PSD2;

/// <summary>
/// A third party's request, opened after the log-in it started with the request's
/// identifier and consent id (route query: xs2aIdentifier, consentId). Closing it turns the request
/// down: the user is logged out; the back button does the same.
/// </summary>
public abstract partial class Psd2ViewModel : BaseViewModel, IQueryAttributable
{
    private readonly ILogoutProcessor _logoutProcessor;

    protected Psd2ViewModel(IPSD2Manager psd2Manager, ILogoutProcessor logoutProcessor)
    {
        PSD2Manager = psd2Manager;
        _logoutProcessor = logoutProcessor;
        // Created here so that the close button and the back button run the same command.
        CloseCommand = new AsyncRelayCommand(OnClose);
    }

    public IPSD2Manager PSD2Manager { get; }

    public int ConsentId { get; set; }

    public IAsyncRelayCommand CloseCommand { get; }

    /// <summary>
    /// Whether the request could be read (else only closing is offered).
    /// </summary>
    [ObservableProperty]
    public partial bool IsValid { get; set; }

    /// <summary>
    /// The toolkit raises this hook only when the value really changes, so subclasses re-evaluate
    /// their confirm command only then.
    /// </summary>
    partial void OnIsValidChanged(bool value) => OnValidityChanged();

    /// <summary>
    /// Empty here; subclasses override it to refresh CanExecute of commands that depend on IsValid.
    /// </summary>
    protected virtual void OnValidityChanged()
    {
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // A key missing from the query leaves the earlier value untouched; a null identifier value
        // becomes an empty identifier.
        if (query.TryGetValue("xs2aIdentifier", out var identifier))
        {
            // The identifier comes percent-encoded in the route, so "a%2Fb" is stored as "a/b".
            PSD2Manager.XS2AIdentifier = Uri.UnescapeDataString(identifier?.ToString() ?? string.Empty);
        }

        // A consent id that is missing or not an integer, such as "abc", leaves ConsentId as it
        // was, which is 0 on a fresh instance.
        if (query.TryGetValue("consentId", out var consentId) && int.TryParse(consentId?.ToString(), out var id))
        {
            ConsentId = id;
        }
    }

    public bool OnBackButtonPressed()
    {
        // The true result marks the press as handled; leaving the page goes through the close
        // command instead.
        CloseCommand.Execute(null);
        return true;
    }

    /// <summary>
    /// Reads the request; one that cannot be read leaves only closing.
    /// </summary>
    protected async Task Load(Func<Task> load)
    {
        try
        {
            await load();
        }
        catch (Exception exception)
        {
            // IsValid is cleared before the exception is handled, so confirming is disabled
            // whatever the handler does.
            IsValid = false;
            HandleException(exception);
        }
    }

    private async Task OnClose()
    {
        await PSD2Manager.Finish(false);
        await _logoutProcessor.Logout();
    }
}

/// <summary>
/// A third party asks access to accounts: what it asks per kind of access; the consent is signed.
/// </summary>
public partial class Psd2AccountViewModel : Psd2ViewModel
{
    private readonly IXS2AService _xs2aService;
    private readonly IAisSigner _aisSigner;

    public Psd2AccountViewModel(IPSD2Manager psd2Manager, IXS2AService xs2aService, IAisSigner aisSigner, ILogoutProcessor logoutProcessor) : base(psd2Manager, logoutProcessor)
    {
        _xs2aService = xs2aService;
        _aisSigner = aisSigner;
        // Confirm is enabled only while IsValid is true, and IsValid starts false, so confirming
        // stays off until the info has loaded without error.
        ConfirmCommand = new AsyncRelayCommand(OnConfirm, () => IsValid);
    }

    public IAsyncRelayCommand ConfirmCommand { get; }

    [ObservableProperty]
    public partial string PermissionDescription { get; set; }

    [ObservableProperty]
    public partial List<PermissionGroup> PermissionGroups { get; set; } = [];

    /// <summary>
    /// ConfirmCommand is assigned in this constructor only after the base constructor has run; the
    /// null check keeps an earlier change from throwing.
    /// </summary>
    protected override void OnValidityChanged() => ConfirmCommand?.NotifyCanExecuteChanged();

    protected override Task OnAppearingAsync() => ExecuteBlockingAsync(() => Load(async () =>
    {
        // Fetched again each time the page appears, with the ConsentId read from the query.
        var result = await _xs2aService.GetAisInfo(ConsentId);
        IsValid = !result.HasError;
        if (result.HasError)
        {
            await result.ShowControllerResultMessage();
            return;
        }

        // The accounts are kept in the manager because OnConfirm hands them to the signer from
        // there; a null list becomes empty and then yields no groups.
        PSD2Manager.Accounts = result.Response.Accounts ?? [];
        // Trim drops the leading space when the provider name is null or empty, leaving only the
        // description text.
        PermissionDescription = $"{result.Response.ThirdPartyProviderName} {AppResources.permission_description}".Trim();
        // Accounts with the same type description form one group, and accounts without one share
        // the empty key. For example, types A, A, B give one group of two and one group of one.
        PermissionGroups = PSD2Manager.Accounts.GroupBy(account => account.ConsentAccountTypeDescription ?? string.Empty)
            .Select(group => new PermissionGroup(group.Key, group.ToList())).ToList();
    }));

    private Task OnConfirm() => ExecuteBlockingAsync(async () =>
    {
        // Prepare must come before StartSigning; it passes the identifier from the query and the
        // accounts loaded when the page appeared.
        _aisSigner.Prepare(PSD2Manager.XS2AIdentifier, PSD2Manager.Accounts);
        await _aisSigner.StartSigning();
    });
}

/// <summary>
/// A third party initiates payments: the user keeps the ones to make ticked (with their total) and
/// signs the payment.
/// </summary>
public partial class Psd2PaymentViewModel : Psd2ViewModel
{
    private readonly IXS2AService _xs2aService;
    private readonly IPisSigner _pisSigner;

    public Psd2PaymentViewModel(IPSD2Manager psd2Manager, IXS2AService xs2aService, IPisSigner pisSigner, ILogoutProcessor logoutProcessor) : base(psd2Manager, logoutProcessor)
    {
        _xs2aService = xs2aService;
        _pisSigner = pisSigner;
        // Confirming needs a readable request and at least one ticked payment.
        ConfirmCommand = new AsyncRelayCommand(OnConfirm, () => IsValid && PSD2Manager.SelectedPayments.Any());
        ToggleSelectionCommand = new RelayCommand<XS2APaymentSelectableListItem>(item =>
        {
            // A null item is ignored; otherwise only the item's own flag flips.
            if (item != null)
            {
                item.IsSelected = !item.IsSelected;
            }
        });
        // The ticked set lives in the manager, so its SelectedPayments notice is what re-evaluates
        // Confirm.
        PSD2Manager.PropertyChanged += (_, args) =>
        {
            if (args.PropertyName == nameof(IPSD2Manager.SelectedPayments))
            {
                ConfirmCommand.NotifyCanExecuteChanged();
            }
        };
    }

    public IAsyncRelayCommand ConfirmCommand { get; }

    public IRelayCommand<XS2APaymentSelectableListItem> ToggleSelectionCommand { get; }

    [ObservableProperty]
    public partial string ThirdPartyProviderName { get; set; }

    protected override void OnValidityChanged() => ConfirmCommand?.NotifyCanExecuteChanged();

    protected override Task OnAppearingAsync() => ExecuteBlockingAsync(() => Load(async () =>
    {
        var result = await _xs2aService.GetPisInfo(ConsentId);
        IsValid = !result.HasError;
        if (result.HasError)
        {
            await result.ShowControllerResultMessage();
            return;
        }

        ThirdPartyProviderName = result.Response.ThirdPartyProviderName;
        // A null payment list gives no items and a null Payment.
        var payments = result.Response.Payments ?? [];
        // Payment starts as the first payment received and is replaced by the first ticked one on
        // confirm.
        PSD2Manager.Payment = payments.FirstOrDefault();
        PSD2Manager.Payments = new ObservableCollection<XS2APaymentSelectableListItem>(payments.Select(payment => new XS2APaymentSelectableListItem(payment)));
    }));

    private Task OnConfirm() => ExecuteBlockingAsync(async () =>
    {
        // Only the first ticked payment is handed to the signer; CanExecute requires at least one
        // to be ticked.
        PSD2Manager.Payment = PSD2Manager.SelectedPayments.First();
        _pisSigner.Prepare(PSD2Manager.XS2AIdentifier, PSD2Manager.Payment);
        await _pisSigner.StartSigning();
    });
}
