/*
 * Stored transfer states; FullySigned is 3, after Processed at 1 and Canceled at 2.
 */
namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Enums
{
    public enum StoredTransferStatus
    {
        Unsigned,
        Processed,
        Canceled,
        FullySigned
    }
}
