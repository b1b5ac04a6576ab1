/*
 * Returns the credit card condition document as PDF bytes and a file name, on the non-generic
 * ResponseBase.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  public class RequestNewCreditCardGetConditionPdfResponse : ResponseBase {

    public byte[] PdfByteArray { get; set; }
    public string PdfFileName { get; set; }
    public MessageModel Message { get; set; }
  }
}
