/*
 * Returns one condition document as bytes with its file name, MIME type and size, plus a message.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.BankSwitch.Responses
{
    public class GetBankSwitchConditionsPdfResponse : ResponseBase<GeneralResultCode>
    {
        public byte[] ByteArray { get; set; }
        public string FileName { get; set; }
        public string MimeType { get; set; }
        public int  FileSize { get; set; }
        public MessageModel Message { get; set; }
    }
}
