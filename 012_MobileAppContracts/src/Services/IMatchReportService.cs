/*
 * Loads one report of a match by type and unique id, and saves the user's answers for each report
 * part, returning the save outcome.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MobileApp.Contracts.Models;
using MobileApp.Contracts.Models.ReportStructure;

namespace MobileApp.Contracts.Services
{
    public interface IMatchReportService
    {
        Task<IReportModel> GetMatchReport(Guid matchId, string reportTypeId, string reportUniqueId);
        Task<IReportSaveResponse> SaveMatchReport(Guid matchId, string reportTypeId, string reportUniqueId, List<IReportPartAnswersModel> answers);
    }
}
