/*
 * Card states; Default is zero and so also the value of an unset CardState.
 */
namespace ZalriFen.Frontend.Shared.Modules.Cards.Enums
{
    public enum CardState
    {
        Default,
        Requested,
        Blocked
    }
}
