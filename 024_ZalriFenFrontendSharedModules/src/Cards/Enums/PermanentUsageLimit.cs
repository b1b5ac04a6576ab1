/*
 * Usage limit choices; the numbers in member names are not their values, which run 0 to 3.
 */
namespace ZalriFen.Frontend.Shared.Modules.Cards.Enums
{
    public enum PermanentUsageLimit
    {
        PermanentUsageLimit1250,
        PermanentUsageLimit2500,
        PermanentUsageLimit5000,
        PermanentUsageLimit7500
    }
}
