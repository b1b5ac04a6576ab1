/*
 * Disables biometric authentication; it sends only base-class fields.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.Biometric
{
    public class DisableBiometricAuthenticationRequest : RequestBase
    {
    }
}
