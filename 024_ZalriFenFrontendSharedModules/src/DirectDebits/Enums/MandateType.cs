/*
 * Mandate kinds; None is zero and so the default.
 */
namespace ZalriFen.Frontend.Shared.Modules.DirectDebits.Enums
{
    public enum MandateType
    {
        None,
        Core,
        B2B
    }
}
