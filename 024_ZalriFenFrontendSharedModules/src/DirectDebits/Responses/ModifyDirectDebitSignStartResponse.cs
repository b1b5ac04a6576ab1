/*
 * Result of the starting step, with an AuthenticationVerifyAction result code: a challenge, the
 * installation file outcome, the PKI authentication mode, PIN info and a message, ahead of the
 * finish request.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;

namespace ZalriFen.Frontend.Shared.Modules.DirectDebits.Responses
{
    public class ModifyDirectDebitSignStartResponse : ResponseBase<AuthenticationVerifyAction>
    {
        public string Challenge { get; set; }

        public InstallationFileResult InstallationFileResult { get; set; }

        public AuthenticationModus AuthenticationModusPki { get; set; }

        public MobilePkiPinInfoModel PinInfo { get; set; }

        public MessageModel Message { get; set; }
    }
}
