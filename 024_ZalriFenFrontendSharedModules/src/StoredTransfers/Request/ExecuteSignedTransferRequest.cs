/*
 * Asks for execution of the already signed stored transfers listed by HashedIds.
 */
using System.Collections.Generic;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Request
{
    public class ExecuteSignedTransferRequest : RequestBase
    {
        public List<string> HashedIds { get; set; }
    }
}
