/*
 * SCA finish-sign request for stored transfers; it adds nothing to ScaSignFinishRequestBase.
 */
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Request
{
    public class StoredTransferScaSignFinishRequest : ScaSignFinishRequestBase
    {
    }
}
