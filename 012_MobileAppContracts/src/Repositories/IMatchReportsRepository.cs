/*
 * Lists matches filtered by whether their reports are completed, upcoming fixtures, or matches
 * with overdue reports.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MobileApp.Contracts.Models;

namespace MobileApp.Contracts.Repositories
{
    public interface IMatchReportsRepository
    {
        Task<IEnumerable<IMatchModel>> GetMatches(bool completedReports);
        Task<IEnumerable<IMatchModel>> GetFixtures();
        Task<IEnumerable<IMatchModel>> GetReportOverdueMatches();
    }
}
