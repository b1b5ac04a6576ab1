/*
 * Reply to the debit pin start step, typed on GeneralResultCode. It returns a Challenge string, an
 * InstallationFileResult, an AuthenticationModus named for Pki, a MobilePkiPinInfoModel and a
 * MessageModel; RequestRenewDebetCardSignStartResponse declares exactly these members.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses
{
    public class RequestPinDebetCardSignStartResponse : ResponseBase<GeneralResultCode>
    {
        public string Challenge { get; set; }
        public InstallationFileResult InstallationFileResult { get; set; }
        public AuthenticationModus AuthenticationModusPki { get; set; }
        public MobilePkiPinInfoModel PinInfo { get; set; }
        public MessageModel Message { get; set; }
    }
}
