/*
 * Filters for the beneficiary list, implicitly numbered 0 to 3, with All first.
 */
namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Enums
{
    public enum BeneficiariesFilter
    {
        All,
        International,
        Sepa,
        CircCheques
    }
}
