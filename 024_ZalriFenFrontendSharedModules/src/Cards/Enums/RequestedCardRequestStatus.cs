/*
 * Card request states; Accepted is zero, so an unset status reads as Accepted.
 */
namespace ZalriFen.Frontend.Shared.Modules.Cards.Enums
{
    public enum RequestedCardRequestStatus
    {
        Accepted,
        ToBeValidated,
        Waiting
    }
}
