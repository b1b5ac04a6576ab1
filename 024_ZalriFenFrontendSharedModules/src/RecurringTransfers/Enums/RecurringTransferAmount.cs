/*
 * Lists the three ways a recurring transfer amount is set, numbered Fixed 0, AmountAbove 1 and
 * Order 2.
 */
namespace ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Enums
{
    public enum RecurringTransferAmount
    {
        Fixed,
        AmountAbove,
        Order
    }
}
