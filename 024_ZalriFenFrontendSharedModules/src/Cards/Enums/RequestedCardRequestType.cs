/*
 * Card request kinds; NewCard is zero and so the default.
 */
namespace ZalriFen.Frontend.Shared.Modules.Cards.Enums
{
    public enum RequestedCardRequestType
    {
        NewCard,
        RenewCard,
        RemindPin
    }
}
