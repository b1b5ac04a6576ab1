/*
 * SCA start-sign request for stored transfers. Its HashedIds list carries a Required
 * data-annotation attribute, while the config request's list does not.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Request
{
    public class StoredTransferScaSignStartRequest : ScaSignStartRequestBase
    {
        [Required]
        public List<string> HashedIds { get; set; }
    }
}
