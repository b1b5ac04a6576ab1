/*
 * Holds recurring transfer state: an action type, the selected and validated transfers, the last
 * validation response, start and end dates with bounds, pause dates, frequency, interval and
 * transaction count. Validate returns a bool synchronously, while ValidateRecurringTransfer is
 * awaitable. CalculateEndDate derives a DateTime from a given model.
 */
using MobileApp.Shared.Models.Accounts.Details.Actions.RecurringTransfers;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Enums;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Responses;

namespace MobileApp.Shared.Managers;

public interface IRecurringTransferManager
    : IBaseTransferManager
{
    RecurringTransferActionType? Type { get; set; }
    ValidateRecurringTransferResponse ValidateRecurringTransferResponse { get; set; }
    RecurringTransferModel SelectedRecurringTransfer { get; set; }
    RecurringTransferModel ValidatedRecurringTransfer { get; set; }
    bool AmountFixedSelected { get; set; }
    DateTime StartDateMin { get; set; }
    DateTime StartDateMax { get; set; }
    /// <summary>
    /// These nullable dates and counts may be unset. StartDateMin and StartDateMax are non-nullable
    /// DateTime values and so always hold a value.
    /// </summary>
    DateTime? StartDate { get; set; }
    DateTime? EndDate { get; set; }
    DateTime? StartPause { get; set; }
    DateTime? EndPause { get; set; }
    RecurringTransferFrequency? Frequency { get; set; }
    int? FrequencyInterval { get; set; }
    int? TransactionCount { get; set; }
    bool IsBusy { get; set; }

    bool Validate();
    Task ValidateRecurringTransfer();
    DateTime CalculateEndDate(RecurringTransferModel recurringTransfer);
}
