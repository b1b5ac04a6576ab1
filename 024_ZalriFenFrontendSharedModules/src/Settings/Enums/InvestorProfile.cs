/*
 * Investor profiles numbered from Blank at 0 to VeryDynamicD at 5.
 */
namespace ZalriFen.Frontend.Shared.Modules.Settings.Enums
{
    public enum InvestorProfile
    {
        Blank,
        InsufficientInfoZ,
        VeryDefensiveA,
        DefensiveB,
        DynamicC,
        VeryDynamicD
    }
}
