/*
 * Beneficiary kinds, numbered from Directory at 0 to FromQrCode at 3.
 */
namespace ZalriFen.Frontend.Shared.Modules.Transfers.Enums
{
    public enum BeneficiaryType
    {
        Directory,
        OwnBankAccount,
        CustomEntry,
        FromQrCode
    }
}
