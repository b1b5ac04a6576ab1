/*
 * Lists matches by report completion, upcoming fixtures, and matches with overdue reports.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MobileApp.Contracts.Models;

namespace MobileApp.Contracts.Services
{
    public interface IMatchReportsService
    {
        Task<IEnumerable<IMatchModel>> GetMatches(bool completedReports);
        Task<IEnumerable<IMatchModel>> GetFixtures();
        /// <summary>
        /// The optional flag, off by default, asks that an unauthorized failure not be reported as
        /// an error.
        /// </summary>
        Task<IEnumerable<IMatchModel>> GetReportOverdueMatches(bool suppressUnauthorizedError = false);
    }
}
