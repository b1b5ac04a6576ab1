namespace ZalriFen.Frontend.Shared.Communication.Response.Enums
{
    /// <summary>
    /// Defines how the ScaSigning process should handle a PKI login
    /// </summary>
    public enum ScaSigningPkiAuthenticationStatus
    {
        /// <summary>
        /// PKI signing may be offered.
        /// </summary>
        Allowed,
        /// <summary>
        /// PKI signing must not be offered.
        /// </summary>
        NotAllowed
    }
}
