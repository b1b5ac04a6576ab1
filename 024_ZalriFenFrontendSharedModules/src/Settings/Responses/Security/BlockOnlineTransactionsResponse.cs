/*
 * Response to blocking online transactions, with a GeneralResultCode and a message.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.Security
{
    public class BlockOnlineTransactionsResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
    }
}
