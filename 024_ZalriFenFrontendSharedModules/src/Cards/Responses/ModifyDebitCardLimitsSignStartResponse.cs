/*
 * Starts debit card limit signing with a challenge string, an installation file result, the PKI
 * authentication mode, PIN info and a message. It derives from ResponseBase<GeneralResultCode>
 * rather than SignStartResponseBase.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  public class ModifyDebitCardLimitsSignStartResponse : ResponseBase<GeneralResultCode> {

    /// <summary>
    /// Gets or sets the challenge.
    /// </summary>
    /// <value>
    /// The challenge.
    /// </value>
    public string Challenge { get; set; }
    /// <summary>
    /// Same fields and types as in RequestNewDebetCardSignStartResponse.
    /// </summary>
    public InstallationFileResult InstallationFileResult { get; set; }
    public AuthenticationModus AuthenticationModusPki { get; set; }
    public MobilePkiPinInfoModel PinInfo { get; set; }
    public MessageModel Message { get; set; }
  }
}
