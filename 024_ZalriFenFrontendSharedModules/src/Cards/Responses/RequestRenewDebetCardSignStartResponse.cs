/*
 * Reply to the debit renewal start step, typed on GeneralResultCode, returning a Challenge string,
 * an InstallationFileResult, an AuthenticationModus named for Pki, pin info and a MessageModel.
 * Its members match RequestPinDebetCardSignStartResponse one for one, by name and type.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Responses
{
    public class RequestRenewDebetCardSignStartResponse : ResponseBase<GeneralResultCode>
    {
        public string Challenge { get; set; }
        public InstallationFileResult InstallationFileResult { get; set; }
        public AuthenticationModus AuthenticationModusPki { get; set; }
        public MobilePkiPinInfoModel PinInfo { get; set; }
        public MessageModel Message { get; set; }
    }
}
