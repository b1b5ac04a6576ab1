/*
 * Answers a request to disable biometric authentication with a general result code and a message.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.Biometric
{
    public class DisableBiometricAuthenticationResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
    }
}
