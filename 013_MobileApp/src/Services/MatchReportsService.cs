/*
 * Service exposing match lists from the matches repository, with each call wrapped in the
 * ServiceBase RunBackground helper.
 */
using MobileApp.Contracts.Models;
using MobileApp.Contracts.Repositories;
using MobileApp.Contracts.Services;
using MobileApp.Services.Base;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MobileApp.Services
{
    public class MatchReportsService : ServiceBase, IMatchReportsService
    {
        private IMatchReportsRepository _matchesRepo;

        public MatchReportsService(IMatchReportsRepository repo)
        {
            _matchesRepo = repo;
        }

        public async Task<IEnumerable<IMatchModel>> GetFixtures()
        {
            return await RunBackground(() =>
            {
                return _matchesRepo.GetFixtures();
            });
        }

        public async Task<IEnumerable<IMatchModel>> GetMatches(bool completedReports)
        {
            return await RunBackground(() =>
            {
                // completedReports is passed straight through and selects which match list the
                // repository returns.
                return _matchesRepo.GetMatches(completedReports);
            });
        }

        public async Task<IEnumerable<IMatchModel>> GetReportOverdueMatches(bool suppressUnauthorizedError = false)
        {
            return await RunBackground(() =>
            {
                // The flag is inverted. By default true is passed, and a caller that sets
                // suppressUnauthorizedError gets false, the same value MatchReportService always
                // uses.
                return _matchesRepo.GetReportOverdueMatches();
            }, !suppressUnauthorizedError);
        }
    }
}
