/*
 * Result of starting a document signature: challenge, installation file outcome, PKI
 * authentication mode, PIN info and message; unlike the direct debit start response, its result
 * code is a GeneralResultCode.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;

namespace ZalriFen.Frontend.Shared.Modules.Documents.Responses
{
    public class SignDocumentSignStartResponse : ResponseBase<GeneralResultCode>
    {
        public string Challenge { get; set; }

        public InstallationFileResult InstallationFileResult { get; set; }

        public AuthenticationModus AuthenticationModusPki { get; set; }

        public MobilePkiPinInfoModel PinInfo { get; set; }

        public MessageModel Message { get; set; }
    }
}
