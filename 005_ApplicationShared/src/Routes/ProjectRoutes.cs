/*
 * Route names for project listings: invitation projects in total, sent, or by portfolio, and
 * personal or shared projects filtered by portfolio and status. The values come from nameof, so
 * each matches its identifier.
 */
namespace Application.Shared.Routes
{
    public static class ProjectRoutes
    {
        public const string GetAllInvitationProjects = nameof(GetAllInvitationProjects);
        public const string GetAllSentInvitationProjects = nameof(GetAllSentInvitationProjects);
        public const string GetInvitationProjectsByPortfolioId = nameof(GetInvitationProjectsByPortfolioId);
        public const string GetPersonalProjectsByStatus = nameof(GetPersonalProjectsByStatus);
        public const string GetSharedProjectsByPortfolioIdAndStatus = nameof(GetSharedProjectsByPortfolioIdAndStatus);
        public const string GetPersonalProjectsByPortfolioIdAndStatus = nameof(GetPersonalProjectsByPortfolioIdAndStatus);
    }
}
