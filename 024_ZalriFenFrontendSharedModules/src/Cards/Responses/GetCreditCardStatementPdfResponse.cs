/*
 * Returns a credit card statement as raw PDF bytes together with its file name.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  public class GetCreditCardStatementPdfResponse : ResponseBase<GeneralResultCode> {


    public byte[] PdfByteArray { get; set; }
    public string PdfFileName { get; set; }
    public MessageModel Message { get; set; }
  }
}
