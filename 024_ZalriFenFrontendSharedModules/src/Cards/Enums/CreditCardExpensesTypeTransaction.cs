/*
 * Transaction kinds for credit card expenses; All, value zero, is the default.
 */
namespace ZalriFen.Frontend.Shared.Modules.Cards.Enums
{
    public enum CreditCardExpensesTypeTransaction
    {
        All,
        Debit,
        Credit,
        Reservation
    }
}
