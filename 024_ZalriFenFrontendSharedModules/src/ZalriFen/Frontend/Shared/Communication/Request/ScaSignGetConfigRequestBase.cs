using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Communication.Request
{
    /// <summary>
    /// A request containing information on the client anticipating a challenge response
    /// </summary>
    public class ScaSignGetConfigRequestBase : RequestBase
    {
        /// <summary>
        /// Biometric authentication support established during device authentication Itsme, Pki
        /// </summary>
        public bool BiometricAuthenticationAvailable { get; set; }
    }
}
