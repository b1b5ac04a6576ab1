using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.Profile
{
    /// <summary>
    /// User profile settings: picture, biometrics and instant payment options.
    /// </summary>
    public class GetProfileResponse : ResponseBase<GeneralResultCode>
    {
        // Response parameters

        /// <summary>
        /// Individually saved image data, if existent.
        /// </summary>
        public byte[] ProfilePicture { get; set; }

        /// <summary>
        /// If a profile picture is set or not.
        /// </summary>
        public bool HasProfilePicture { get; set; }

        /// <summary>
        /// Tells whether biometric login is switched on.
        /// </summary>
        public bool IsBiometricAuthEnabled { get; set; }

        /// <summary>
        /// The instant payment switch is offered only when this is true.
        /// </summary>
        public bool CanUserManageInstantPayment { get; set; }

        public bool IsInstantPaymentEnabled { get; set; }

        /// <summary>
        /// Link to information about instant payments.
        /// </summary>
        public string UrlInstantPaymentInfo { get; set; }

        /// <summary>
        /// Optional message for the user.
        /// </summary>
        public MessageModel Message { get; set; }
    }
}
