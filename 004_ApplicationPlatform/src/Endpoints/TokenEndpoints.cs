/*
 * URL of the token generation action, rebuilt from AppConfigurations.APIUri on each read.
 */
using Configuration = Application.Platform.Configurations.AppConfigurations;

namespace Application.Platform.Endpoints
{
    public static class TokenEndpoints
    {
        public static string GenerateToken => $"{Configuration.APIUri}/api/Token/GenerateToken";
    }
}
