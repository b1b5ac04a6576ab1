using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.DirectDebits.Responses
{
    /// <summary>
    /// Carries only a message.
    /// </summary>
    public class GetTransactionsForDirectDebitResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
    }
}
