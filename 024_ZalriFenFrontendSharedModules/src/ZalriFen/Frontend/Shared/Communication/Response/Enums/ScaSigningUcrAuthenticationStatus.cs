using System.ComponentModel.DataAnnotations;

namespace ZalriFen.Frontend.Shared.Communication.Response.Enums
{
    /// <summary>
    /// Defines how the ScaSigning process should handle a UCR login
    /// </summary>
    public enum ScaSigningUcrAuthenticationStatus
    {
        /// <summary>
        /// The method may be offered.
        /// </summary>
        Allowed,
        /// <summary>
        /// User has no debit cards available
        /// </summary>
        AllowedButNoCardsAvailable,
        /// <summary>
        /// The method must not be offered.
        /// </summary>
        NotAllowed
    }
}
