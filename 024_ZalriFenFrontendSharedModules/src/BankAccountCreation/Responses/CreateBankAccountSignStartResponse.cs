/*
 * Answer to the start of account creation, typed by AuthenticationVerifyAction. It returns the
 * challenge, an installation file result, the PKI authentication mode, PIN info and a message.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;

namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Responses
{
    public class CreateBankAccountSignStartResponse : ResponseBase<AuthenticationVerifyAction>
    {
        public string Challenge { get; set; }
        public InstallationFileResult InstallationFileResult { get; set; }
        public AuthenticationModus AuthenticationModusPki { get; set; }
        public MobilePkiPinInfoModel PinInfo { get; set; }
        public MessageModel Message { get; set; }
    }
}
