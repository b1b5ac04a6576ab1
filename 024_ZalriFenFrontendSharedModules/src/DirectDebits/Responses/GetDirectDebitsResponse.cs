/*
 * Answers GetDirectDebitsRequest with a general result code, the direct debits found and a
 * message.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Models;

namespace ZalriFen.Frontend.Shared.Modules.DirectDebits.Responses
{
    public class GetDirectDebitsResponse : ResponseBase<GeneralResultCode>
    {
        public List<DirectDebitModel> DirectDebits { get; set; }

        public MessageModel Message { get; set; }
    }
}
