/*
 * Outcomes of finishing a stored transfer signature; Success is 0 and Cancelled is 4.
 */
namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Enums
{
    public enum StoredTransferSignFinishResultCode
    {
        Success,
        ErrorRetryAllowed,
        ErrorBlockInstallation,
        ErrorDailyLimitReached,
        Cancelled
    }
}
