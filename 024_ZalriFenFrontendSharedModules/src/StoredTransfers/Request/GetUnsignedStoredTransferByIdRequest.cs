/*
 * Fetches one unsigned stored transfer by its HashedId.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Request
{
    public class GetUnsignedStoredTransferByIdRequest : RequestBase
    {
        public string HashedId { get; set; }
    }
}
