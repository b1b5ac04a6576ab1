/*
 * Values are explicit: debit-named members are in the 100s and credit-named ones in the 200s, so
 * default(CardType), which is 0, names no member.
 */
namespace ZalriFen.Frontend.Shared.Modules.Cards.Enums
{
    public enum CardType
    {
        DebitSelvezoCard = 101,
        DebitJovoCard = 102,
        DebitProtonOnly = 103,
        DebitVisaCard = 104,
        CreditVisa = 201,
        CreditVisaPlus = 202
    }
}
