/*
 * Result codes of a beneficiary sign start, where Success is value 0.
 */
namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Enums
{
    public enum BeneficiarySignStartResultCode
    {
        Success,
        Error,
        ErrorBlockInstallation
    }
}
