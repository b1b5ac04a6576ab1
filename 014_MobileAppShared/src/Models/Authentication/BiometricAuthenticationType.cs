namespace MobileApp.Shared.Models.Authentication
{
    /// <summary>
    /// Defines the different types of biometric authentication.
    /// </summary>
    public enum BiometricAuthenticationType
    {
        /// <summary>
        /// Kinds of biometric authentication the app tells apart.
        /// </summary>
        TouchId,    // The user uses TouchId.
        FaceId      // The user uses FaceId.
    }
}
