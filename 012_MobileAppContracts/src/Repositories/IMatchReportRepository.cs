using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MobileApp.Contracts.Models;
using MobileApp.Contracts.Models.ReportStructure;

// ReSharper disable IdentifierTypo

namespace MobileApp.Contracts.Repositories
{
    /// <summary>
    /// Fetches and saves a single match report through the web api.
    /// </summary>
    public interface IMatchReportRepository
    {
        /// <summary>
        /// Calls web api to retrieve match report.
        /// </summary>
        /// <param name="matchId">Match Id</param>
        /// <param name="reportTypeId">Report Type Id e.g match_observation, match_presentation, match_graphics</param>
        /// <param name="reportUniqueId">Report Unique Id e.g guid, int, etc</param>
        /// <returns><see cref="IReportModel"/> containing the report and other match details.</returns>
        Task<IReportModel> GetMatchReport(Guid matchId, string reportTypeId, string reportUniqueId);

        /// <summary>
        /// Calls web api to save match report
        /// </summary>
        /// <param name="matchId">Match Id</param>
        /// <param name="reportTypeId">Report Type Id e.g match_observation, match_presentation, match_graphics</param>
        /// <param name="reportUniqueId">Report Unique Id e.g guid, int, etc</param>
        /// <param name="answers">List of <see cref="IReportPartAnswersModel"/>. Answers populated by the user</param>
        /// <returns><see cref="IReportSaveResponse"/> containing the save response (successful or failed)</returns>
        Task<IReportSaveResponse> SaveMatchReport(Guid matchId, string reportTypeId, string reportUniqueId,
            List<IReportPartAnswersModel> answers);
    }
}
