/*
 * Debit card limit tiers; Standaard is zero and so the default.
 */
namespace ZalriFen.Frontend.Shared.Modules.Cards.Enums
{
    public enum DebitCardLimit
    {
        Standaard,
        Plus,
        Max
    }
}
