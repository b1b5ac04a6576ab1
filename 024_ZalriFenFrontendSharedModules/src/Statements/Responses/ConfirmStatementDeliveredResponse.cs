/*
 * Response to confirming statement delivery, with a GeneralResultCode and a message.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Statements.Responses
{
    public class ConfirmStatementDeliveredResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
    }
}
