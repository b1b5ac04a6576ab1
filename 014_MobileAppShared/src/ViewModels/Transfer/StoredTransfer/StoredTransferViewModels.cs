/*
 * Stored-transfer list pages share one base that loads the transfers through the stored-transfer
 * manager, wraps them as selectable items and keeps the selection across reloads and deletions.
 * Each subclass picks which of the manager's lists to show, whether a fresh list starts fully
 * chosen, and what confirming does with the chosen transfers. Every selection change must go
 * through OnSelectionChanged, which raises the derived count, total and button texts. This is
 * needed because those values are computed from Items on each read and have no change notification
 * of their own. Deleting asks for confirmation first and then rebuilds the list from the choices
 * that survive.
 */
using CommunityToolkit.Mvvm.Input;
using DrameLix.Util;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.ScaSigning;
using MobileApp.Shared.Models.Transfer;
using MobileApp.Shared.Models.Transfer.StoredTransfer;
using MobileApp.Shared.Processors;
using MobileApp.Shared.Services;
using MobileApp.Shared.Signers;
using MobileApp.Shared.Utils;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models;

namespace MobileApp.Shared.ViewModels.Transfer.StoredTransfer;

/// <summary>
/// A list of stored transfers: chosen one by one or all at once, their total, deleting the
/// chosen ones (after a confirmation) and the list's own action on them.
/// </summary>
public abstract class StoredTransferListViewModel : BaseViewModel
{
    private List<StoredTransferSelectableListItem> _items;
    /// <summary>
    /// Set while a confirmed deletion runs; Delete ignores new requests until it is reset.
    /// </summary>
    private bool _isDeleting;
    private bool _isRefreshing;

    protected StoredTransferListViewModel(IStoredTransferManager storedTransferManager)
    {
        StoredTransferManager = storedTransferManager;
        ToggleSelectionAllCommand = new RelayCommand(ToggleSelectionAll);
        ToggleSelectionCommand = new RelayCommand<StoredTransferSelectableListItem>(item =>
        {
            // A null parameter is ignored; otherwise the item flips and the derived texts are
            // raised.
            if (item != null)
            {
                item.IsSelected = !item.IsSelected;
                OnSelectionChanged();
            }
        });
        // Accepts either the list item itself or a transfer's hashed id as a string, and wraps the
        // match in a list so both forms go through the same Delete.
        DeleteCommand = new RelayCommand<object>(item => Delete(Items?.Where(transfer => transfer == item || transfer.Item.HashedId == item as string).ToList()));
        DeleteMultipleCommand = new RelayCommand(() => Delete(SelectedItems));
        RefreshCommand = new AsyncRelayCommand(Refresh);
        // Does nothing when nothing is chosen. Otherwise it passes a snapshot of the chosen
        // transfer models, so later selection changes do not alter what Confirm receives.
        ConfirmCommand = new AsyncRelayCommand(() => SelectedItems.Count == 0 ? Task.CompletedTask : ExecuteBlockingAsync(() => Confirm(SelectedItems.Select(item => item.Item).ToList())));
    }

    public IStoredTransferManager StoredTransferManager { get; }

    public List<StoredTransferSelectableListItem> Items
    {
        get => _items;
        private set => SetProperty(ref _items, value);
    }

    public bool IsDeleting
    {
        get => _isDeleting;
        private set => SetProperty(ref _isDeleting, value);
    }

    public bool IsRefreshing
    {
        get => _isRefreshing;
        set => SetProperty(ref _isRefreshing, value);
    }

    /// <summary>
    /// Rebuilt on every read; an unloaded list gives an empty list rather than null.
    /// </summary>
    public List<StoredTransferSelectableListItem> SelectedItems => Items?.Where(item => item.IsSelected).ToList() ?? [];

    public bool IsAnyItemSelected => SelectedItems.Count > 0;

    public string SelectedTransfersText => IsAnyItemSelected
        ? string.Format(AppResources.stored_transfers_selected, SelectedItems.Count)
        : AppResources.stored_transfers_all;

    public string AccessibilitySelectedTransfersText => SelectedTransfersText;

    /// <summary>
    /// The sum of the chosen transfers per currency.
    /// </summary>
    public string TotalDescription => string.Join(" + ", DescriptionUtils.CurrencyTotals(SelectedItems.Select(item => new KeyValuePair<string, decimal>(item.Item.Currency ?? "EUR", item.Item.Amount))));

    /// <summary>
    /// "Sign 3 transfers", "Execute 1 transfer".
    /// </summary>
    public string ConfirmButtonText => SelectedItems.Count == 1 ? ConfirmSingleText : string.Format(ConfirmMultipleText, SelectedItems.Count);

    protected abstract string ConfirmSingleText { get; }

    protected abstract string ConfirmMultipleText { get; }

