/*
 * Response to cancelling an authentication, carrying a general result code, a message and a
 * redirect URI marked obsolete.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.XS2A.Responses
{
    public class CancelAuthenticationResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// Obsolete, use AuthenticationResponse
        /// </summary>
        public string RedirectDbpFullRedirectUri { get; set; }
        
        public MessageModel Message { get; set; }
    }
}
