/*
 * Login attempt request with a user id and a signature. The authentication method and the startup
 * mode are nullable enums, so either may be left unset.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Enums;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Requests
{
    public class AttemptLoginPkiRequest : RequestBase
    {
        public string UserId { get; set; }
        public string Signature { get; set; }
        public AuthenticationMethod? AuthenticationMethod { get; set; }
        public StartupModus? StartupModus { get; set; }
    }
}
