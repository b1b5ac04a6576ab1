/*
 * Extends ISigner with Prepare taking a nullable RecurringTransferActionType, the
 * RecurringTransferModel and a ValidateRecurringTransferResponse, so the validation result is
 * passed in together with the transfer itself.
 */
using MobileApp.Shared.Models.Accounts.Details.Actions.RecurringTransfers;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Responses;

namespace MobileApp.Shared.Signers;

public interface IRecurringTransferSigner : ISigner
{
    void Prepare(RecurringTransferActionType? actionType, RecurringTransferModel recurringTransfer, ValidateRecurringTransferResponse validationResponse);
}
