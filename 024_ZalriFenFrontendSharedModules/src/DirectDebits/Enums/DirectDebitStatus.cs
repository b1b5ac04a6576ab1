/*
 * Direct debit states; Active is zero, so an unset status reads as Active.
 */
namespace ZalriFen.Frontend.Shared.Modules.DirectDebits.Enums
{
    public enum DirectDebitStatus
    {
        Active,
        Ended
    }
}
