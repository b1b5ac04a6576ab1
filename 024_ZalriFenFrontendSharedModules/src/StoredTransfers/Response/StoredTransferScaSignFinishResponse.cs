/*
 * SCA finish-sign response for stored transfers; it adds no members to ScaSignFinishResponseBase.
 */
using ZalriFen.Frontend.Shared.Communication.Response;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models;

namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response
{
    public class StoredTransferScaSignFinishResponse : ScaSignFinishResponseBase
    {
    }
}