    /// <summary>
    /// The list's transfers in the manager.
    /// </summary>
    protected abstract IEnumerable<StoredTransferModel> Transfers { get; }

    /// <summary>
    /// A new list starts with all its transfers chosen.
    /// </summary>
    protected virtual bool SelectedByDefault => true;

    public IRelayCommand ToggleSelectionAllCommand { get; }
    public IRelayCommand<StoredTransferSelectableListItem> ToggleSelectionCommand { get; }
    public IRelayCommand<object> DeleteCommand { get; }
    public IRelayCommand DeleteMultipleCommand { get; }
    public IAsyncRelayCommand RefreshCommand { get; }
    public IAsyncRelayCommand ConfirmCommand { get; }

    protected abstract Task Confirm(List<StoredTransferModel> transfers);

    protected override Task OnAppearingAsync() => Refresh();

    /// <summary>
    /// Fetches the stored transfers again; what was chosen stays chosen.
    /// </summary>
    private async Task Refresh()
    {
        // Null only on the first load, before Items exist; on later loads the ids of the chosen
        // items, possibly none, are carried over.
        var selected = Items == null ? null : SelectedItems.Select(item => item.Item.HashedId).ToList();
        IsRefreshing = true;
        try
        {
            await StoredTransferManager.Init();
            MapItems(selected);
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
        finally
        {
            IsRefreshing = false;
        }
    }

    protected void MapItems(IEnumerable<string> selectedHashedIds)
    {
        // All items start chosen only when no ids are given and the subclass selects by default.
        // The first load of the to-sign list starts fully chosen, while a reload with nothing
        // chosen passes an empty list and stays with nothing chosen.
        Items = StoredTransferManager.MapStoredTransfers(Transfers, selectedHashedIds == null && SelectedByDefault, selectedHashedIds);
        OnSelectionChanged();
    }

    private void ToggleSelectionAll()
    {
        // If anything is chosen, all are cleared; otherwise all are chosen. With 2 of 5 chosen, a
        // tap clears all 5, and the next tap chooses all 5.
        var select = !IsAnyItemSelected;
        foreach (var item in Items ?? [])
        {
            item.IsSelected = select;
        }

        OnSelectionChanged();
    }

    private void Delete(List<StoredTransferSelectableListItem> transfers)
    {
        // Empty requests, and requests made while an earlier deletion runs, are dropped.
        if (transfers == null || transfers.Count == 0 || IsDeleting)
        {
            return;
        }

        var single = transfers.Count == 1;
        RequestBottomSheetConfirmation(single ? AppResources.stored_transfers_delete_title : AppResources.stored_transfers_delete_title_multiple,
            single ? AppResources.stored_transfers_delete_info : string.Format(AppResources.stored_transfers_delete_info_multiple, transfers.Count),
            async () =>
            {
                IsDeleting = true;
                try
                {
                    // Computed before the call as the chosen ids minus the deleted ones: with A, B
                    // and C chosen and B deleted, A and C stay chosen after the rebuild.
                    var kept = SelectedItems.Select(item => item.Item.HashedId).Except(transfers.Select(item => item.Item.HashedId)).ToList();
                    var result = await StoredTransferManager.DeleteTransfers(transfers.Select(item => item.Item.HashedId));
                    if (result.HasError)
                    {
                        // On a refused deletion the list is not rebuilt and the selection stays as
                        // it was.
                        await result.ShowControllerResultMessage();
                        return;
                    }

                    // Passing a list, even an empty one, keeps the default selection from choosing
                    // everything again.
                    MapItems(kept);
                }
                catch (Exception exception)
                {
                    HandleException(exception);
                }
                finally
                {
                    IsDeleting = false;
                }
            },
            confirmText: single ? AppResources.stored_transfers_delete_confirm : AppResources.stored_transfers_delete_confirm_multiple);
    }

    protected void OnSelectionChanged()
    {
        OnPropertyChanged(nameof(SelectedItems));
        OnPropertyChanged(nameof(IsAnyItemSelected));
        OnPropertyChanged(nameof(SelectedTransfersText));
        OnPropertyChanged(nameof(AccessibilitySelectedTransfersText));
        OnPropertyChanged(nameof(TotalDescription));
        OnPropertyChanged(nameof(ConfirmButtonText));
    }
}

/// <summary>
/// The stored transfers the user has to sign: signed together (with strong customer authentication
/// where the bank asks for it), changed one by one, after a warning when a payee's name did not match.
/// </summary>
public class TransfersToSignViewModel : StoredTransferListViewModel
{
    private readonly IScaSignProcessor _scaSignProcessor;
#pragma warning disable CS0618
    /// <summary>
    /// Used only when SCA signing is not enabled.
    /// </summary>
    private readonly IStoredTransferSigner _storedTransferSigner;

