/*
 * Fetches match lists from three API resources. Each reply is read with the shared settings, so
 * its items come back as MatchModel objects.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MobileApp.Contracts.Models;
using MobileApp.Contracts.Repositories;

namespace MobileApp.Repositories
{
    public class MatchReportsRepository : RepositoryBase, IMatchReportsRepository
    {
        public async Task<IEnumerable<IMatchModel>> GetMatches(bool completedReports)
        {
            // The flag goes into the query string as lowercase text, e.g.
            // matches?completedReports=true.
            return await GetAsync<List<IMatchModel>>(ApiPath("matches?completedReports=" + (completedReports ? "true" : "false")));
        }

        public async Task<IEnumerable<IMatchModel>> GetFixtures()
        {
            return await GetAsync<List<IMatchModel>>(ApiPath("fixtures"));
        }

        public async Task<IEnumerable<IMatchModel>> GetReportOverdueMatches()
        {
            return await GetAsync<List<IMatchModel>>(ApiPath("matches/overdue"));
        }
    }
}
