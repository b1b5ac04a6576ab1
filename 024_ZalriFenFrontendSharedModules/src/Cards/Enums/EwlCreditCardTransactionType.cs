/*
 * Ewl credit card transaction kinds; None is zero and so the default.
 */
namespace ZalriFen.Frontend.Shared.Modules.Cards.Enums
{
    public enum EwlCreditCardTransactionType
    {
        None,
        Transaction,
        Reservation
    }
}
