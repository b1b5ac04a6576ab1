namespace ZalriFen.Frontend.Shared.Communication.Response.Enums
{
    /// <summary>
    /// Defines how the ScaSigning process should handle an Itsme login
    /// </summary>
    public enum ScaSigningItsmeAuthenticationStatus
    {
        /// <summary>
        /// Itsme may be offered.
        /// </summary>
        Allowed,
        /// <summary>
        /// Permitted, but the itsme service cannot be reached right now.
        /// </summary>
        AllowedButItsmeServiceUnavailable,
        /// <summary>
        /// Itsme must not be offered.
        /// </summary>
        NotAllowed
    }
}
