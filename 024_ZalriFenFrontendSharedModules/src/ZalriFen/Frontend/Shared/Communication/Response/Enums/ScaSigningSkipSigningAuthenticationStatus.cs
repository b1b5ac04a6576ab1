using System.ComponentModel.DataAnnotations;

namespace ZalriFen.Frontend.Shared.Communication.Response.Enums
{
    /// <summary>
    /// Defines how the ScaSigning process should handle a SkipSigning login
    /// </summary>
    public enum ScaSigningSkipSigningAuthenticationStatus
    {
        /// <summary>
        /// Skipping the signature is permitted.
        /// </summary>
        Allowed,
        /// <summary>
        /// A signature is required.
        /// </summary>
        NotAllowed
    }
}
