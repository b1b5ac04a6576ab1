/*
 * Three cost options for international transfers; Shared is 0 and so is the default value.
 */
namespace ZalriFen.Frontend.Shared.Modules.Transfers.Enums
{
    public enum TransferInternationalCostsType
    {
        Shared,
        Beneficiary,
        Ours
    }
}
