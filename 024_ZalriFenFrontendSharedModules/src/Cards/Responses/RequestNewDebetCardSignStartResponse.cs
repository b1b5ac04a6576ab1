/*
 * Starts new debit card signing with a GeneralResultCode result. It carries a challenge, an
 * installation file result, the PKI authentication mode, PIN info and a message.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses {
  public class RequestNewDebetCardSignStartResponse : ResponseBase<GeneralResultCode> {

    /// <summary>
    /// Gets or sets the challenge.
    /// </summary>
    /// <value>
    /// The challenge.
    /// </value>
    public string Challenge { get; set; }
    /// <summary>
    /// Same fields and types as in ModifyDebitCardLimitsSignStartResponse.
    /// </summary>
    public InstallationFileResult InstallationFileResult { get; set; }
    public AuthenticationModus AuthenticationModusPki { get; set; }
    public MobilePkiPinInfoModel PinInfo { get; set; }
    public MessageModel Message { get; set; }
  }
}
