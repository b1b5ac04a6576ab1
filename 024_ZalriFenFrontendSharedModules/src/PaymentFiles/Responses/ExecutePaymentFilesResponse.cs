/*
 * Response typed on GeneralResultCode that declares its own MessageModel Message property.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses
{
    public class ExecutePaymentFilesResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
    }
}
