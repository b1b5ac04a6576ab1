/*
 * Holds a recurring period: a start date with its string value, an end date, an end description, a
 * transaction count, a frequency and an interval. It also exposes an event whose delegate type is
 * nested in RecurringTransferPeriodManager.
 */
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Enums;

namespace MobileApp.Shared.Managers;

public interface IRecurringTransferPeriodManager
    : IManager
{
    DateTime? StartDate { get; set; }

    string StartDateStringValue { get; set; }

    DateTime? EndDate { get; set; }

    string EndDescription { get; set; }

    int? TransactionCount { get; set; }

    RecurringTransferFrequency? Frequency { get; set; }

    int? FrequencyInterval { get; set; }

    event RecurringTransferPeriodManager.RequestInputValidation InputValidationRequested;

    void SetEndDescription();
}
