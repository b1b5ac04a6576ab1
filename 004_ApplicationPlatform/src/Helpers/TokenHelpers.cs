/*
 * Reads claims from a JWT obtained through the shared TokenHelpers.GetJwtSecurityToken. It tells
 * whether the token is about to expire and whether its email is marked verified. Claim types are
 * matched exactly, and a missing claim yields false in both checks.
 */
using System;
using System.Linq;
using SharedTokenHelpers = Application.Shared.Helpers.TokenHelpers;

namespace Application.Platform.Helpers
{
    public static class TokenHelpers
    {
        public static bool IsExpired(string token)
        {
            var expTime = SharedTokenHelpers
                    .GetJwtSecurityToken(token)
                    .Claims
                    .FirstOrDefault(claim => claim.Type.Equals("exp"));

            if (expTime is null)
            {
                return false;
            }

            var expirationTime = Convert.ToInt64(expTime.Value);

            var timeNow = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

            // exp is in Unix seconds, and the 60-second margin reports expiry a minute early: with
            // exp 1000 and now 945, 1005 > 1000 gives true.
            return timeNow + 60 > expirationTime;
        }

        public static bool IsVerifiedEmail(string token)
        {
            var verifiedEmail = SharedTokenHelpers
                    .GetJwtSecurityToken(token)
                    .Claims
                    .FirstOrDefault(claim => claim.Type.Equals("email_verified"));

            if (verifiedEmail is null)
            {
                return false;
            }

            // Convert.ToBoolean accepts only "true" or "false", in any letter case, and throws
            // FormatException otherwise.
            return Convert.ToBoolean(verifiedEmail.Value);
        }
    }
}
