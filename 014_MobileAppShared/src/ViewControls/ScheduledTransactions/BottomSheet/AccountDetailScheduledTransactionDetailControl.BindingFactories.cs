/*
 * Builds typed bindings for the scheduled-transaction detail control, each reading one value from
 * an AccountDetailScheduledTransactionDetailViewModel source through a static lambda instead of a
 * string path. Most read fields of the manager's selected transaction, and the rest read values or
 * a command from the view model itself. Each factory returns a new BindingBase per call, so every
 * target property gets its own binding.
 */
using Microsoft.Maui.Controls;
using MobileApp.Shared.ViewModels.Accounts.Details.ScheduledTransactions;

namespace MobileApp.Shared.ViewControls.ScheduledTransactions.BottomSheet;

public partial class AccountDetailScheduledTransactionDetailControl
{
    /// <summary>
    /// The null-conditional chain makes the binding produce null when AccountDetailManager or
    /// SelectedTransaction is null, so an empty selection shows nothing rather than throwing.
    /// </summary>
    private static BindingBase CreateTransactionMessageBinding() =>
        Binding.Create(static (AccountDetailScheduledTransactionDetailViewModel vm) =>
            vm.AccountDetailManager?.SelectedTransaction?.Message);

    private static BindingBase CreateSelectedTransactionAmountNameBinding() =>
        Binding.Create(static (AccountDetailScheduledTransactionDetailViewModel vm) =>
            vm.SelectedTransactionAmountName);

    /// <summary>
    /// Binds the whole selected transaction object, so a target can read several of its members
    /// from this one binding.
    /// </summary>
    private static BindingBase CreateSelectedTransactionBinding() =>
        Binding.Create(static (AccountDetailScheduledTransactionDetailViewModel vm) =>
            vm.AccountDetailManager?.SelectedTransaction);

    private static BindingBase CreateFromAccountNameBinding() =>
        Binding.Create(static (AccountDetailScheduledTransactionDetailViewModel vm) =>
            vm.AccountDetailManager?.SelectedTransaction?.FromAccountName);

    private static BindingBase CreateFromDescriptionBinding() =>
        Binding.Create(static (AccountDetailScheduledTransactionDetailViewModel vm) =>
            vm.FromDescription);

    private static BindingBase CreateToAccountNameBinding() =>
        Binding.Create(static (AccountDetailScheduledTransactionDetailViewModel vm) =>
            vm.AccountDetailManager?.SelectedTransaction?.ToAccountName);

    private static BindingBase CreateToAccountNumberBinding() =>
        Binding.Create(static (AccountDetailScheduledTransactionDetailViewModel vm) =>
            vm.AccountDetailManager?.SelectedTransaction?.ToAccountNumber);

    /// <summary>
    /// Reads from BeneficiaryManager rather than the selected transaction, so this value follows
    /// the manager's setting and not any single transaction.
    /// </summary>
    private static BindingBase CreateVerificationOfPayeeEnabledBinding() =>
        Binding.Create(static (AccountDetailScheduledTransactionDetailViewModel vm) =>
            vm.BeneficiaryManager?.IsVerificationOfPayeeEnabled);

    private static BindingBase CreateBeneficiaryVerificationBinding() =>
        Binding.Create(static (AccountDetailScheduledTransactionDetailViewModel vm) =>
            vm.AccountDetailManager?.SelectedTransaction?.BeneficiaryVerification);

    /// <summary>
    /// Binds the command object itself, so a target can invoke it; the lambda has no
    /// null-conditional step, so the result is whatever the view model property holds.
    /// </summary>
    private static BindingBase CreateBeneficiaryVerificationMoreInfoCommandBinding() =>
        Binding.Create(static (AccountDetailScheduledTransactionDetailViewModel vm) =>
            vm.BeneficiaryVerificationMoreInfoCommand);

    private static BindingBase CreateStatementBinding() =>
        Binding.Create(static (AccountDetailScheduledTransactionDetailViewModel vm) =>
            vm.AccountDetailManager?.SelectedTransaction?.Statement);
}
