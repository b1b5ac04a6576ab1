/*
 * Response to the start step of the signing that enables instant payment. It gives the client a
 * challenge string, an installation file result, the PKI authentication modus and PIN info, plus a
 * message and the UpdateInstantPaymentResult carried by ResponseBase.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;
using ZalriFen.Frontend.Shared.Modules.Settings.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.InstantPayment
{
    public class EnableInstantPaymentSignStartResponse : ResponseBase<UpdateInstantPaymentResult>
    {
        public string Challenge { get; set; }

        public InstallationFileResult InstallationFileResult { get; set; }

        public AuthenticationModus AuthenticationModusPki { get; set; }

        public MobilePkiPinInfoModel PinInfo { get; set; }

        public MessageModel Message { get; set; }
    }
}