    public TransfersToSignViewModel(IStoredTransferManager storedTransferManager, IBeneficiaryManager beneficiaryManager, IScaSignProcessor scaSignProcessor, IStoredTransferSigner storedTransferSigner, TransferOverviewViewModel transferOverviewViewModel)
#pragma warning restore CS0618
        : base(storedTransferManager)
    {
        BeneficiaryManager = beneficiaryManager;
        _scaSignProcessor = scaSignProcessor;
        _storedTransferSigner = storedTransferSigner;
        EditCommand = new AsyncRelayCommand<StoredTransferSelectableListItem>(item => item == null ? Task.CompletedTask : ExecuteBlockingAsync(async () =>
        {
            // The injected overview view model is set to this stored transfer before navigating,
            // so the overview page opens on that transfer.
            transferOverviewViewModel.Init(new TransferInit { StoredTransfer = item.Item });
            await Shell.Current.GoToAsync("TransferOverviewPage");
        }));
        BeneficiaryVerificationMoreInfoCommand = new AsyncRelayCommand(TransferTexts.ShowBeneficiaryVerificationInfo);
    }

    public IBeneficiaryManager BeneficiaryManager { get; }

    public IAsyncRelayCommand<StoredTransferSelectableListItem> EditCommand { get; }
    public IAsyncRelayCommand BeneficiaryVerificationMoreInfoCommand { get; }

    protected override string ConfirmSingleText => AppResources.stored_transfers_sign_list_confirm_single;

    protected override string ConfirmMultipleText => AppResources.stored_transfers_sign_list_confirm;

    protected override IEnumerable<StoredTransferModel> Transfers => StoredTransferManager.TransfersToSign;

    protected override Task Confirm(List<StoredTransferModel> transfers)
    {
        // The signing runs in the action handed to the beneficiary-verification warning, along
        // with every chosen transfer's verification info. Confirm itself returns a completed task
        // without awaiting that action, so ConfirmCommand's blocking wrapper does not wait for it.
        BeneficiaryManager.ExecuteWithBeneficiaryVerificationWarning(async () =>
        {
            try
            {
                // With SCA signing enabled, all chosen transfers go in one
                // StoredTransfersSignObject; otherwise the signer is prepared with the list before
                // signing starts.
                if (_scaSignProcessor.IsScaSigningEnabled())
                {
                    await _scaSignProcessor.InitiateSigning(ScaSignType.StoredTransfer, new StoredTransfersSignObject(transfers));
                }
                else
                {
                    _storedTransferSigner.Prepare(transfers);
                    await _storedTransferSigner.StartSigning();
                }
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }, transfers.Select(transfer => transfer.BeneficiaryVerificationInfo));
        return Task.CompletedTask;
    }
}

/// <summary>
/// The stored transfers others still have to sign; they can only be deleted here.
/// </summary>
public class TransfersWaitingForSignatureViewModel(IStoredTransferManager storedTransferManager) : StoredTransferListViewModel(storedTransferManager)
{
    protected override string ConfirmSingleText => AppResources.stored_transfers_list_confirm_single;

    protected override string ConfirmMultipleText => AppResources.stored_transfers_list_confirm;

    protected override IEnumerable<StoredTransferModel> Transfers => StoredTransferManager.TransfersWaitingForSignature;

    /// <summary>
    /// Starts with nothing chosen, and Confirm does nothing, so choosing here serves only deletion.
    /// </summary>
    protected override bool SelectedByDefault => false;

    protected override Task Confirm(List<StoredTransferModel> transfers) => Task.CompletedTask;
}

/// <summary>
/// The signed transfers waiting to be executed: executed together after a confirmation.
/// </summary>
public class TransfersToExecuteViewModel(IStoredTransferManager storedTransferManager, ITransferService transferService) : StoredTransferListViewModel(storedTransferManager)
{
    protected override string ConfirmSingleText => AppResources.stored_transfers_list_confirm_single;

    protected override string ConfirmMultipleText => AppResources.stored_transfers_list_confirm;

    protected override IEnumerable<StoredTransferModel> Transfers => StoredTransferManager.TransfersToExecute;

    protected override async Task Confirm(List<StoredTransferModel> transfers)
    {
        // Executes by hashed id; on a refusal the list and the selection stay as they were.
        var result = await transferService.ExecuteStoredTransfers(transfers.Select(transfer => transfer.HashedId).ToList());
        if (result.HasError)
        {
            await result.ShowControllerResultMessage();
            return;
        }

        await StoredTransferManager.Init();
        // After execution the list is rebuilt with an empty id list, so nothing is chosen rather
        // than the default of all.
        MapItems([]);
        await DisplayUtils.ShowPopup(AppResources.paying_transfers_to_execute_title, AppResources.stored_transfers_executed);
    }
}
