/*
 * Responses named for the start and finish of signing payment files. The start response returns a
 * challenge string, an installation file result, the PKI authentication modus and PIN info. The
 * finish response is typed on AuthenticationVerifyAction instead of GeneralResultCode. It reports
 * a daily-limit flag and model, a signing status for each string key, and PIN info.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums;
using NewMobileServer.Shared.Modules.Settings.Models;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses
{
    public class SignPaymentFilesSignFinishResponse : ResponseBase<AuthenticationVerifyAction>
    {
        public bool IsDailyLimitExceeded { get; set; }
        public DailyLimitModel DailyLimitOFP { get; set; }
        public Dictionary<string, PaymentFileSigningStatus> PaymentFilesSigningStatuses { get; set; }
        public MobilePkiPinInfoModel PinInfo { get; set; }
        public MessageModel Message { get; set; }
    }

    public class SignPaymentFilesSignStartResponse : ResponseBase<GeneralResultCode>
    {
        public string Challenge { get; set; }
        public InstallationFileResult InstallationFileResult { get; set; }
        public AuthenticationModus AuthenticationModusPki { get; set; }
        public MobilePkiPinInfoModel PinInfo { get; set; }
        public MessageModel Message { get; set; }
    }
}
