/*
 * Asks which authentication mode applies to the given authentication screen, and tells the server
 * whether biometric authentication is available.
 */
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Session.Requests
{
    public class GetAuthenticationModusRequest : RequestBase
    {
        public AuthenticationScreen AuthenticationScreen { get; set; }
        public bool BiometricAuthenticationAvailable { get; set; }
    }
}
