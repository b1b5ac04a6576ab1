/*
 * Sign start response with an AuthenticationVerifyAction result, the server challenge, an
 * installation file result and a message. Method-specific data, such as the Itsme URL and
 * reference or the Ucr ticket, goes in the abstract parameters slot.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Communication.Response.SignParameters;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.Installation.Models;

namespace ZalriFen.Frontend.Shared.Communication.Response
{
    public class ScaSignStartResponseBase : ResponseBase<AuthenticationVerifyAction>
    {
        public string Challenge { get; set; }

        public InstallationFileResult InstallationFileResult { get; set; }

        public MessageModel Message { get; set; }

        public SignStartResponseParametersBase SignStartResponseParameters { get; set; }
    }
}
