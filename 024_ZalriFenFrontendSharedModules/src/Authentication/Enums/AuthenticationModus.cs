namespace ZalriFen.Frontend.Shared.Modules.Authentication.Enums
{
    /// <summary>
    /// How the device should prompt the user for PKI signing.
    /// </summary>
    public enum AuthenticationModus
    {
        /// <summary>
        /// User could not be logged in
        /// </summary>
        None,

        /// <summary>
        /// If the user has biometric authentication activated,
        /// and the device has biometric authentication available
        /// </summary>
        PreferBiometric,

        /// <summary>
        /// If the user does not or can not use biometric authentication
        /// </summary>
        PreferPin,

        /// <summary>
        /// If the user must answer a question (UCR) yet has not answered it before
        /// </summary>
        PinOnly
    }
}
