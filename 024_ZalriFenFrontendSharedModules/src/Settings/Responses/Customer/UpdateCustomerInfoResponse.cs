/*
 * Answers a customer info update with a general result code and a message.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.Customer
{
    public class UpdateCustomerInfoResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
    }
}
