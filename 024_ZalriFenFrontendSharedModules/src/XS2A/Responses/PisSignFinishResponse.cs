using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;

namespace ZalriFen.Frontend.Shared.Modules.XS2A.Responses
{
    /// <summary>
    /// Second step of PIS consent signing; the result code tells the client which verification
    /// action follows.
    /// </summary>
    public class PisSignFinishResponse : ResponseBase<AuthenticationVerifyAction>
    {
        /// <summary>
        /// Obsolete, use AuthenticationResponse
        /// </summary>
        public string RedirectDbpFullRedirectUri { get; set; }

        /// <summary>
        /// Used to display information about the pin code on the screen.
        /// </summary>
        public MobilePkiPinInfoModel PinInfo { get; set; }

        /// <summary>
        /// Message to show the user when the finish step needs to explain its result.
        /// </summary>
        public MessageModel Message { get; set; }
    }
}
