using System;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Communication.Request
{
    /// <summary>
    /// A standard request when starting an SCA Sign
    /// </summary>
    public class SignStartRequestBase : RequestBase
    {

        /// <summary>
        ///  The challenge in base64 format, returned as plain text
        ///  This is calculated on the client device
        /// </summary>
        public string ClientCalculatedChallenge { get; set; }

        /// <summary>
        /// Whether the device supports biometric authentication
        /// </summary>
        public bool BiometricAuthenticationAvailable { get; set; }

        /// <summary>
        /// Inspection files 
        /// Not stored because this request object will store the names and not the files
        /// </summary>
        public Tuple<string, byte[]> InstallationFileInfo { get; set; }
    }
}
