/*
 * Lists six recurring transfer frequencies with default numbering, from Daily at 0 through
 * EveryAmountOfMonths at 5.
 */
namespace ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Enums
{
    public enum RecurringTransferFrequency
    {
        Daily,
        Weekly,
        Monthly,
        Yearly,
        EveryAmountOfWeeks,
        EveryAmountOfMonths
    }
}
