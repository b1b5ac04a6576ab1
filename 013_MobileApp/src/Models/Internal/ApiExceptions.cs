using System;

namespace MobileApp.Models.Internal
{
    /// <summary>
    /// The API refused the call because the access token is missing, expired or revoked (HTTP 401).
    /// </summary>
    public class UnauthorizedException : Exception
    {
        public UnauthorizedException() : base("The user is not authorized.")
        {
        }
    }

    /// <summary>
    /// The API refused the call because the signed-in user may not see the item (HTTP 403).
    /// </summary>
    public class ForbiddenException : Exception
    {
        public ForbiddenException() : base("Access to the item is forbidden.")
        {
        }
    }
}
