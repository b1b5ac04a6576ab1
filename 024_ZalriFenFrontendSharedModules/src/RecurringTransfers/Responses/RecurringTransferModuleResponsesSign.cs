/*
 * Responses for three start/finish signing pairs of recurring transfers, named create, delete and
 * modify. The three start responses share one shape: a GeneralResultCode result with a challenge
 * string, an installation file result, the PKI authentication modus, PIN info and a message. The
 * three finish responses are typed on AuthenticationVerifyAction instead and carry only PIN info
 * and a message. The classes share nothing beyond ResponseBase, so each one repeats its fields and
 * a change to the shape must be made in every class.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;

namespace ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Responses
{
    public class CreateRecurringTransferSignFinishResponse : ResponseBase<AuthenticationVerifyAction>
    {
        public MobilePkiPinInfoModel PinInfo { get; set; }
        public MessageModel Message { get; set; }
    }

    public class CreateRecurringTransferSignStartResponse : ResponseBase<GeneralResultCode>
    {
        public string Challenge { get; set; }
        public InstallationFileResult InstallationFileResult { get; set; }
        public AuthenticationModus AuthenticationModusPki { get; set; }
        public MobilePkiPinInfoModel PinInfo { get; set; }
        public MessageModel Message { get; set; }
    }

    public class DeleteRecurringTransferSignFinishResponse : ResponseBase<AuthenticationVerifyAction>
    {
        public MobilePkiPinInfoModel PinInfo { get; set; }
        public MessageModel Message { get; set; }
    }

    public class DeleteRecurringTransferSignStartResponse : ResponseBase<GeneralResultCode>
    {
        public string Challenge { get; set; }
        public InstallationFileResult InstallationFileResult { get; set; }
        public AuthenticationModus AuthenticationModusPki { get; set; }
        public MobilePkiPinInfoModel PinInfo { get; set; }
        public MessageModel Message { get; set; }
    }

    public class ModifyRecurringTransferSignFinishResponse : ResponseBase<AuthenticationVerifyAction>
    {
        public MobilePkiPinInfoModel PinInfo { get; set; }
        public MessageModel Message { get; set; }
    }

    public class ModifyRecurringTransferSignStartResponse : ResponseBase<GeneralResultCode>
    {
        public string Challenge { get; set; }
        public InstallationFileResult InstallationFileResult { get; set; }
        public AuthenticationModus AuthenticationModusPki { get; set; }
        public MobilePkiPinInfoModel PinInfo { get; set; }
        public MessageModel Message { get; set; }
    }
}
