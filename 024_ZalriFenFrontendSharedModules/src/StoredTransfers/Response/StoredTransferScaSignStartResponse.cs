/*
 * SCA start-sign response for stored transfers; it adds no members to ScaSignStartResponseBase.
 */
using ZalriFen.Frontend.Shared.Communication.Response;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models;

namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response
{
    public class StoredTransferScaSignStartResponse : ScaSignStartResponseBase
    {
    }
}
