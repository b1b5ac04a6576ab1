using System;
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Communication.Request.SignParameters;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace ZalriFen.Frontend.Shared.Communication.Request
{
    /// <summary>
    /// A request containing information on the client anticipating a challenge response
    /// </summary>
    public class ScaSignStartRequestBase : RequestBase
    {
        /// <summary>
        /// Biometric authentication support established during device authentication Itsme, Pki
        /// </summary>
        public bool BiometricAuthenticationAvailable { get; set; }

        /// <summary>
        /// Installation Files 
        /// Not stored because this request object will store the names and not the files
        /// </summary>
        public Tuple<string, byte[]> InstallationFileInfo { get; set; }

        /// <summary>
        /// Method used, used by Ucr flow for decision
        /// </summary>
        public AuthenticationMethod AuthenticationMethod { get; set; }

        /// <summary>
        /// Method specific start data; its subtype should match the chosen method.
        /// </summary>
        public SignStartRequestParametersBase SignStartRequestParameters { get; set; }
    }
}
