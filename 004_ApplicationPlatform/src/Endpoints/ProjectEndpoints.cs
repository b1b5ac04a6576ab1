/*
 * URLs for project actions under /api/Project/, each rebuilt from AppConfigurations.APIUri on
 * every read. Besides create, update and delete, it offers several query routes that differ only
 * in how they narrow the set.
 */
using Configuration = Application.Platform.Configurations.AppConfigurations;

namespace Application.Platform.Endpoints
{
    public static class ProjectEndpoints
    {
        public static string Create => $"{Configuration.APIUri}/api/Project/Create";

        public static string DeleteById => $"{Configuration.APIUri}/api/Project/DeleteById";

        public static string GetAllInvitationProjects => $"{Configuration.APIUri}/api/Project/GetAllInvitationProjects";

        /// <summary>
        /// Invitation projects are fetched either all at once or for one portfolio; the personal
        /// and shared queries below add a status filter, and the shared one always needs a
        /// portfolio.
        /// </summary>
        public static string GetInvitationProjectsByPortfolioId => $"{Configuration.APIUri}/api/Project/GetInvitationProjectsByPortfolioId";

        public static string GetPersonalProjectsByStatus => $"{Configuration.APIUri}/api/Project/GetPersonalProjectsByStatus";

        public static string GetPersonalProjectsByPortfolioIdAndStatus => $"{Configuration.APIUri}/api/Project/GetPersonalProjectsByPortfolioIdAndStatus";

        public static string GetSharedProjectsByPortfolioIdAndStatus => $"{Configuration.APIUri}/api/Project/GetSharedProjectsByPortfolioIdAndStatus";

        public static string Update => $"{Configuration.APIUri}/api/Project/Update";
    }
}
