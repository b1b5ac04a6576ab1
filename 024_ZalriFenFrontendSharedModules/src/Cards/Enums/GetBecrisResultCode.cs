/*
 * Becris creation outcomes; BecrisCreationSuccess is zero, so an unset code reads as success.
 */
namespace ZalriFen.Frontend.Shared.Modules.Cards.Enums
{
    public enum GetBecrisResultCode
    {
        BecrisCreationSuccess,
        BecrisCreationInProgress,
        BecrisCreationError,
        ErrorUnknown
    }
}
