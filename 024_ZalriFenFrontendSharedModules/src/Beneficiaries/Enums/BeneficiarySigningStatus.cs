/*
 * Signing states of a beneficiary, numbered from Unsigned (0) to Whitelisted (3).
 */
namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Enums
{
    public enum BeneficiarySigningStatus
    {
        Unsigned,
        SignedByUser,
        SignedBySelvezo,
        Whitelisted
    }
}
