/*
 * Binds the scheduled-transaction detail sheet's date label, the visibility of its edit and cancel
 * controls, and its two buttons to the detail view model, using typed lambda bindings that read
 * from the control's binding context.
 */
using Microsoft.Maui.Controls;
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewModels.Accounts.Details.ScheduledTransactions;

namespace MobileApp.Shared.ViewControls.ScheduledTransactions.BottomSheet;

public partial class AccountDetailScheduledTransactionDetailControl : BottomSheetContentControl
{
    protected override void BindControls()
    {
        TransactionDate.SetBinding(Label.TextProperty, static (AccountDetailScheduledTransactionDetailViewModel b) => b.AccountDetailManager.SelectedTransaction.ExecutionDate);
        // The CanCancel flag maps straight onto IsVisible, so the edit and cancel group shows only
        // when the selected transaction reports it can be cancelled.
        EditCancelingControls.SetBinding(VisualElement.IsVisibleProperty, static (AccountDetailScheduledTransactionDetailViewModel b) => b.AccountDetailManager.SelectedTransaction.CanCancel);
        CancelCommand.SetBinding(Button.CommandProperty, static (AccountDetailScheduledTransactionDetailViewModel b) => b.CancelCommand);
        CloseCommand.SetBinding(Button.CommandProperty, static (AccountDetailScheduledTransactionDetailViewModel b) => b.CloseCommand);
    }
}
