using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Consents.Requests {
  /// <summary>
  /// Request to request consent from a certain bankaccounts
  /// </summary>
  /// <seealso cref="QuaroNo.Request.RequestBase" />
  public class GetConsentsBankAccountRequest : RequestBase {
    /// <summary>
    /// Gets or sets the bank account number.
    /// </summary>
    /// <value>
    /// The bank account number.
    /// </value>
    public string BankAccountNumber { get; set; }
  }
}
