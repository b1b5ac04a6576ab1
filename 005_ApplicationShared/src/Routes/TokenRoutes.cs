/*
 * Single route name for token generation, set through nameof.
 */
namespace Application.Shared.Routes
{
    public static class TokenRoutes
    {
        public const string GenerateToken = nameof(GenerateToken);
    }
}
