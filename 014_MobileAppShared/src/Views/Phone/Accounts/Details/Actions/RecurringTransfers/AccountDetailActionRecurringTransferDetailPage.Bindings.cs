/*
 * Builds the MAUI data bindings for a recurring transfer detail page. Each factory returns a new
 * Binding whose path resolves against the binding context of the element it is applied to. Two
 * shared prefixes keep the nested routes to the selected transfer and the beneficiary manager in
 * one place. The other factories use nameof to bind straight to view model properties.
 */
using Microsoft.Maui.Controls;
using MobileApp.Shared.ViewModels.Accounts.Details.Actions.RecurringTransfers;

namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.RecurringTransfers;

public partial class AccountDetailActionRecurringTransferDetailPage : BaseContentPage
{
    /// <summary>
    /// These dotted paths are checked only at runtime, so renaming a property along the route
    /// breaks the binding without a build error.
    /// </summary>
    private const string SelectedRecurringTransferPath = "RecurringTransferManager.SelectedRecurringTransfer";
    private const string BeneficiaryManagerPath = "RecurringTransferManager.BeneficiaryManager";

    private static Binding CreditAccountNumberBinding() =>
        new Binding($"{SelectedRecurringTransferPath}.TransferCredit.BankAccountNumber");

    private static Binding VerificationOfPayeeEnabledBinding() =>
        new Binding($"{BeneficiaryManagerPath}.IsVerificationOfPayeeEnabled");

    private static Binding BeneficiaryVerificationBinding() =>
        new Binding($"{BeneficiaryManagerPath}.BeneficiaryVerification");

    /// <summary>
    /// nameof yields the single segment "BeneficiaryVerificationMoreInfoCommand", so this binds to
    /// the view model itself rather than through either prefix.
    /// </summary>
    private static Binding BeneficiaryVerificationMoreInfoCommandBinding() =>
        new Binding(nameof(AccountDetailActionRecurringTransferDetailViewModel.BeneficiaryVerificationMoreInfoCommand));

    private static Binding StatementBinding() =>
        new Binding($"{SelectedRecurringTransferPath}.Statement");

    private static Binding StartDateBinding() =>
        new Binding($"{SelectedRecurringTransferPath}.StartDate");

    private static Binding FrequencyTypeDescriptionBinding() =>
        new Binding($"{SelectedRecurringTransferPath}.FrequencyTypeDescription");

    private static Binding ContainsPauseBinding() =>
        new Binding(nameof(AccountDetailActionRecurringTransferDetailViewModel.ContainsPause));

    private static Binding CancellationStartDateBinding() =>
        new Binding($"{SelectedRecurringTransferPath}.CancellationStartDate");

    private static Binding CancellationEndDateBinding() =>
        new Binding($"{SelectedRecurringTransferPath}.CancellationEndDate");

    private static Binding NextExecutionBinding() =>
        new Binding($"{SelectedRecurringTransferPath}.NextExecution");

    /// <summary>
    /// This binds the view model's EndDateText, not a property of the selected transfer.
    /// </summary>
    private static Binding EndDateTextBinding() =>
        new Binding(nameof(AccountDetailActionRecurringTransferDetailViewModel.EndDateText));
}
