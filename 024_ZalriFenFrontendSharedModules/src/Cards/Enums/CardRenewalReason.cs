/*
 * Card renewal reasons; Broken is zero, so an unset reason reads as Broken.
 */
namespace ZalriFen.Frontend.Shared.Modules.Cards.Enums
{
    public enum CardRenewalReason
    {
        Broken,
        Stolen,
        Lost
    }
}
