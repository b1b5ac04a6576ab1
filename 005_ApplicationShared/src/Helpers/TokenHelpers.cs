/*
 * Parses a JWT string into its header and claims without validating its signature or lifetime.
 * Malformed input throws.
 */
using System.IdentityModel.Tokens.Jwt;

namespace Application.Shared.Helpers
{
    public static class TokenHelpers
    {
        public static JwtSecurityToken GetJwtSecurityToken(string token) => new JwtSecurityTokenHandler().ReadJwtToken(token);
    }
}
