using System.Collections.Generic;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  /// <summary>
  /// Response containing the usage limits for a specific credit card
  /// </summary>
  public class GetCreditCardUsageLimitsResponse : ResponseBase<GeneralResultCode> {

    /// <summary>
    /// Gets or sets the usagelimits that are possible for the credit card
    /// </summary>
    /// <value>
    /// The usage limits.
    /// </value>
    public List<decimal> UsageLimits { get; set; }
    /// <summary>
    /// Optional user-facing message.
    /// </summary>
    public MessageModel Message { get; set; }
  }
}
