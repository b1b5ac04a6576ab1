/*
 * Returns only a message and a GeneralResultCode for a message deletion.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Communication.Response
{
    public class DeleteCommunicationMessageResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
    }
}
