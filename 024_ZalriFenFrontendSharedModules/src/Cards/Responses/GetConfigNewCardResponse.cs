using System;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  /// <summary>
  /// Response containing data to request a new card
  /// </summary>
  /// <seealso cref="QuaroNo.Response.ResponseBase" />
  public class GetConfigNewCardResponse : ResponseBase {

    /// <summary>
    /// The link to be used in the request to the CreditCentral
    /// </summary>
    /// <value>
    /// The credit central URL.
    /// </value>
    public string CreditCentralUrl { get; set; }

    /// <summary>
    /// Gets a value indicating whether a new debit card may be requested by the customer.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is new debet card allowed; otherwise, <c>false</c>.
    /// </value>
    public bool IsNewDebetCardAllowed { get; set; }

    /// <summary>
    /// Whether the customer may request a new credit card.
    /// </summary>
    public bool IsNewCreditCardAllowed { get; set; }

    /// <summary>
    /// Whether the user may choose the start date of a temporary limit.
    /// </summary>
    public bool TemporaryLimitDateFromConfigurable { get; set; }

    /// <summary>
    /// Earliest date allowed in the temporary limit range.
    /// </summary>
    public DateTime MinDateRangeTemporaryLimit { get; set; }

    /// <summary>
    /// Latest date allowed in the temporary limit range.
    /// </summary>
    public DateTime MaxDateRangeTemporaryLimit { get; set; }

    /// <summary>
    /// Shortest allowed temporary limit duration, in days.
    /// </summary>
    public int MinTemporaryLimitDurationDays { get; set; }

    /// <summary>
    /// Longest allowed temporary limit duration, in months, not days.
    /// </summary>
    public int MaxTemporaryLimitDurationMonths { get; set; }

    public MessageModel Message { get; set; }
  }
}
