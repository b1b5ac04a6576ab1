/*
 * Returns the customer's info as a CustomerInfoModel, with a general result code and a message.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Settings.Models;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.Customer
{
    public class GetCustomerInfoResponse : ResponseBase<GeneralResultCode>
    {
        public CustomerInfoModel CustomerInfo { get; set; }
        public MessageModel Message { get; set; }
    }
}
