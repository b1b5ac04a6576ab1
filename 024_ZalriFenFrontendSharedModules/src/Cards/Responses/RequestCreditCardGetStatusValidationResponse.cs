using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  /// <summary>
  /// Polling response for credit card request validation; keep polling while ContinuePolling is
  /// true.
  /// </summary>
  public class RequestCreditCardGetStatusValidationResponse : ResponseBase<GetBecrisResultCode> {

    /// <summary>
    /// Gets or sets a value indicating whether [continue polling].
    /// </summary>
    /// <value>
    /// <c>true</c> if [continue polling]; otherwise, <c>false</c>.
    /// </value>
    public bool ContinuePolling { get; set; }
    /// <summary>
    /// Gets or sets the poling interval in ms.
    /// </summary>
    /// <value>
    /// The poling interval in ms.
    /// </value>
    public int PolingIntervalInMs { get; set; }
    /// <summary>
    /// Optional user-facing message.
    /// </summary>
    public MessageModel Message { get; set; }
  }
}
