/*
 * Result of validating a bank switch application: a ValidationId and a message.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.BankSwitch.Responses
{
    public class ValidateBankSwitchApplicationResponse : ResponseBase<GeneralResultCode>
    {
        public string ValidationId { get; set; }
        public MessageModel Message { get; set; }
    }
}
