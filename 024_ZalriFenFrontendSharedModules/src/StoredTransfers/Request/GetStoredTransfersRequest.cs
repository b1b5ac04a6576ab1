/*
 * Fetches stored transfers; it adds no members to RequestBase.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Request
{
    public class GetStoredTransfersRequest : RequestBase
    {
    }
}
