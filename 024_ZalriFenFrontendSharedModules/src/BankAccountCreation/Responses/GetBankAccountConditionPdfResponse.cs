/*
 * Returns a condition PDF as raw bytes with its file name, plus a message.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Responses
{
    public class GetBankAccountConditionPdfResponse : ResponseBase<GeneralResultCode>
    {
        public byte[] PdfByteArray { get; set; }

        public string PdfFileName { get; set; }

        public MessageModel Message { get; set; }
    }
}
