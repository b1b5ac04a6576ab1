/*
 * Names the authentication mode to use, as an AuthenticationModus value, together with a general
 * result code and a message model.
 */
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Session.Responses;

namespace ZalriFen.Frontend.Shared.Modules.Session.Responses
{
    public class GetAuthenticationModusResponse : ResponseBase<GeneralResultCode>
    {
        public AuthenticationModus AuthenticationModus { get; set; }
        public MessageModel Message { get; set; }
    }
}
