/*
 * Transfer processing outcomes; Success is 0, and the two signing requirements are 3 and 4.
 */
namespace ZalriFen.Frontend.Shared.Modules.Transfers.Enums
{
    public enum TransferProcessResult
    {
        Success,
        ValidationFailure,
        ProcessingError,
        RequireSigningBeneficiary,
        RequireSigningTransferStrongSca,
        UnknownError
    }
}
