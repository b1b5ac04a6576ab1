/*
 * URLs for creating, deleting, querying and updating portfolios under /api/Portfolio/, each
 * rebuilt from AppConfigurations.APIUri on every read, so nothing is cached between calls.
 * Status-filtered queries come from separate personal and shared routes, while the invitation
 * query has its own route.
 */
using Configuration = Application.Platform.Configurations.AppConfigurations;

namespace Application.Platform.Endpoints
{
    public static class PortfolioEndpoints
    {
        public static string Create => $"{Configuration.APIUri}/api/Portfolio/Create";

        public static string DeleteById => $"{Configuration.APIUri}/api/Portfolio/DeleteById";

        public static string GetInvitationPortfolios => $"{Configuration.APIUri}/api/Portfolio/GeInvitationPortfolios";

        public static string GetSharedPortfoliosByStatus => $"{Configuration.APIUri}/api/Portfolio/GetSharedPortfoliosByStatus";

        public static string GetPersonalPortfoliosByStatus => $"{Configuration.APIUri}/api/Portfolio/GetPersonalPortfoliosByStatus";

        public static string Update => $"{Configuration.APIUri}/api/Portfolio/Update";
    }
}
