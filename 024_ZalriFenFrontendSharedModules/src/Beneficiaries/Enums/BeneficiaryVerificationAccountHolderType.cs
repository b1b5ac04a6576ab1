/*
 * Account holder kinds for beneficiary verification; Unknown, value zero, is the default.
 */
namespace ZalriFen.Frontend.Shared.Modules.Beneficiaries.Enums
{
    public enum BeneficiaryVerificationAccountHolderType
    {
        Unknown,
        NaturalPerson,
        Organisation
    }
}
