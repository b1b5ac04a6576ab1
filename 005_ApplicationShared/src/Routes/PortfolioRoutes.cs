/*
 * Route names for portfolio listings.
 */
namespace Application.Shared.Routes
{
    public class PortfolioRoutes
    {
        /// <summary>
        /// This value is a literal rather than nameof, so renaming the constant leaves the string
        /// unchanged.
        /// </summary>
        public const string GetInvitationPortfolios = "GeInvitationPortfolios";
        public const string GetSharedPortfoliosByStatus = nameof(GetSharedPortfoliosByStatus);
        public const string GetPersonalPortfoliosByStatus = nameof(GetPersonalPortfoliosByStatus);
    }
}
