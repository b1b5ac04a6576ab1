/*
 * Statement availability; Available is zero, so an unset status reads as Available.
 */
namespace ZalriFen.Frontend.Shared.Modules.Cards.Enums
{
    public enum CreditCardStatementStatus
    {
        Available,
        BeingRetrieved
    }
}
