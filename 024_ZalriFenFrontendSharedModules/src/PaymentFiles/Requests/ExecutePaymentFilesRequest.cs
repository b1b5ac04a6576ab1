/*
 * Request that carries a list of hashed payment file identifier strings and adds nothing else to
 * RequestBase.
 */
using System.Collections.Generic;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests
{
    public class ExecutePaymentFilesRequest : RequestBase
    {
        public List<string> HashedIds { get; set; }
    }
}
