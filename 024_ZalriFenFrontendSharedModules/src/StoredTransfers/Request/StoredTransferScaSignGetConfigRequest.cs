/*
 * SCA config request for signing stored transfers; it names the transfers in a list of HashedIds,
 * which is not marked Required.
 */
using System.Collections.Generic;
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Request
{
    public class StoredTransferScaSignGetConfigRequest : ScaSignGetConfigRequestBase
    {
        public List<string> HashedIds { get; set; }
    }
}
