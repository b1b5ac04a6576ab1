using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Consents.Models;

namespace ZalriFen.Frontend.Shared.Modules.Consents.Responses {
  /// <summary>
  /// Response to get all active consents for a bankaccount.
  /// </summary>
  /// <seealso cref="QuaroNo.Response.ResponseBase{QuaroNo.Response.GeneralResultCode}" />
  public class GetConsentsBankAccountResponse : ResponseBase<GeneralResultCode> {
    /// <summary>
    /// Gets or sets the consents.
    /// </summary>
    /// <value>
    /// The consents.
    /// </value>
    public List<ConsentInfoModel> Consents { get; set; }

    /// <summary>
    /// Gets or sets the URL more information bank.
    /// </summary>
    /// <value>
    /// The URL more information bank.
    /// </value>
    public string UrlMoreInfoBankAccount { get; set; }

    /// <summary>
    /// Gets or sets the URL more information consent.
    /// </summary>
    /// <value>
    /// The URL more information consent.
    /// </value>
    public string UrlMoreInfoConsent { get; set; }

    /// <summary>
    /// Gets or sets the message.
    /// </summary>
    /// <value>
    /// The message.
    /// </value>
    public MessageModel Message { get; set; }
  }
}
